using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines an Organization Position like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: wf.Case.OrganizationPosition.nm the fourth item is a OrgPositionItem.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "wf.Case.OrganizationPosition.nm");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[3];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.OrganizationPosition
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class OrgPositionItem : ISystemEntity
    {
        #region Fields
        /// <summary>
        /// Organization position of type <see cref="OrganizationPosition"/>
        /// </summary>
        private OrganizationPosition _organizationPosition;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the OrganizationPosition associated to this class.
        /// </summary>
        /// <value>The <see cref="OrganizationPosition"/> associated to the OrgPositionItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public OrganizationPosition OrganizationPosition
        {
            get
            {
                // Returns the wrapped position itself, so changes made through it reach the shared
                // record.
                return _organizationPosition;
            }
            set
            {
                // Replacing the position also changes which record Id reads and writes.
                _organizationPosition = value;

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
                // Maps Id onto the position's plain Id member rather than a prefixed id field;
                // throws if the position is null.
                return _organizationPosition.Id;
            }
            set
            {
                // Changes the id on the shared position record itself.
                _organizationPosition.Id = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OrgPositionItem"/> class.
        /// </summary>
        /// <param name="organizationPosition">Type <see cref="OrganizationPosition"/></param>
        public OrgPositionItem(OrganizationPosition organizationPosition)
        {
            // A null position is stored as given; the NullReferenceException only comes when Id is
            // used.
            _organizationPosition = organizationPosition;
        }
        #endregion
    }
}
