/*
 * Rewrites a many-to-many relation that is stored on both sides. First every entity in the
 * right-hand collection loses its back-references. Then, for each left id in the value's
 * dictionary, the left entity's collection is rebuilt from the listed right ids, and each of those
 * right entities gets the left entity appended to its back-references.
 */
using System.Collections;
using System.Collections.Generic;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.XPath;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using Util = PrireNor.Render.JQuery.XPath.Util; // not the namespace PrireNor.Render.JQuery.Util
    internal class MxMBidirectionalRelationshipDataStorer : AbstractDataStorer
    {
        public override void SaveData(IXPathable xpathable, IValueTO valueTO)
        {
            Util xpathUtil = new Util();
            var mxmValueTO = (MxMBidirectionalRelationValueTO)valueTO;

            // Delete all current relations ignoring if the object is the left or the
            // right one
            foreach (BaseEntity entity in xpathUtil.GetXPathCollection(xpathable, mxmValueTO.RightRelationshipMetadata.Xpath))
            {
                // Clearing covers every entity in the right collection, whether or not the new
                // value mentions it.
                var rightBaseCollection = new ArrayList();
                entity.setXPath(mxmValueTO.RightRelationshipMetadata.FactName, rightBaseCollection);
            }

            // Add the new relations
            Dictionary<int, List<int>> mxmRelations = mxmValueTO.Value;
            // Example: {1: [10, 11], 2: [10]} gives left 1 the entities 10 and 11 and left 2 the
            // entity 10. Entity 10 then refers back to 1 and 2, and entity 11 refers back to 1.
            // Left entities whose ids are not keys keep their current collections. A key with no
            // matching left entity skips all its children.
            foreach (int fatherId in mxmRelations.Keys)
            {
                // Get the left entity
                BaseEntity fatherEntity = xpathUtil.GetEntityFromCollection(xpathable, mxmValueTO.LeftRelationshipMetadata.Xpath, fatherId);

                // If the parent relation is defined
                if (fatherEntity != null)
                {
                    // Create the left collection and clean
                    var leftCollection = new ArrayList();
                    leftCollection.Clear();

                    // For each child add the relations
                    var childrenIds = mxmRelations[fatherId];
                    foreach (int childId in childrenIds)
                    {
                        // Get the child entity
                        BaseEntity childEntity = xpathUtil.GetEntityFromCollection(xpathable, mxmValueTO.RightRelationshipMetadata.Xpath, childId);
                        // Child ids that match no entity in the right collection are skipped
                        // without error.
                        if (childEntity != null)
                        {
                            // Add the element to the parent collection
                            leftCollection.Add(childEntity);

                            // Add the parent relation to the child
                            var rightCollection = new ArrayList((ArrayList)childEntity.getXPath(mxmValueTO.RightRelationshipMetadata.FactName));
                            // The child's current list, emptied by the first loop and possibly
                            // filled by earlier left entities, is copied, extended and set back
                            // through setXPath.
                            rightCollection.Add(fatherEntity);
                            childEntity.setXPath(mxmValueTO.RightRelationshipMetadata.FactName, rightCollection);
                        }
                    }

                    // The left collection is assigned once, after all its children are resolved.
                    fatherEntity.setXPath(mxmValueTO.LeftRelationshipMetadata.FactName, leftCollection);
                }
            }
        }
    }
}
