/*
 * Sends a stored upload to the browser as a download or inline content. GetUploadedFile reads the
 * identifiers from the request and picks a case-based or scope-based lookup. When GenerateAlways
 * is set, it first executes the letter-editing page and takes the file name from the upload
 * folder. Page_LoadBase wraps bare HTML letters in an HTML element, then clears the response and
 * writes the bytes and headers.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.IO;
using System.Text;

using PrireNor.UI.WFBase;
using Prirenor.DA;
using PrireNor.Util;
using PrireNor.Defs;

using PrireNor.Log;
using PrireNor.UI;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for wfGetFile.
    /// </summary>
    public class CGetFile : CSite
    {
        protected string sContentType;

        public CGetFile()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // Page_LoadBase is attached before base.OnInit runs, so it runs when the page's Load
            // event fires.
            this.Load += new System.EventHandler(Page_LoadBase);
            base.OnInit(e);
        }

        #region Editable letters

        /// <summary>
        /// The default StreamWriter encoding is UTF-8 without a byte order mark.
        /// MemoryStream.ToArray still returns the data after the writer has closed the stream.
        /// </summary>
        private byte[] ConvertStringToBytes(string input)
        {
            var encoding = new MemoryStream();
            using (StreamWriter writer = new StreamWriter(encoding))
            {
                writer.Write(input);
                writer.Flush();
            }

            return encoding.ToArray();
        }

        //Method to get the  letters content converting it to string
        private string ConvertBytesToString(byte[] bytes)
        {
            // StreamReader detects a byte order mark and otherwise reads the bytes as UTF-8.
            string response = string.Empty;
            MemoryStream stream = new MemoryStream(bytes);
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream))
            {
                response = reader.ReadToEnd();
            }
            return response;
        }

        //Method to fix difernet contents and work with HTML rendering whatever it is a normal or dinamic letter
        private byte[] FixHTMLFromEditableLetters(string fileName, byte[] response)
        {
            try
            {
                // The extension check ignores case. Content that does not start with "<html>" is
                // wrapped, so "<p>Hi</p>" becomes "<HTML><p>Hi</p></HTML>", and so does content
                // starting with "<html lang=...".
                if (fileName.ToLower().EndsWith(".htm") || fileName.ToLower().EndsWith(".html"))
                {
                    var stringvalue = ConvertBytesToString(response);
                    if (!stringvalue.StartsWith("<html>", StringComparison.CurrentCultureIgnoreCase))
                    {
                        stringvalue = "<HTML>" + stringvalue + "</HTML>";
                        response = ConvertStringToBytes(stringvalue);
                    }
                }
            }
            catch { /*ignored*/ }

            // Any exception during the conversion leaves the original bytes unchanged.
            return response;
        }
        #endregion

        protected virtual void Page_LoadBase(object sender, EventArgs e)
        {
            // Load file to response
            System.Threading.Thread.Sleep(100);
            string fileName = string.Empty;
            // fileName is passed by reference, so a GenerateAlways request replaces it with the
            // generated file's name.
            byte[] response = this.GetUploadedFile(ref fileName);
            response = FixHTMLFromEditableLetters(fileName, response);

            Response.Clear();
            Response.ClearHeaders();
            Response.BinaryWrite(response);

            // Write content type
            var contentDispositionMethodReaded = ReadAppSettings("ContentDispositionMethod", "attachment");
            contentDispositionMethodReaded = contentDispositionMethodReaded.ToLower();

            if (contentDispositionMethodReaded != "inline" && contentDispositionMethodReaded != "attachment")
                contentDispositionMethodReaded = "attachment";

            Response.AddHeader("Content-Disposition", contentDispositionMethodReaded + "; filename=\"" + fileName + "\"");
            if (ReadQFString("GenerateAlways") != "")
            {
                // The content type comes from the FileName query value, or from an .rtf name when
                // GenerateAlways is set, rather than from the generated file's name.
                Response.ContentType = CFileHelper.GetContentType("dummy.rtf");
            }
            else
            {
                Response.ContentType = CFileHelper.GetContentType(ReadQFString("FileName"));
            }
        }

        protected virtual byte[] GetUploadedFile(ref string fileName)
        {
            #region Reading request vars

            // Scope-based lookup is used only when this value is exactly 1.
            bool isScopeEnabled = ReadQFInt("h_isScopeEnabled", 0, "isScopeEnabled") == 1;
            string xpath = ReadQFString("xPath");
            fileName = ReadQFString("FileName");
            int idCase = ReadQFInt("idCase");
            long idScope = ReadQFLong("idScope");
            long idWorkItem = ReadQFLong("idWorkItem");
            int idEnt = ReadQFInt("idEnt");
            int key = ReadQFInt("key");

            #endregion

            fileName = ReadQFString("FileName");
            if (ReadQFString("GenerateAlways") != "")
            {
                int idWFClass = ReadQFInt("idWFClass");
                int idAttrib = ReadQFInt("idAttrib");
                int idLetter = ReadQFInt("idLetter");
                int idEntity = ReadQFInt("idEntity");
                int idKey = ReadQFInt("idKey");
                // True only for the value 1. Convert.ToInt16 turns it back into 1 or 0 in the URL.
                bool generateAlways = ReadQFInt("GenerateAlways") == 1;

                StringBuilder url = new StringBuilder();
                url.Append("../Cartas/EditarCarta.aspx?");

                url.AppendFormat("idCase={0}", idCase);
                url.AppendFormat("&idWFClass={0}", idWFClass);
                url.AppendFormat("&idAttrib={0}", idAttrib);
                url.AppendFormat("&idLetter={0}", idLetter);
                url.AppendFormat("&idEntity={0}", idEntity);
                url.AppendFormat("&isScopeEnabled={0}", isScopeEnabled ? "1" : "0");

                if (isScopeEnabled)
                {
                    url.AppendFormat("&idScope={0}", idScope);
                }

                url.AppendFormat("&xPath={0}", xpath);
                url.AppendFormat("&idKey={0}", idKey);
                url.Append("&GetTemplate=true");
                url.AppendFormat("&GenerateAlways={0}", Convert.ToInt16(generateAlways));
                url.Append("&GetUploadCall=1");
                url.Append("&idWorkItem=" + idWorkItem);

                // Server.Execute runs the letter page in the same request and returns here
                // afterwards, so the generated file exists before the folder is read.
                Server.Execute(url.ToString());
                CChrono.Register();

                //Reading the file name to generate
                string path = sPathUpLoad + idEntity + "\\" + idKey / 1000 + "\\" + idKey + "\\" + idAttrib + "\\";
                // The first entry from Directory.GetFiles is taken, and the directory part is
                // stripped to leave the bare file name.
                fileName = Directory.GetFiles(path)[0];
                fileName = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
            }

            // Without a scope the file is fetched by case, xpath, entity and key. With a scope,
            // only idScope, xpath and the file name are used.
            if (!isScopeEnabled)
            {
                return oBLEntity.GetUploadedFile(idCase, xpath, fileName, idEnt, key);
            }
            else
            {
                return oBLEntity.GetUploadedFileFromScope(idScope, xpath, fileName);
            }
        }
    }
}
