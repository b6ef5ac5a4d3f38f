/*
 * Mutable bean describing one content-manager upload. It holds the requested ECM operation, the
 * ids that locate the target, XPath and file details, a status number and the allowed-action
 * flags. Everything goes through get/set method pairs with no checks.
 */
using System;

namespace PrireNor.Defs
{
    public class FileUploadConfiguration
    {
        /// <summary>
        /// Defaults to 0, which no ECMOperations member uses (the lowest is 1), until
        /// setCurrentAction runs.
        /// </summary>
        private CECMOperations.ECMOperations currentAction;
        /// <summary>
        /// Nullable and null until set, so callers can tell an unassigned upload id from a stored
        /// 0.
        /// </summary>
        private Int64? idFileUpload = null;
        private int idAttrib;
        private Guid? idContentType;
        /// <summary>
        /// Not nullable and starts at 0, unlike the nullable upload and work-item ids.
        /// </summary>
        private Int64 _idScope = 0;
        private String xpath;
        private int idRender;
        private String xpathContext;
        private String fileName;
        private Int64? _idWorkItem = null;
        private CContentManagerActionResponse visibilityOptions;
        private String renderName;
        /// <summary>
        /// Kept as a plain int rather than an enum, so any number is accepted; it is 0 until
        /// setECMStatus is called.
        /// </summary>
        private int ECMStatus;

        public Int64? getIdFileUpload()
        {
            return idFileUpload;
        }

        public void setIdFileUpload(Int64? idFileUpload)
        {
            this.idFileUpload = idFileUpload;
        }

        public int getIdAttrib()
        {
            return idAttrib;
        }

        public void setIdAttrib(int idAttrib)
        {
            this.idAttrib = idAttrib;
        }

        public Guid? getIdContentType()
        {
            return idContentType;
        }

        public void setIdContentType(Guid? idContentType)
        {
            this.idContentType = idContentType;
        }

        public Int64 getIdScope()
        {
            return _idScope;
        }

        public void setIdScope(Int64 idScope)
        {
            this._idScope = idScope;
        }

        public String getXpath()
        {
            return xpath;
        }

        public void setXpath(String xpath)
        {
            this.xpath = xpath;
        }


        public int getIdRender()
        {
            return idRender;
        }

        public void setIdRender(int idRender)
        {
            this.idRender = idRender;
        }

        public String getXpathContext()
        {
            return xpathContext;
        }

        public void setXpathContext(String xpathContext)
        {
            this.xpathContext = xpathContext;
        }

        public String getFileName()
        {
            return fileName;
        }

        public void setFileName(String fileName)
        {
            this.fileName = fileName;
        }

        public Int64? getIdWorkItem()
        {
            return _idWorkItem;
        }

        public void setIdWorkItem(Int64? idWorkItem)
        {
            this._idWorkItem = idWorkItem;
        }

        public CContentManagerActionResponse getVisibilityOptions()
        {
            return visibilityOptions;
        }

        /// <summary>
        /// Stores the reference given, so later changes to that response object show through this
        /// configuration.
        /// </summary>
        public void setVisibilityOptions(CContentManagerActionResponse visibilityOptions)
        {
            this.visibilityOptions = visibilityOptions;
        }

        public CECMOperations.ECMOperations getCurrentAction()
        {
            return currentAction;
        }

        public void setCurrentAction(CECMOperations.ECMOperations currentAction)
        {
            this.currentAction = currentAction;
        }

        public String getRenderName()
        {
            return renderName;
        }

        public void setRenderName(String renderName)
        {
            this.renderName = renderName;
        }

        public int getECMStatus()
        {
            return ECMStatus;
        }

        public void setECMStatus(int ECMStatus)
        {
            this.ECMStatus = ECMStatus;
        }
    }

}
