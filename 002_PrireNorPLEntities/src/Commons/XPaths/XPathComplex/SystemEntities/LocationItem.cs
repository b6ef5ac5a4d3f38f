using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines a Location like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: lo.loc3.sk the fisrt two items use the LocationItem class.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "lo.loc3.sk");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[0];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.Location
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class LocationItem : ISystemEntity
    {
        #region Fields
        /// <summary>
        /// Location of type <see cref="Location"/>
        /// </summary>
        private Location _location;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Location associated to this class.
        /// </summary>
        /// <value>The <see cref="Location"/> associated to the LocationItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Location Location
        {
            get
            {
                // Returns the wrapped Location itself, so changes made through it reach the shared
                // record.
                return _location;
            }
            set
            {
                // Replacing the Location also changes which record Id reads and writes.
                _location = value;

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
                // Maps Id onto idLocation; throws NullReferenceException if no Location is held.
                return _location.idLocation;
            }
            set
            {
                // Changes the id on the shared Location record that this item wraps.
                _location.idLocation = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationItem"/> class.
        /// </summary>
        /// <param name="location">Type <see cref="Location"/></param>
        public LocationItem(Location location)
        {
            // A null Location is stored as given; Id is where it then fails.
            _location = location;
        }
        #endregion
    }
}
