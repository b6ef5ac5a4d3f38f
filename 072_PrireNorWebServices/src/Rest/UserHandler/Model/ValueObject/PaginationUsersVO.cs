using PrireNor.Web.Services.Rest.Base.ValueObject;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Pagination users view object.
    /// </summary>
    public class PaginationUsersVO
    {
        #region Fields
        private PaginationInfo _pagInfo;
        private List<UserVO> _userVO;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the pagination information.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo
        {
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        /// <summary>
        /// Gets or sets the user vo.
        /// </summary>
        /// <value>The user vo.</value>
        public List<UserVO> UserVO
        {
            get { return _userVO; }
            set { _userVO = value; }
        }

        /// <summary>
        /// Both references are stored as given; the list is not copied, so later changes by the
        /// caller show through this object.
        /// </summary>
        public PaginationUsersVO(List<UserVO> UserVO, PaginationInfo PagInfo)
        {
            // The parameters share the property names, so the qualifier is needed to reach the
            // properties instead of assigning a parameter to itself.
            this.UserVO = UserVO;
            this.PagInfo = PagInfo;
        }
        #endregion
    }
}
