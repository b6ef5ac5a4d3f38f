using System;
using 
System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines an Timezone like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: wf.Case.BATime.ou.nm the fourth item uses the BaTimeZoneItem class.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "wf.Case.BATime.ou.nm");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[3];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.WorkFlowTimeZone
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class BaTimeZoneItem : ISystemEntity
    {
        #region Fields

        /// <summary>
        /// Timezone of type <see cref="TimeZone"/>
        /// </summary>
        private PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone _timezone;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Timezone associated to this class.
        /// </summary>
        /// <value>The <see cref="TimeZone"/> associated to the TimezoneItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone Timezone
        {
            get
            {
                // Returns the wrapped organisation time zone, not System.TimeZone; the full name
                // is needed to avoid a clash with that type.
                return _timezone;
            }
            set
            {
                // Replacing the time zone changes which record Id reads and writes.
                _timezone = value;

            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get
            {
                // Maps Id onto idBATimeZone; throws if the wrapped time zone is null.
                return _timezone.idBATimeZone;
            }
            set
            {
                // Changes the id on the shared time zone record itself, not on a copy held by this
                // item.
                _timezone.idBATimeZone = value;
            }
        }
        #endregion

        #region Construstors
        /// <summary>
        /// Initializes a new instance of the <see cref="BaTimeZoneItem"/> class.
        /// </summary>
        /// <param name="timeZone">Type <see cref="TimeZone"/></param>
        public BaTimeZoneItem(PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone timeZone)
        {
            // Null is accepted here; the failure only shows up when Id is first used.
            _timezone = timeZone;
        }
        #endregion
    }
}
