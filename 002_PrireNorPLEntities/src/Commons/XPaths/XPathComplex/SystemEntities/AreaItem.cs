using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines an Area like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: ar.ar3.ou.nm the fisrt two items use the AreaItem class.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "ar.ar3.ou.nm");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[0];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.Area
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class AreaItem : ISystemEntity
    {
        #region Fields

        /// <summary>
        /// Area of type <see cref="Area"/>
        /// </summary>
        private Area _area;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Area associated to this class.
        /// </summary>
        /// <value>The <see cref="Area"/> associated to the AreaItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Area Area
        {
            get
            {
                // Returns the wrapped Area itself, not a copy, so changes made through it reach
                // the shared record.
                return _area;
            }
            set
            {
                // Replacing the Area changes what Id reads and writes from then on.
                _area = value;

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
                // Throws NullReferenceException if the item was built with a null Area or the Area
                // was later set to null.
                return _area.idArea;
            }
            set
            {
                // Writes straight through to the wrapped Area, so every holder of that Area sees
                // the new id.
                _area.idArea = value;
            }
        }
        #endregion

        #region Construstors
        /// <summary>
        /// Initializes a new instance of the <see cref="AreaItem"/> class.
        /// </summary>
        /// <param name="area">Type <see cref="Area"/></param>
        public AreaItem(Area area)
        {
            // A null Area is accepted here, but Id then fails when it is used.
            _area = area;
        }
        #endregion
    }
}
