/*
 * Shared base for the content manager AJAX handlers. execute first copies the request parameters
 * into nullable fields through processData. It then lets the subclass perform its content manager
 * operation, and turns the returned status plus those fields into a JSON file-upload
 * configuration. The fields are per-instance request state, so processData must run before the
 * subclass call and before getJsonResponse, because both read them; execute keeps that order.
 */
using System;
using System.Collections;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.UI.WFBase;
using Prirenor.Util;
using PrireNor.Defs;
using PrireNor.UI.Util.ContentManagement;
using PrireNor.ContentManager.ExceptionManagement;

namespace PrireNor.UI.AJAX.Action.ContentManager
{
	public abstract class ContentManagerBaseAction : AJAXAction
	{
		/// <summary>
		/// A null field means the matching request parameter was absent. idScope and Action are
		/// always set once processData completes.
		/// </summary>
		private long? idWorkItem;
        private string fileXPath;
        private int? idAttrib;
        private int? idScope;
        private int? idRender;
        private string xpathContext;
        private string fileName;
        private long? idFile;
        private CECMOperations.ECMOperations Action;
        private string RenderName;
        private int? ECMStatus;
        /// <summary>
        /// Only the edit handler sets this. When it is non-null, it is pushed into the response's
        /// visibility options.
        /// </summary>
        private string OpenUrl;

		public ContentManagerBaseAction(CSite context)
			:base(context)
		{
		}

        public long? getIdFile()
        {
            return idFile;
        }

        /// <summary>
        /// Takes an int? and widens it into the long? field.
        /// </summary>
        public void setIdFile(int? idFile)
        {
            this.idFile = idFile;
        }

        public long? getIdWorkItem()
        {
            return idWorkItem;
        }

        public void setIdWorkItem(long? idWorkItem)
        {
            this.idWorkItem = idWorkItem;
        }

        public string getFileXPath()
        {
            return fileXPath;
        }

        public void setFileXPath(string fileXPath)
        {
            this.fileXPath = fileXPath;
        }

        public int? getIdAttrib()
        {
            return idAttrib;
        }

        public void setIdAttrib(int? idAttrib)
        {
            this.idAttrib = idAttrib;
        }

        public int? getIdScope()
        {
            return idScope;
        }

        public void setIdScope(int? idScope)
        {
            this.idScope = idScope;
        }

        public int? getIdRender()
        {
            return idRender;
        }

        public void setIdRender(int? idRender)
        {
            this.idRender = idRender;
        }

        public string getXpathContext()
        {
            return xpathContext;
        }

        public void setXpathContext(string xpathContext)
        {
            this.xpathContext = xpathContext;
        }

        public string getFileName()
        {
            return fileName;
        }

        public void setFileName(string fileName)
        {
            this.fileName = fileName;
        }

        public CECMOperations.ECMOperations getAction()
        {
            return this.Action;
        }

        public void setAction(CECMOperations.ECMOperations Action)
        {
            this.Action = Action;
        }

        public string getRendername()
        {
            return RenderName;
        }

        public void setRenderName(string Rendername)
        {
            this.RenderName = Rendername;
        }

        public int? getECMStatus()
        {
            return ECMStatus;
        }

        public void setECMStatus(int? ECMStatus)
        {
            this.ECMStatus = ECMStatus;
        }

        public string getOpenUrl()
        {
            return OpenUrl;
        }

        public void setOpenUrl(string OpenUrls)
        {
            this.OpenUrl = OpenUrls;
        }

        /// <summary>
        /// Every parameter value is cast to string, so an entry that is not a string throws
        /// InvalidCastException.
        /// </summary>
        protected void processData(Hashtable htParams)
        {
            long? idWorkItem = null;

            int? idAttribute = null;
            int? idScope = null;
            int? idRender = null;

            // Optional: when absent, idWorkItem stays null. A present but non-numeric value throws
            // FormatException.
            string p_workItem = (string) htParams["h_idWorkItem"];
            if (p_workItem != null)
            {
                idWorkItem = (long)long.Parse(p_workItem);
                setIdWorkItem(idWorkItem);
            }

            setFileXPath((string) htParams["h_attribXpath"]);

            string p_attbute = (string)htParams["h_idattrib"];
            if (p_attbute != null)
            {
                idAttribute = (int)int.Parse(p_attbute);
                setIdAttrib(idAttribute);
            }

            // There is no null check here. A missing h_idScope makes int.Parse throw
            // ArgumentNullException, so the scope is required.
            string p_scope = (string)htParams["h_idScope"];
            idScope = (int)int.Parse(p_scope);
            setIdScope(idScope);

            string p_render = (string)htParams["h_idRender"];
            // Unlike the other optional ids, an empty string also counts as absent: h_idRender ""
            // leaves idRender null instead of throwing.
            if (p_render != null && p_render.Length > 0)
            {
                idRender = (int)int.Parse(p_render);
                setIdRender(idRender);
            }

            setXpathContext((string) htParams["h_xpathContext"]);
            setFileName((string) htParams["h_fileName"]);

            // Parsed with int.Parse, so a file id above int.MaxValue throws OverflowException even
            // though the field is long?.
            string p_file = (string)htParams["h_idFileUpload"];
            if(p_file != null)
            {
                int? idfile = (int)int.Parse(p_file);
                setIdFile(idfile);
            }

            // Required. The parsed number is cast straight to the enum, and the cast does not
            // check that it names a defined member.
            CECMOperations.ECMOperations action = (CECMOperations.ECMOperations)int.Parse((string)htParams["action"]);
            setAction(action);

            string renderName = (string)htParams["h_renderName"];
            setRenderName(renderName);

            string p_ecmstat = (string)htParams["h_ecmStatus"];
            if (p_ecmstat != null)
            {
                int? ecmstatus = (int)int.Parse(p_ecmstat);
                setECMStatus(ecmstatus);
            }

        }

        public JSONObject getJsonResponse(CECMStatus.ECMStatus Status)
        {              
           try
           {
              JSONObject jsonResponse = new JSONObject();
              //Set response and serialize
              FileUploadConfiguration actionResponse = new FileUploadConfiguration();                
              // Casting the nullable id throws InvalidOperationException when h_idattrib was
              // absent. The catch below turns that into an ERROR response.
              actionResponse.setIdAttrib((int)getIdAttrib());
              actionResponse.setIdFileUpload((long?)getIdFile());
              actionResponse.setCurrentAction(getAction());
              actionResponse.setFileName(getFileName());
              // Render is optional, so it is copied only when processData found one.
              if (getIdRender() != null)
              {
                  actionResponse.setIdRender((int)getIdRender());
              }
              actionResponse.setIdScope((long)getIdScope());
              actionResponse.setIdWorkItem((long?)getIdWorkItem());
              actionResponse.setXpath(getFileXPath());
              actionResponse.setXpathContext(getXpathContext());

              //Enable or disable edit, download,delete buttons
              //get the current visibility filters                
              //(has permissions to show)
              CContentManagerActionResponse visibilityOptions = RenderUtil.getActionResponse(ref Status, null, null);
              // Status went into getActionResponse by ref. The status stored next and the edit
              // check both use the value as that call left it.
              actionResponse.setVisibilityOptions(visibilityOptions);
              actionResponse.setRenderName(getRendername());
              actionResponse.setECMStatus((int)Status);
              // Only the edit handler sets OpenUrl; for the other handlers this step is skipped.
              if(getOpenUrl() != null){
                  visibilityOptions.setOpenWindowURL(getOpenUrl());
              }


              //When ECM is in operating state, the Edit button should be disabled, is statesless
              bool allowedit=context.oBLContentManager.isWebDavEnabled() && (Status != CECMStatus.ECMStatus.Busy);

              // Edit is allowed only when WebDAV is enabled and the status is not Busy. For
              // example, enabled and Busy gives false, and disabled gives false for any status.
              // This is set after getActionResponse, so it has the last word on editing.
              visibilityOptions.setAllowEdit(allowedit);

              // Fill response
              return RenderUtil.getJSONResponse(actionResponse);
              

           }
           catch (Exception ex)
           {
                // Any exception while building the response yields {"ERROR": message}. If even
                // that put fails, null is returned.
                JSONObject json = new JSONObject();
                try
                {
                    json.put("ERROR", ex.Message);
                }
                catch (Exception)
                {
                    return null;
                }

                return json;
           }
        }

        public override JSONObject execute(Hashtable htParams )
        {
            // Only ContentManagerException is caught here. Parse errors from processData and cast
            // failures inside the subclass propagate to the caller.
            try
            {
                // Process request
                processData(htParams);

                // Execute manager action
                PrireNor.Defs.CECMStatus.ECMStatus status = executeContentManagerAction();
                return getJsonResponse(status);
                
            }
            catch (ContentManagerException ex){
                JSONObject json = new JSONObject();
                try
                {
                    json.put("ERROR", ex.Message);
                }
                catch (Exception)
                {
                    return null;
                }

                return json;
                    
            }
        }

        /// <summary>
        /// Executes the specified method for Content Manager actions
        /// </summary>
        /// <returns></returns>
        protected abstract CECMStatus.ECMStatus executeContentManagerAction();
	}
}
