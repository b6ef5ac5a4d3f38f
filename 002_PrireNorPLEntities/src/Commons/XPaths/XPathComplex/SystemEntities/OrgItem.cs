using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines an Organization like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: ou.nm the first item is a OrgItem.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "ou.nm");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[0];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.Organization
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class OrgItem : ISystemEntity
    {
        #region Fields
        /// <summary>
        /// Organization of type <see cref="Organization"/>
        /// </summary>
        private Organization _organization;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Organization associated to this class.
        /// </summary>
        /// <value>The <see cref="Organization"/> associated to the OrgItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Organization Organization
        {
            get
            {
                // Returns the wrapped Organization itself, not a copy.
                return _organization;
            }
            set
            {
                // Replacing the Organization also retargets Id, which holds no value of its own.
                _organization = value;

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
                // Maps Id onto idOrg; throws if the Organization is null.
                return _organization.idOrg;
            }
            set
            {
                // Writes the id on the shared Organization record, so every holder of that record
                // sees it.
                _organization.idOrg = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OrgItem"/> class.
        /// </summary>
        /// <param name="organizations">Type <see cref="Organization"/></param>
        public OrgItem(Organization organizations)
        {
            // Null is accepted here; only a later use of Id fails.
            _organization = organizations;
        }
        #endregion
    }
}
