/*
 * Abstract base for pools and lanes. The XmlInclude attributes register Swimlane, Pool and Lane
 * with XmlSerializer, so members typed as Swimlane can be written and read back as the concrete
 * type. The default graphics pass through unchanged for subclasses to adjust, and each subclass
 * reports its kind through SwimlaneType.
 */
using System.Linq;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using Newtonsoft.Json;
using PrireNor.Commons;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [JsonObject]
    #region ConnectionsDesigned
    [XmlInclude(typeof(Swimlane))]
    [XmlInclude(typeof(Pool))]
    [XmlInclude(typeof(Lane))]
    #endregion
    public abstract class Swimlane : GraphicalElement
    {
        #region Constructors

        protected Swimlane() : base()
        {
        }

        #endregion

        #region Implements from GraphicalElement
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Returned unmodified; Pool and Lane apply their own sizes and fonts on top of
                // these defaults.
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                
                return graphicalProperties;
            }
        }


        #endregion

        #region Abstract Properties

        public abstract SwimlaneType SwimlaneType
        {
            get;
        }

        #endregion
    }
}
