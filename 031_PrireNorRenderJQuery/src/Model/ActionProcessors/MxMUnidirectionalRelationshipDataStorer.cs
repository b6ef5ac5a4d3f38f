/*
 * Replaces a one-sided many-to-many relation on an object with the related ids in the value.
 * Existing relations at the value's path are removed, then addRelation is called once per id.
 */
using System.Collections;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.XPath;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using Util = PrireNor.Render.JQuery.XPath.Util; // not the namespace PrireNor.Render.JQuery.Util
    internal class MxMUnidirectionalRelationshipDataStorer : AbstractDataStorer
    {
        public override void SaveData(IXPathable xpathable, IValueTO valueTO)
        {
            Util xpathUtil = new Util();
            var mxmValueTO = (MxMUnidirectionalRelationValueTO)valueTO;

            // Delete all current relations
            var currentxpath = (ArrayList)xpathable.getXPath(mxmValueTO.Xpath);
            // Removal is skipped when the path holds no collection yet. The cast throws
            // InvalidCastException if the path holds something other than an ArrayList.
            if (currentxpath != null)
            {
                xpathable.removeRelation(mxmValueTO.Xpath, false);
            }

            // Add each one
            System.Collections.Generic.List<int> relList = mxmValueTO.Value;
            // An empty list leaves the relation empty, and a repeated id is passed to addRelation
            // once per occurrence.
            foreach (int idRelatedEntity in relList)
            {
                xpathable.addRelation(mxmValueTO.Xpath, idRelatedEntity);
            }
        }
    }
}
