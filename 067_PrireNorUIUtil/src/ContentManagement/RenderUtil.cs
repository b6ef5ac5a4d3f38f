/*
 * Builds the data a file-upload field needs on a page. GetFileUploadConfiguration gathers an
 * upload record and render context into a FileUploadConfiguration, getJSONResponse flattens it and
 * its visibility options into a JSONObject, and getStringJSONResponse serializes that object.
 * getActionResponse turns an ECM status and the check-out work item into the allowed actions the
 * configuration carries, and may change the status it was given. xpathToHTMLID rewrites an xpath
 * into an id string; all methods are static and keep no state.
 */
using System;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.UI.Util.ContentManagement
{
    public class RenderUtil
    {

        /// <summary>
        /// The file name, attribute id and upload id are copied from the record, and every other
        /// value comes from the arguments. The record must not be null, because its getters are
        /// called directly.
        /// </summary>
        public static FileUploadConfiguration GetFileUploadConfiguration(CECMOperations.ECMOperations currentAction,
                                                                     String fullAttXpath, String metadataXpath,
                                                                     String renderName, int idRender, FileUploadRecord record,
                                                                     CContentManagerActionResponse visibilityOptions, long idScope, long? idWorkItem)
        {
            FileUploadConfiguration fileUploadConfiguration = new FileUploadConfiguration();
            fileUploadConfiguration.setCurrentAction(currentAction);
            fileUploadConfiguration.setXpath(fullAttXpath);
            fileUploadConfiguration.setXpathContext(metadataXpath);
            fileUploadConfiguration.setVisibilityOptions(visibilityOptions);
            fileUploadConfiguration.setFileName(record.getFileName());
            fileUploadConfiguration.setIdAttrib(record.getIdAttrib());
            fileUploadConfiguration.setIdFileUpload(record.getId());
            fileUploadConfiguration.setIdRender(idRender);
            fileUploadConfiguration.setIdScope(idScope);
            fileUploadConfiguration.setIdWorkItem(idWorkItem);
            fileUploadConfiguration.setRenderName(renderName);

            return fileUploadConfiguration;
        }

        /// <summary>
        /// Transforms the Upload File Configuration Object to JSON Object
        /// </summary>
        /// <param name="fileUploadConfiguration">FileUploadConfigurarion Object</param>
        /// <returns>JSON STRING</returns>
        public static String getStringJSONResponse(FileUploadConfiguration fileUploadConfiguration)
        {
            // If any step of the conversion throws, getJSONResponse returns null, and this
            // ToString call then throws.
            return getJSONResponse(fileUploadConfiguration).ToString();
        }

        /// <summary>
        /// Transforms the Upload File Configuration Object to JSON Object
        /// </summary>
        /// <param name="fileUploadConfiguration">FileUploadConfigurarion Object</param>
        /// <returns>JSONObject</returns>
        public static JSONObject getJSONResponse(FileUploadConfiguration fileUploadConfiguration)
        {
            // Any exception raised while reading the configuration or filling the object is caught
            // below and yields null instead of a partial object. This includes a null
            // configuration or null visibility options.
            try
            {
                JSONObject outcome = new JSONObject();
                String aux = null;
                outcome.put("idFileUpload", fileUploadConfiguration.getIdFileUpload());
                outcome.put("idAttrib", fileUploadConfiguration.getIdAttrib());
                outcome.put("idScope", fileUploadConfiguration.getIdScope());
                outcome.put("xpath", fileUploadConfiguration.getXpath());
                outcome.put("idRender", fileUploadConfiguration.getIdRender());
                // A null context xpath is written as an empty string.
                outcome.put("xpathContext", fileUploadConfiguration.getXpathContext() != null? fileUploadConfiguration.getXpathContext():"");
                // When the configuration has no file name, aux stays null and is passed as the
                // fileName value.
                if (fileUploadConfiguration.getFileName() != null)
                {
                    try
                    {
                        aux = fileUploadConfiguration.getFileName();
                    }
                    catch (Exception encodingEx)
                    {
                        throw new Exception("Error Encoding", encodingEx);
                    }
                }
                outcome.put("fileName", aux);
                outcome.put("renderName", fileUploadConfiguration.getRenderName());
                // Nullable ToString gives an empty string when there is no value, so a missing
                // work item is sent as "" and 42 is sent as "42".
                outcome.put("idWorkItem", fileUploadConfiguration.getIdWorkItem().ToString());
                // These flags are read straight from the action response, such as one built by
                // getActionResponse, so the client sees the permissions chosen for the ECM status.
                outcome.put("isVisible", fileUploadConfiguration.getVisibilityOptions().isVisible());
                outcome.put("allowUpdateMetadata", fileUploadConfiguration.getVisibilityOptions().isAllowUpdateMetadata());
                outcome.put("allowView", fileUploadConfiguration.getVisibilityOptions().isAllowView());
                outcome.put("allowDelete", fileUploadConfiguration.getVisibilityOptions().isAllowDelete());
                outcome.put("allowEdit", fileUploadConfiguration.getVisibilityOptions().isAllowEdit());
                outcome.put("allowUpdateContent", fileUploadConfiguration.getVisibilityOptions().isAllowUpdateData());
                outcome.put("allowCheckOut", fileUploadConfiguration.getVisibilityOptions().isAllowCheckout());
                outcome.put("allowCancelCheckOut", fileUploadConfiguration.getVisibilityOptions().isAllowCancelCheckOut());
                outcome.put("openWindowURL", fileUploadConfiguration.getVisibilityOptions().getOpenWindowURL());
                // The enum is cast to its integer value, so the client receives a number rather
                // than the member name.
                outcome.put("currentAction", (int)fileUploadConfiguration.getCurrentAction());
                outcome.put("renderName", fileUploadConfiguration.getRenderName());
                outcome.put("ecmStatus", fileUploadConfiguration.getECMStatus());
                return outcome;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Transfors a xpath Into a html id
        /// </summary>
        /// <param name="xpath">xpath</param>
        /// <returns>string html valid id</returns>
        public static String xpathToHTMLID(String xpath)
        {
            // Dots become double underscores first, and then each bracketed predicate is replaced
            // by its value. For "a.b[id=5]", the dot step gives "a__b[id=5]" and the segment found
            // is "[id=5]". Its value is "5", so the result is "a__b__5".
            xpath = xpath.Replace(".", "__");
            while (xpath.IndexOf("[") > -1)
            {
                int start = xpath.IndexOf("[");
                String aux = xpath.Substring(start, xpath.IndexOf("]") - start + 1);
                // Takes the text between the first '=' and the closing bracket and trims it, so "[
                // id = 7 ]" yields "7".
                String idVal = aux.Substring(aux.IndexOf("=") + 1, aux.Length - aux.IndexOf("=") - 2).Trim();
                aux = aux.Replace(@"\[", @"\\[");
                aux = aux.Replace(@"\]", @"\\]");
                xpath = xpath.Replace(aux, "__" + idVal);
            }
            return xpath;
        }

        /// <summary>
        /// Used for JsViewEcmFile.aspx Render the visibility of the ECM Buttons in The JS
        /// </summary>
        /// <param name="Status">ECM Action Status</param>
        /// <param name="CheckOutWorkItem"></param>
        /// <param name="CurrentWorkItem"></param>
        /// <returns>an action response containing: visible, allowcheckout, allowupdatemetadata, allowview, allowedit, 
        /// allowdelete, allowupdate data, allow cancel check out</returns>
        public static CContentManagerActionResponse getActionResponse(ref CECMStatus.ECMStatus Status, long? CheckOutWorkItem, long? CurrentWorkItem)
        {
            // Status is passed by ref so that a file checked out by another work item is reported
            // back to the caller as READONLY. Busy hides the file and denies every action, while
            // READONLY allows only viewing. Available and Released both allow view, edit, delete
            // and metadata updates, but only Released also allows check-out and content updates.
            CContentManagerActionResponse actions = new CContentManagerActionResponse();
            switch (Status)
            {
                case CECMStatus.ECMStatus.Busy:
                    actions.setVisible(false);
                    actions.setAllowCheckout(false);
                    actions.setAllowUpdateMetadata(false);
                    actions.setAllowView(false);
                    actions.setAllowDelete(false);
                    actions.setAllowEdit(false);
                    actions.setAllowUpdateData(false);
                    actions.setAllowCancelCheckOut(false);
                    break;

                case CECMStatus.ECMStatus.Available:
                    actions.setVisible(true);
                    actions.setAllowCheckout(false);
                    actions.setAllowUpdateMetadata(true);
                    actions.setAllowView(true);
                    actions.setAllowDelete(true);
                    actions.setAllowEdit(true);
                    actions.setAllowUpdateData(false);
                    actions.setAllowCancelCheckOut(false);
                    break;

                case CECMStatus.ECMStatus.Released:
                    actions.setVisible(true);
                    actions.setAllowCheckout(true);
                    actions.setAllowUpdateMetadata(true);
                    actions.setAllowView(true);
                    actions.setAllowDelete(true);
                    actions.setAllowEdit(true);
                    actions.setAllowUpdateData(true);
                    actions.setAllowCancelCheckOut(false);
                    break;

                case CECMStatus.ECMStatus.READONLY:
                    actions.setVisible(true);
                    actions.setAllowCheckout(false);
                    actions.setAllowUpdateMetadata(false);
                    actions.setAllowView(true);
                    actions.setAllowDelete(false);
                    actions.setAllowEdit(false);
                    actions.setAllowUpdateData(false);
                    actions.setAllowCancelCheckOut(false);
                    break;

                case CECMStatus.ECMStatus.CHECKEDOUT:
                    // Full rights, including cancelling the check-out, go to the work item holding
                    // the check-out, or to any caller when no holder is recorded. A holder of 10
                    // with a current item of 10 matches. A holder of 10 with a current item of 11,
                    // or with no current work item, falls to the read-only branch.
                    if (CheckOutWorkItem == null || CheckOutWorkItem == CurrentWorkItem)
                    {
                        actions.setVisible(true);
                        actions.setAllowCheckout(false);
                        actions.setAllowUpdateMetadata(true);
                        actions.setAllowView(true);
                        actions.setAllowDelete(true);
                        actions.setAllowEdit(true);
                        actions.setAllowUpdateData(true);
                        actions.setAllowCancelCheckOut(true);
                        break;
                    }
                    // Code after the call sees READONLY rather than CHECKEDOUT, matching the
                    // read-only rights granted below.
                    Status = CECMStatus.ECMStatus.READONLY;
                    actions.setVisible(true);
                    actions.setAllowCheckout(false);
                    actions.setAllowUpdateMetadata(false);
                    actions.setAllowView(true);
                    actions.setAllowDelete(false);
                    actions.setAllowEdit(false);
                    actions.setAllowUpdateData(false);
                    actions.setAllowCancelCheckOut(false);
                    break;

                default:
                    // Any ECM status without a case above ends here.
                    throw new Exception("The File has Not a Valid ECM Status. Probably is not an ECM File.");
            }
            return actions;

        }
    }
}
