using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines a Role like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: ro.rl the second item is a RolItem.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "ro.rl");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[1];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.Rol
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class RolItem : ISystemEntity
    {
        #region Fields

        /// <summary>
        /// Role of type <see cref="Role"/>
        /// </summary>
        private Role _role;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Role associated to this class.
        /// </summary>
        /// <value>The <see cref="Role"/> associated to the RolItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Role Role
        {
            get
            {
                // Returns the wrapped Role itself, not a copy.
                return _role;
            }
            set
            {
                // Replacing the Role retargets Id as well.
                _role = value;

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
                // Maps Id onto idRole; throws if no Role is held.
                return _role.idRole;
            }
            set
            {
                // Writes the id on the shared Role record, so every holder of that record sees it.
                _role.idRole = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RolItem"/> class.
        /// </summary>
        /// <param name="role">Type <see cref="Role"/></param>
        public RolItem(Role role)
        {
            // Null is accepted here; Id is where it then fails.
            _role = role;
        }
        #endregion
    }
}
