using System;
using PrireNor.ContentManager.DWS;
using PrireNor.ContentManager.CMIS;
using Prirenor.UtilCommon;
using PrireNor.ContentManager.CMIS.CMIS10.RepositoryService;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.ContentManager.Properties;

namespace PrireNor.ContentManager.PropietaryLogic
{
    /// <summary>
    /// Creates SharePoint folders through the DWS web service, not through CMIS. A new client is
    /// built on every call, and the field holds the last one.
    /// </summary>
    public class SharepointFacade
    {
        private Dws _dwsService;

        public SharepointFacade()
        {
        }

        public void CreateFolder(CECMConfiguration Repository, string relativeFolder)
        {
            _dwsService = new Dws();
            // This is plain concatenation, so Url must end with "/". For example,
            // ".../site/lib/a/b/" followed by the three ".." segments resolves to
            // ".../site/DWS.asmx".
            _dwsService.Url = Repository.Parameters.Url + "../../../DWS.asmx";

            CCMISServiceFactory.ConfigureService(_dwsService, Repository);

            /*
             This condition will be used in a special case.
             When the root (/) is a folder created by prirenor, then we shouldn's use a
             leading "/" in foldername
             */
            relativeFolder = (relativeFolder.StartsWith("/")) ? relativeFolder.Substring(1) : relativeFolder;
            // relativeFolder must not be null. Only one leading slash is removed and only spaces
            // are escaped; other characters pass through unchanged.
            relativeFolder = relativeFolder.Replace(" ", "%20");

            /*
             * In this case, we are passing a relative path, because the _dwsClient is aware 
             * of the Document Library (the WebDav URL of the library is set as the dws.Url property).
             * The dws is only aware of this path.
             */
            string result = _dwsService.CreateFolder(relativeFolder);

            // Any reply other than exactly "<Result/>" counts as a failure, and the raw reply goes
            // into the message. This throws a plain Exception, so handlers for
            // ContentManagerException will not catch it.
            if (result != "<Result/>")
            {
                throw new System.Exception("Cannot create folder on sharepoint, error message : " + result);
            }
        }
    }
}
