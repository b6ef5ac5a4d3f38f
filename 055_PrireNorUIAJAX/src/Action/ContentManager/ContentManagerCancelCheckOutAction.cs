/*
 * Cancels a content manager check-out. It packs the fields parsed by ContentManagerBaseAction into
 * a FileUploadInfo, calls CancelCheckOut on the site's content manager, and returns that status
 * for the base class to serialize.
 */
using System;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using Prirenor.Util;

namespace PrireNor.UI.AJAX.Action.ContentManager
{
	public class ContentManagerCancelCheckOutAction : ContentManagerBaseAction
	{
		public ContentManagerCancelCheckOutAction(CSite context)
			:base(context) {}

        protected override CECMStatus.ECMStatus executeContentManagerAction()
        {
				IBLContentManager objContentManager = context.oBLContentManager;

				// The null check and cast only copy the nullable value, so an absent work item
				// stays null.
				long? idWorkitem = null;
                if (this.getIdWorkItem()!=null)
                {
					idWorkitem=((long)this.getIdWorkItem());
                }

				long? idFile = null;
				if(this.getIdFile() != null)
                {
					idFile = ((long)this.getIdFile());
                }

				FileUploadInfo fileInfo = new FileUploadInfo();
				fileInfo.FullXPath=this.getFileXPath();
				// Throws InvalidOperationException when h_idattrib was absent. That is not a
				// ContentManagerException, so it escapes execute.
				fileInfo.IdAttribute=((int)this.getIdAttrib());
				fileInfo.IdScope=((long)this.getIdScope());
				fileInfo.IdFileUpload=idFile;
				fileInfo.IdWorkItem=idWorkitem;
				CECMStatus.ECMStatus status = objContentManager.CancelCheckOut(fileInfo);

                return status;
        }
	}
}
