/*
 * Holds the upload ids, XPath, action, file name and render name as read/write properties, a
 * subset of what FileUploadConfiguration carries. IdFileUpload and IdWorkItem are null until
 * assigned, while IdScope defaults to 0.
 */
using System;

namespace PrireNor.Defs
{
    public class FileUploadInfo
    {
        private Int64? _idFileUpload = null;
        private Int64 _idScope = 0;
        private int _idAttribute;
        /// <summary>
        /// Guid? keeps an unset content type null instead of Guid.Empty.
        /// </summary>
        private Guid? _idContentType;
        private Int64? _idWorkItem = null;
        private String _fullXpath;
        private int _currentAction;
        private String _fileName;
        private String _renderName;

        public Int64? IdFileUpload
        {
            get { return _idFileUpload; }
            set { _idFileUpload = value; }
        }

        public Int64 IdScope
        {
            get { return _idScope; }
            set { _idScope = value; }
        }

        public int IdAttribute
        {
            get { return _idAttribute; }
            set { _idAttribute = value; }
        }

        public Guid? IdContentType
        {
            get { return _idContentType; }
            set { _idContentType = value; }
        }

        public Int64? IdWorkItem
        {
            get { return _idWorkItem; }
            set { _idWorkItem = value; }
        }

        public String FullXPath
        {
            get { return _fullXpath; }
            set { _fullXpath = value; }
        }

        /// <summary>
        /// Any int is accepted with no mapping; for example 4001 corresponds to
        /// ECMOperations.Checkout only when the caller casts it.
        /// </summary>
        public int CurrentAction
        {
            get { return _currentAction; }
            set { _currentAction = value; }
        }

        public String FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public String RenderName
        {
            get { return _renderName; }
            set { _renderName = value; }
        }
    }

}
