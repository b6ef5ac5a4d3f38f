/*
 * Carries eight boolean flags for visibility and the allowed actions on a content item, an error
 * text and a window URL, each through an is/get and set method pair. It has no logic of its own;
 * FileUploadConfiguration holds one as its visibility options.
 */
using System;
namespace PrireNor.Defs
{
    /// <summary>
    /// Content manager response
    /// </summary>
    public class CContentManagerActionResponse
    {
        #region Private attributes

        /// <summary>
        /// All eight flags start false, so a new response allows nothing and is not visible until
        /// the setters run.
        /// </summary>
        private bool _IsVisible;
        private bool _AllowCheckOut;
        private bool _AllowUpdateMetadata;
        private bool _AllowView;
        private bool _AllowDelete;
        private bool _AllowEdit;
        private bool _AllowUpdateData;
        private bool _AllowCancelCheckOut;
        /// <summary>
        /// Null until setError is called; getError returns that null, not an empty string.
        /// </summary>
        private string _Error;
        /// <summary>
        /// Null until setOpenWindowURL is called.
        /// </summary>
        string openWindowURL;
        #endregion

        #region Getters and Setters

        public bool isVisible()
        {
            return _IsVisible;
        }


        public void setVisible(bool IsVisible)
        {
            this._IsVisible = IsVisible;
        }


        public bool isAllowCheckout()
        {
            return _AllowCheckOut;
        }


        public void setAllowCheckout(bool AllowCheckOut)
        {
            this._AllowCheckOut = AllowCheckOut;
        }


        public bool isAllowUpdateMetadata()
        {
            return _AllowUpdateMetadata;
        }


        public void setAllowUpdateMetadata(bool AllowUpdateMetadata)
        {
            this._AllowUpdateMetadata = AllowUpdateMetadata;
        }


        public bool isAllowView()
        {
            return _AllowView;
        }


        public void setAllowView(bool AllowView)
        {
            this._AllowView = AllowView;
        }


        public bool isAllowDelete()
        {
            return _AllowDelete;
        }


        public void setAllowDelete(bool AllowDelete)
        {
            this._AllowDelete = AllowDelete;
        }


        public bool isAllowEdit()
        {
            return _AllowEdit;
        }


        public void setAllowEdit(bool AllowEdit)
        {
            this._AllowEdit = AllowEdit;
        }


        public bool isAllowUpdateData()
        {
            return _AllowUpdateData;
        }


        public void setAllowUpdateData(bool AllowUpdateData)
        {
            this._AllowUpdateData = AllowUpdateData;
        }


        public bool isAllowCancelCheckOut()
        {
            return _AllowCancelCheckOut;
        }


        public void setAllowCancelCheckOut(bool AllowCancelCheckOut)
        {
            this._AllowCancelCheckOut = AllowCancelCheckOut;
        }


        public String getOpenWindowURL()
        {
            return openWindowURL;
        }


        /// <summary>
        /// Stored as given; nothing here checks or encodes the URL.
        /// </summary>
        public void setOpenWindowURL(String openWindowURL)
        {
            this.openWindowURL = openWindowURL;
        }

        public String getError()
        {
            return _Error;
        }

        public void setError(String Error)
        {
            this._Error = Error;
        }

        #endregion
    }

}
