/*
 * Holds the result of one smart-folder action. The controller fills only the field that matches
 * the action, and the renderer reads that same field. The other two keep their defaults: null
 * lists and false.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject;
using Prirenor.BusinessEntities.SmartFolders;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.Response
{
    public class SmartFoldersHandlerResponseInfo : IResponseInfo
    {
        private List<SmartFolderVO> _userSmartFolder;

        /// <summary>
        /// Sent to the client as the string "true" or "false".
        /// </summary>
        private bool _operationExecuted;

        private List<SmartFolderDefinition> _smartFolderDef;


        public List<SmartFolderVO> UserSmartFolder
        {
            get { return _userSmartFolder; }
            set { _userSmartFolder = value; }
        }


        public bool OperationExecuted
        {
            get { return _operationExecuted; }
            set { _operationExecuted = value; }
        }

        public List<SmartFolderDefinition> SmartFolderDef
        {
            get { return _smartFolderDef; }
            set { _smartFolderDef = value; }
        }
    }
}
