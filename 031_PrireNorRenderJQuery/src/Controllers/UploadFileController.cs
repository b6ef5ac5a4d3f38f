using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.Render.Util;
using PrireNor.PAL.XPath;
using System.Web;
using System.IO;
using PrireNor.Render.JQuery.Model;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View.Views;
using PrireNor.Render.JQuery.Model.Controls;
using System.Text.RegularExpressions;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Controller to manage the file upload for the complete render service
    /// It requires data POSTed from a FORM tag.
    /// </summary>
    internal class UploadFileController : Controller
    {

        #region Controller Members
        /// <summary>
        /// Logging attribute
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(UploadFileController));

        /// <summary>
        /// Initializes a new instance of the controller
        /// </summary>
        /// <param name="credential">The credential.</param>
        public UploadFileController(CCredential credential)
            : base(credential)
        {
        }

        /// <summary>
        /// This method utily to validate context values of PostProcessValues
        /// Returned value is variable validate a query Linq of BasicControl
        /// </summary>
        /// <param name="contextValues">It contains context values of url for controls</param>
        /// <returns></returns>
        protected string PostProcessValuesFormLink(string contextValues)
        {
            // This returns the path from the first segment that contains [ up to the end; for
            // example a.b[id=1].c becomes b[id=1].c, and it is empty when no segment has [.
            string[] parts = contextValues.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            bool r = false;
            string onlySub = "";
            foreach (string part in parts)
            {
                if (part.IndexOf("[") != -1)
                {
                    r = true;
                }
                if (r)
                {
                    if (onlySub.Length > 0)
                    {
                        onlySub = onlySub + "." + part;
                    }
                    else
                    {
                        onlySub = part;
                    }
                }
            }
            return onlySub;
        }

        /// <summary>
        /// Post process POST values
        /// </summary>
        /// <param name="action">Action triggered by request</param>
        /// <param name="renderContext">Render data context</param>
        /// <param name="contextValues">Request param values</param>
        /// <param name="data">Data from HTTP POST</param>
        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, List<IValueTO> data, PageCache pageCache)
        {
            log.LogParameters("PostProcessValues", renderContext, contextValues, data);

            // Get the HTTP request
            HttpRequest request = renderContext.Request;

            // Cleanup POST vars
            data.Clear();

            // Store uploaded files - this seems to include ALL multipart forms
            // We only allow one file.
            if (request.Files.Count == 1)
            {
                // Exactly one file is accepted, and any other count is rejected by the else
                // branch.
                HttpPostedFile httpPostedFile = request.Files[0];

                // Verify file Name length
                if (Path.GetFileName(httpPostedFile.FileName).Length > 260)
                {
                    throw new Exception(CResourceManager.RM.GetString("Upload_FileNameTooLong_Exception"));
                }

                // The control is found from the plain xpath first, then relative to
                // h_xpathcontext, then from the last bracketed part of the context.
                string xpath = request.Form["h_xpath"];

                BasicControl FindControl = null;
                try {
                    FindControl = pageCache.GetControlByXPath(xpath);
                }
                catch{
                    /// Find control with xpath context.
                    if (contextValues.ContainsKey("h_xpathcontext") && contextValues["h_xpathcontext"] != null
                        && contextValues["h_xpathcontext"].ToString().Length > 0)
                    {
                        try{
                            FindControl = pageCache.GetControlByXPath(contextValues["h_xpathcontext"] + "." + xpath);
                        } catch {
                            // The bracketed pattern is a character class, so this counts single
                            // matching characters rather than whole [id=n] groups.
                            Regex Mat = new Regex("[id=[0-9]+]");
                            int r = Mat.Matches(contextValues["h_xpathcontext"].ToString()).Count;
                            if (r >= 2)
                            {
                                /// For tracker level sub such gridform
                                string[] parts = contextValues["h_xpathcontext"].ToString().Split(new string[] { "]." }, StringSplitOptions.RemoveEmptyEntries);
                                // Splitting on ]. takes the closing bracket off every part but the
                                // last, so it is added back when missing.
                                string last = parts[(parts.Length - 1)];
                                if (!last.EndsWith("]"))
                                {
                                    last = last + "]";
                                }
                                FindControl = pageCache.GetControlByXPath(last + "." + xpath);
                            }
                            else if (r == 1)
                            {
                                /// Method that find depending number of parts form context xpath
                                string onlySub = PostProcessValuesFormLink(contextValues["h_xpathcontext"].ToString());
                                FindControl = pageCache.GetControlByXPath(onlySub + "." + xpath);
                            }
                            else
                            {
                                // With no match in the context, the original lookup error is
                                // thrown again.
                                throw;
                            }
                        }
                    }
                }

                // Validate valid extensions
                ControlProperty validExtensions = FindControl.GetControlProperty("validExtensions");
                // Without a validExtensions property, every extension is accepted.
                if (validExtensions != null)
                {
                    string strAllowedExtensions = Prirenor.UtilCommon.UtilCommons.NullToString(validExtensions.Value, string.Empty).Trim();
                    if (!isValidExtension(httpPostedFile.FileName, strAllowedExtensions))
                    {
                        throw new Exception(string.Format(CResourceManager.RM.GetString("AppFormaUpload_ExtValidationMessage"), strAllowedExtensions));
                    }
                }

                ValueTO valueFileName = new ValueTO();

                valueFileName.Xpath = "fileName";

                // Only the file name is kept, without any client path.
                var fileName = Path.GetFileName(httpPostedFile.FileName);

                valueFileName.Value = fileName;

                data.Add(valueFileName);

                /// Validate file size
                if (httpPostedFile.InputStream.Length == 0)
                {
                    // Empty files are rejected after the file name entry has been added, so data
                    // is left partly filled when this throws.
                    throw new Exception(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, "render-saveFile-fileSizeInvalid"));
                }
                // Convert to Blob
                sbyte[] fileData = Prirenor.UtilCommon.UtilCommons.ArrayConvertToSByte(new BinaryReader(httpPostedFile.InputStream).ReadBytes(
                    (int)httpPostedFile.InputStream.Length));

                ValueTO valueFile = new ValueTO();

                valueFile.Xpath = "data";

                valueFile.Value = fileData;

                data.Add(valueFile);

            }
            else
            {
                throw new RenderException("Invalid number of request files.");
            }
        }

        /// <summary>
        /// Checks the file extension.
        /// </summary>
        /// <param name="fileName">The name of the unix file.</param>
        /// <param name="validExtensions">The allowed extensions.</param>
        /// <returns></returns>
        private bool isValidExtension(string fileName, string validExtensions)
        {
            /// No validation if valid extensions is empty
            if (validExtensions.Length == 0)
            {
                // An empty list accepts every file.
                return true;
            }
            string[] unixFileExtensions = fileName.Split('.');
            string[] currentAllowedExtensions = validExtensions.Split(';');
            string extension = string.Empty;

            if (unixFileExtensions.Length > 1)
            {
                // Only the part after the last dot is compared; a file with no dot has an empty
                // extension.
                extension = unixFileExtensions[unixFileExtensions.Length - 1];
            }

            for (int i = 0; i < currentAllowedExtensions.Length; i++)
            {
                // The comparison ignores case and surrounding spaces, so ".PDF " and "pdf" both
                // match.
                if (extension.ToLower().Trim() == currentAllowedExtensions[i].ToLower().Trim())
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
