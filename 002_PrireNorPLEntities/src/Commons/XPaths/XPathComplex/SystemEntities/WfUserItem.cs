using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines a User associated to a workflow process like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: wf.User.nm the second item is a WfUserItem.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "wf.User.nm");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[1];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.WorkFlowUserData
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class WfUserItem : ISystemEntity
    {
        #region Fields

        /// <summary>
        /// User data of type <see cref="User"/>
        /// </summary>
        private User _user;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the User associated to this class.
        /// </summary>
        /// <value>The <see cref="User"/> associated to the WfUserItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public User User
        {
            get
            {
                // Returns the wrapped User itself, not a copy.
                return _user;
            }
            set
            {
                // Replacing the User retargets Id as well, since Id has no storage of its own.
                _user = value;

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
                // Maps Id onto idUser; throws if no User is held.
                return _user.idUser;
            }
            set
            {
                // Writes the id on the shared User record, so every holder of that record sees it.
                _user.idUser = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WfUserItem"/> class.
        /// </summary>
        /// <param name="user">Type <see cref="User"/></param>
        public WfUserItem(User user)
        {
            // Null is accepted here; the failure only shows up when Id is used.
            _user = user;
        }
        #endregion
    }
}
