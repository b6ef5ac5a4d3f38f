/*
 * Parses the smart-folder request parameters into typed properties once, when the model is built,
 * so the controller's actions read plain values. Every numeric id falls back to -1 and every text
 * value to an empty string when its parameter is missing or empty. The facade calls receive these
 * fallbacks unchanged.
 */
using System;
using System.Web;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Controller;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.Response;
using Prirenor.BusinessEntities.SmartFolders;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Model
{
    /// <summary>
    /// Model of SmartFolders to maintain the actual state of the application
    /// </summary>
    public class SmartFolderHandlerModel : BaseHandlerModel
    {
        private SmartFoldersHandlerActions _action;
        public SmartFoldersHandlerActions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// -1 means no folder id was sent.
        /// </summary>
        private int _idFolder;
        public int IdFolder
        {
            get { return _idFolder; }
            set { _idFolder = value; }
        }

        private int _idParentFolder;
        public int IdParentFolder
        {
            get { return _idParentFolder; }
            set { _idParentFolder = value; }
        }

        private string _folderName;
        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }

        private int _idCase;
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        /// <summary>
        /// Raw JSON text, passed to the facade unparsed for the save and update actions.
        /// </summary>
        private string _jsonDefinition;
        public string JsonDefinition
        {
            get { return _jsonDefinition; }
            set { _jsonDefinition = value; }
        }

        /// <summary>
        /// Read from the parameter named idSmartFolder, not from one named after the property.
        /// </summary>
        private int _idSimpleSmartFolder;
        public int IdSimpleSmartFolder
        {
            get { return _idSimpleSmartFolder; }
            set { _idSimpleSmartFolder = value; }
        }

        /// <summary>
        /// Constructs the model
        /// </summary>
        /// <param name="requestInfo">This request info</param>
        /// <param name="context">The http context of this request</param>
        /// <param name="action">The operation to perform</param>
        public SmartFolderHandlerModel(BaseRequestInfo requestInfo, HttpContext context, SmartFoldersHandlerActions action)
            : base(requestInfo, context)
        {
            _action = action;
            // Defaults are assigned first. Each parameter block below then either repeats the
            // default or overrides it with the parsed value.
            IdFolder = -1;
            IdParentFolder = -1;
            FolderName = string.Empty;
            IdCase = -1;
            JsonDefinition = string.Empty;
            IdSimpleSmartFolder = -1;

            // HttpRequest's indexer searches the query string, then form fields, cookies and
            // server variables, so a value may come from any of these. Values are read through
            // requestInfo.Context, not the context argument.
            if (string.IsNullOrEmpty(requestInfo.Context.Request["idFolder"]))
            {
                IdFolder = -1;
            }
            else
            {
                // Convert.ToInt32 throws FormatException for text such as "abc" and
                // OverflowException for values beyond the int range such as "3000000000". Neither
                // exception is caught here, so it leaves the constructor.
                IdFolder = Convert.ToInt32(requestInfo.Context.Request["idFolder"]);
            }

            if (string.IsNullOrEmpty(requestInfo.Context.Request["idParentFolder"]))
            {
                IdParentFolder = -1;
            }
            else
            {
                IdParentFolder = Convert.ToInt32(requestInfo.Context.Request["idParentFolder"]);
            }

            if (string.IsNullOrEmpty(requestInfo.Context.Request["folderName"]))
            {
                FolderName = string.Empty;
            }
            else
            {
                // Kept as sent, with no trimming or length check.
                FolderName = Convert.ToString(requestInfo.Context.Request["folderName"]);
            }

            if (string.IsNullOrEmpty(requestInfo.Context.Request["idCase"]))
            {
                IdCase = -1;
            }
            else
            {
                IdCase = Convert.ToInt32(requestInfo.Context.Request["idCase"]);
            }

            if (string.IsNullOrEmpty(requestInfo.Context.Request["definition"]))
            {
                JsonDefinition = string.Empty;
            }
            else
            {
                JsonDefinition = Convert.ToString(requestInfo.Context.Request["definition"]);
            }

            if (string.IsNullOrEmpty(requestInfo.Context.Request["idSmartFolder"]))
            {
                IdSimpleSmartFolder = -1;
            }
            else
            {
                IdSimpleSmartFolder = Convert.ToInt32(requestInfo.Context.Request["idSmartFolder"]);
            }
        }
    }
}
