/*
 * Turns an uploaded file into two view-data values, the file's bare name and its content as an
 * sbyte array, both under an xpath built from the posted context xpath and field xpath.
 * PostProcessValues empties the data list, then rejects empty uploads, over-long names and, for
 * the userPicture field, files whose extension or leading bytes don't fit. The private helpers
 * feed that check: GetFileExtension yields the lowercased last dot segment, isValidExtension
 * matches it against a semicolon list, and IsValidContentType compares leading bytes with a
 * per-extension signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model;
using System.Resources;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.Util;
using Prirenor.Settings;
using System.Web;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Upload File
    /// </summary>
    internal class SaveFileController : Controller
    {
        #region For Tracing

        private static RenderTrace log = new RenderTrace(typeof(SaveFileController));

        #endregion

        #region Constructors

        public SaveFileController(CCredential credential) : base(credential)
        {
        }

        #endregion

        #region Overide methods

        /// <summary>
        /// Only the first posted file is read. The data list is cleared so that just the two values
        /// built here remain in it.
        /// </summary>
        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, System.Collections.Generic.List<IValueTO> data, PageCache pageCache)
        {
            log.LogParameters("PostProcessValues", renderContext, contextValues, data);

            var request = renderContext.Request;
            data.Clear();

            // A zero-length stream is refused with a message looked up in the resource catalog for
            // the current UI culture under a fixed key.
            if (request.Files[0].InputStream.Length == 0)
            {
                var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service;
                var fileSizeInvalid = resourceCatalog.GetResource(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, "render-saveFile-fileSizeInvalid");
                throw new Exception(fileSizeInvalid);
            }

            // The extension check runs only when the posted h_xpath is exactly userPicture and
            // that control defines validExtensions; other fields accept any extension.
            if (renderContext.Request.Form["h_xpath"] == "userPicture")
            {
                var imgControl = pageCache.GetControlByXPath(renderContext.Request.Form["h_xpath"]);
                if (imgControl.GetControlProperty("validExtensions") != null)
                {
                    var validExtensions = imgControl.GetControlProperty("validExtensions").Value.ToString();
                    if (!isValidExtension(request.Files[0].FileName, validExtensions))
                    {
                        throw new System.Exception(String.Format(((ResourceManager)CResourceManager.RM)
                            .GetString("AppFormaUpload_ExtValidationMessage"), validExtensions));
                    }
                }
            }

            var uploadPath = CSettingsFactory.Settings["UploadPath"];
            // Validate file name is not longer than 260 characters
            
            if (System.IO.Path.GetFileName(request.Files[0].FileName).Length > 260)
            {
                // The limit counts only the name part left after GetFileName strips any directory;
                // 261 characters or more is refused.
                throw new Exception(((ResourceManager)CResourceManager.RM)
                    .GetString("Upload_FileNameTooLong_Exception"));
            }

            // Read the file content
            var reader = new System.IO.BinaryReader(request.Files[0].InputStream);
            // The whole stream is read into memory at once, with its length cast to int for
            // ReadBytes.
            var bytes = reader.ReadBytes((int)request.Files[0].InputStream.Length);

            if (renderContext.Request.Form["h_xpath"] == "userPicture")
            {
                var imgControl = pageCache.GetControlByXPath(renderContext.Request.Form["h_xpath"]);
                // This check needs the bytes, so it follows the read. An extension other than BMP,
                // GIF, JPG or PNG makes IsValidContentType return false, so such a file is refused
                // here even if validExtensions listed it.
                if (imgControl.GetControlProperty("validExtensions") != null && !IsValidContentType(request.Files[0].FileName, bytes))
                {
                    var validExtensions = imgControl.GetControlProperty("validExtensions").Value.ToString();
                    throw new Exception(String.Format(((ResourceManager)CResourceManager.RM)
                        .GetString("AppFormaUpload_ExtValidationMessage"), validExtensions));
                }
            }

            sbyte[] file = Prirenor.UtilCommon.UtilCommons.ArrayConvertToSByte(bytes);
            // The context key is lowercased before lookup, so h_xpathContext is read as
            // h_xpathcontext; both entries must be strings, or the casts throw.
            var xpath = XPathUtil.concatXPath((string)contextValues["h_xpathContext".ToLower()], (string)contextValues["h_xpath"]);

            // Data for viewDataStorage
            var valueTO = new ValueTO();
            // First value: the name without its directory part, under the xpath combined with
            // fileName.
            var xpath1 = XPathUtil.concatXPath(xpath, "fileName");
            valueTO.Xpath = xpath1;
            var fileName = request.Files[0].FileName;
            valueTO.Value = System.IO.Path.GetFileName(fileName);
            data.Add(valueTO);
            valueTO = new ValueTO();
            // Second value: the raw content converted to sbyte, under the xpath combined with
            // data.
            var xpath2 = XPathUtil.concatXPath(xpath, "data");
            valueTO.Xpath = xpath2;
            valueTO.Value = file;
            data.Add(valueTO);
        }

        /// <summary>
        /// Verify if the current extension is allowed
        /// </summary>
        /// <param name="fileName">FileName of the image</param>
        /// <param name="validExtensions">Valid extensions</param>
        /// <returns>Current file is valid</returns>
        private bool isValidExtension(string fileName, string validExtensions) {
            // An empty list accepts every file. Otherwise the lowercased extension must equal one
            // entry exactly: photo.PNG against png;jpg matches, against PNG;JPG it does not.
            if (validExtensions.Length == 0){
                return true;
            }

            var extensionsArray = validExtensions.Split(';');
            var extensionFile = GetFileExtension(fileName);
            return extensionsArray.Contains(extensionFile);
        }

        /// <summary>
        /// Check if content type of a file is valid for a given extension
        /// </summary>
        /// <param name="fileName">FileName</param>
        /// <param name="fileBytes">Content of the file</param>
        /// <returns>Valid file content</returns>
        private bool IsValidContentType(string fileName, byte[] fileBytes)
        {
            // GetFileExtension lowercases, so this upper-cases again for the case labels; a name
            // ending in .jpeg gives JPEG, which has no case and returns false.
            var extension = GetFileExtension(fileName).ToUpper();
            byte[] bmp = { 66, 77 };
            byte[] gif = { 71, 73, 70, 56 };
            byte[] jpg ={ 255, 216, 255};
            byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 };
            if (extension != null)
            {
                switch (extension)
                {
                    case "BMP":
                        // Each case compares exactly as many leading bytes as its signature array
                        // holds; a file shorter than that yields fewer bytes from Take and fails
                        // SequenceEqual.
                        return fileBytes.Take(2).SequenceEqual(bmp);
                    case "GIF":
                        return fileBytes.Take(4).SequenceEqual(gif);
                    case "JPG":
                        return fileBytes.Take(3).SequenceEqual(jpg);
                    case "PNG":
                        return fileBytes.Take(16).SequenceEqual(png);
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the extension of a file.
        /// </summary>
        /// <param name="fileName">FileName</param>
        /// <returns>Current file extension</returns>
        private string GetFileExtension(string fileName){
            string name = String.Empty;
            // Takes the text after the last dot: archive.tar.gz gives gz, readme gives an empty
            // string, and .profile gives profile.
            string[] extensionArray = fileName.Split('.');
            if (extensionArray.Length > 1) {
                name = extensionArray[extensionArray.Length - 1];
            }
            return name.ToLower();
        }

        #endregion
    }
}
