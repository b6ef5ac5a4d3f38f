/*
 * Prepares an edit link. It builds a FileUploadInfo from the parsed fields and asks the content
 * manager for a status-to-link dictionary. It stores the link as OpenUrl, so getJsonResponse adds
 * it to the visibility options, and returns the status key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using Prirenor.Util;
using PrireNor.UI.Util.ContentManagement;

namespace PrireNor.UI.AJAX.Action.ContentManager
{
	public class ContentManagerEditAction : ContentManagerBaseAction
	{
		public ContentManagerEditAction(CSite context)
			:base(context) {}

        protected override CECMStatus.ECMStatus executeContentManagerAction()
        {
				IBLContentManager objContentManager = context.oBLContentManager;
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
				fileInfo.IdAttribute=((int)this.getIdAttrib());
				fileInfo.IdScope=((long)this.getIdScope());
				fileInfo.IdFileUpload=idFile;
				fileInfo.IdWorkItem=idWorkitem;

                Dictionary<CECMStatus.ECMStatus, string> url = new Dictionary<CECMStatus.ECMStatus, string>();
                url = objContentManager.getEditFileLinkReference(fileInfo);
                
                IEnumerator enumerator   = url.Keys.GetEnumerator(); 
                object key = null;
                object value = null;

                // The loop keeps only the last entry it enumerates. With a single entry that is
                // simply the one pair; with several, the choice follows the dictionary's
                // enumeration order.
                while (enumerator.MoveNext())
                {
                    key = enumerator.Current;
                    value = url[(CECMStatus.ECMStatus)key];
                }

                // A null link leaves OpenUrl null, so getJsonResponse adds no URL.
                setOpenUrl((string)value);
				

                // If the dictionary was empty, key is still null and this unboxing throws
                // NullReferenceException, which execute does not catch.
                return (CECMStatus.ECMStatus)key;
        }
	}
}
