/*
 * Wraps a SharePoint site reached over HTTP, with every request using the NetworkCredential built
 * from the user and password, and the constructor reducing a page URL to a site base URL in host.
 * GetDocumentLibraries calls lists.asmx and caches list metadata in m_lists, the visible libraries
 * in _documentLibraries and the proxy in m_listService. GetDocumentLibraryTree and the property
 * update after an upload read those caches, so GetDocumentLibraries has to run first. Upload sends
 * bytes with HTTP PUT and can create parent folders with MKCOL before one retry. ValidateWsdl
 * loads WSDL text from inline XML, a URL or a .wsdl file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using PrireNor.PM.Persistence;
using PrireNor.PM.Resources.BusinessEntities;

namespace PrireNor.PM.BusinessLogic.Util
{
    public class SharePointManager
    {
        /// <summary>
        /// Assigned only by GetDocumentLibraries and null until then; TryToUpload sends metadata
        /// batches through it.
        /// </summary>
        private ListWS m_listService;
        private ICredentials m_credentials;
        /// <summary>
        /// Replaced as a whole by each GetDocumentLibraries call; GetDocumentLibraryTree matches
        /// lists against it.
        /// </summary>
        private List<DocLibraryItem> _documentLibraries = new List<DocLibraryItem>();
        private CookieCollection _cookies = new CookieCollection();
        /// <summary>
        /// Keyed by list ID, not title; holds every list of the site, including hidden ones and
        /// non-library lists.
        /// </summary>
        private Dictionary<string, ListInfoSP> m_lists = new Dictionary<string, ListInfoSP>();

        private string sWsdlSource;


        /// <summary>
        /// Site base URL without a trailing slash; service endpoints are built by appending paths
        /// such as /_vti_bin/lists.asmx.
        /// </summary>
        private string host;

        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        public SharePointManager(string url, string user, string password)
        {
            m_credentials = new NetworkCredential(user, password);

            // removes .aspx file name from URL
            if (url.ToLower().EndsWith("/default.aspx"))
            {
                url = url.Remove(url.Length - "/default.aspx".Length, "/default.aspx".Length);
            }
            if (url.ToLower().EndsWith(".aspx"))
            {
                string[] splittedURL = url.Split('/');
                if (splittedURL.Length > 0)
                {
                    // Removes the filename
                    url = url.Replace(splittedURL[splittedURL.Length - 1], "");
                }
            }

            // removes trailing /
            if (url.EndsWith("/"))
            {
                url = url.Remove(url.Length - 1, 1);
            }


            host = url;
        }
        

        /// <summary>
        /// Folder creation on this path depends on the m_ensureFolders value of the new FileInfoSP.
        /// </summary>
        public bool Upload(string destinationUrl, byte[] bytes, Dictionary<string, Object> properties)
        {
            return Upload(new FileInfoSP(destinationUrl, bytes, properties));
        }
        public bool Upload(FileInfoSP fileInfo)
        {
            bool result = TryToUpload(fileInfo);
            if (!result && fileInfo.m_ensureFolders)
            {
                string url = fileInfo.URI.AbsoluteUri.Replace(fileInfo.URI.AbsolutePath, "");
                // se crean todas las carpetas necesarias para poder colocar el fichero
                for (int i = 0; i < fileInfo.URI.Segments.Length - 1; i++)
                {
                    url += fileInfo.URI.Segments[i];
                    if (i > 1)
                        CreateFolder(url);
                }
                result = TryToUpload(fileInfo);
            }
            return result;
        }

        #region Get Metda Info
        /// <summary>
        /// Chooses the source by prefix: an XML declaration is kept as text, an http or https
        /// address is downloaded, anything else is read as a file path. A WebException whose
        /// message mentions 401, 407, unauthorized or authentication becomes an
        /// ApplicationException with the localized credentials message; other exceptions pass
        /// through unchanged.
        /// </summary>
        public void ValidateWsdl(string source)
        {
            try
            {
                
                if (source.StartsWith("<?xml version"))
                {
                    sWsdlSource = source;
                }
                else if (source.StartsWith("http://") || source.StartsWith("https://"))
                {
                    sWsdlSource = GetWsdlFromUrl(source);
                }
                else
                {
                    sWsdlSource = GetWsdlFromFile(source);
                }
            }
            catch (WebException ex)
            {
                if (ex.Message.Contains("401") || ex.Message.Contains("407") || ex.Message.Contains("unauthorized") || ex.Message.Contains("authentication"))
                {
                    string message = Messages.SPManager_InfIncorrect;
                    throw new System.ApplicationException(message);
                }
                else
                {  
                    throw;
                }                
            }
        }
        /// <summary>
        /// Fetches each list's full definition with GetList into m_lists, and turns lists with
        /// ServerTemplate 101 into DocLibraryItem entries when their Hidden attribute is exactly
        /// "False". Every exception, including a duplicate key when m_lists already holds an ID
        /// from an earlier call, becomes an ApplicationException with the connection error message.
        /// </summary>
        public List<DocLibraryItem> GetDocumentLibraries()
        {
            List<DocLibraryItem> result;
            try
            {
                List<DocLibraryItem> localDocumentLibraries;
                using (ListWS listService = new ListWS())
                {
                    // Cookies are copied only into a fresh container, so a proxy that already has
                    // one keeps its own.
                    if (listService.CookieContainer == null)
                    {
                        listService.CookieContainer = new CookieContainer();
                        if (_cookies != null)
                        {
                            foreach (Cookie cookie in _cookies)
                            {
                                listService.CookieContainer.Add(cookie);
                            }
                        }
                    }
                    listService.Credentials = m_credentials;
                    listService.Url = host + "/_vti_bin/lists.asmx";

                    localDocumentLibraries = new List<DocLibraryItem>();

                    XmlNode getListCollectionResult = listService.GetListCollection();
                    m_listService = listService;
                    foreach (XmlNode list in getListCollectionResult.ChildNodes)
                    {
                        ListInfoSP info = new ListInfoSP(listService.GetList(list.Attributes["Name"].Value));
                        info.m_webUrl = listService.Url;
                        m_lists.Add(info.m_listName, info);
                        if (Convert.ToInt32(list.Attributes["ServerTemplate"].Value) == 101)
                        {
                            bool hiden = list.Attributes["Hidden"].Value == "False" ? false : true;
                            if (!hiden)
                            {
                                // WebFullUrl "/sites/x" with title "Docs" gives FullPath
                                // "/sites/x/Docs".
                                string webFullUrl = list.Attributes["WebFullUrl"].Value;
                                if (!webFullUrl.EndsWith("/"))
                                    webFullUrl += "/";
                                localDocumentLibraries.Add(new DocLibraryItem(list.Attributes["Title"].Value, webFullUrl + list.Attributes["Title"].Value));
                            }
                        }
                    }
                    // Assigned only after the loop, so a failure partway keeps the previous
                    // libraries.
                    _documentLibraries = localDocumentLibraries;
                    result = localDocumentLibraries;
                    return result;
                }
            }
            catch (Exception e)
            {
                throw new System.ApplicationException(Messages.SPManger_ErrorConnection);                
            }
        }
        /// <summary>
        /// Returns an empty list until GetDocumentLibraries has filled the caches. For each list
        /// whose root folder equals a library's FullPath plus "/", adds the library title and then
        /// every folder URL below it, depth-first; any exception becomes an ApplicationException
        /// with the document-library error message.
        /// </summary>
        public List<string> GetDocumentLibraryTree()
        {
            List<string> result = new List<string>();
            try
            {
                
                using (SiteWS siteData = new SiteWS())
                {
                    siteData.PreAuthenticate = true;
                    siteData.Credentials = m_credentials;
                    siteData.Url = host + "/_vti_bin/sitedata.asmx";
                    if (siteData.CookieContainer == null)
                    {
                        siteData.CookieContainer = new CookieContainer();
                        if (_cookies != null)
                        {
                            foreach (Cookie cookie in _cookies)
                            {
                                siteData.CookieContainer.Add(cookie);
                            }
                        }
                    }


                    foreach (KeyValuePair<string, ListInfoSP> pair in m_lists)
                    {
                        ListInfoSP list = pair.Value;
                        foreach (DocLibraryItem docLib in _documentLibraries)
                        {
                            // m_rootFolder already ends in "/" from ListInfoSP, so RootFolder
                            // "/sites/x/Docs" matches FullPath "/sites/x/Docs".
                            if (list.m_rootFolder == docLib.FullPath + "/")
                            {
                                List<string> tree = new List<string>();
                                tree.Add(docLib.Title);
                                tree = GetTree(tree, docLib.Title, siteData);
                                if (tree.Count > 0)
                                {
                                    foreach (string treeEntry in tree)
                                        result.Add(treeEntry);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.ApplicationException(Messages.SPManager_ErrorDocumentLibrary);
            }
            return result;
        }


        /// <summary>
        /// Este método crea una carpeta en el entorno sharepoint. El folderURL es de la forma SERVER/INSTANCE/LL/Documents/CARPETA/OTRA_CARPETA/....
        /// </summary>
        /// <param name="folderURL"></param>
        /// <returns></returns>
        public bool CreateFolder(string folderURL)
        {
            try
            {
                folderURL = this.RemoveSpecialCharacters(folderURL); 

                WebRequest request;
                request = WebRequest.Create(folderURL);
                request.Credentials = m_credentials;
                request.Method = "MKCOL"; // Esto es mas coherente con la funcion que lo PUT
                WebResponse response;
                response = request.GetResponse();
                response.Close();
                return true;
            }
            catch (WebException webEx)
            {
                throw new System.ApplicationException(Messages.WizardDialog_ErrorCreatingFolder + ": \r\n" + webEx.Message);
            }
        }
        /// <summary>
        /// Este método borra una carpeta en el entorno sharepoint. El folderURL es de la forma SERVER/INSTANCE/LL/Documents/CARPETA/OTRA_CARPETA/....
        /// </summary>
        /// <param name="folderURL"></param>
        /// <returns></returns>
        public bool DeleteFolder(string folderURL)
        {
            try
            {
                WebRequest request;
                request = WebRequest.Create(folderURL);
                request.Credentials = m_credentials;
                request.Method = "DELETE";
                WebResponse response;
                response = request.GetResponse();
                response.Close();
                return true;
            }
            catch (WebException e)
            {
                return false;
            }
        }




        #endregion
        
        private static string GetStringVector(string[] strings)
        {
            StringBuilder result = new StringBuilder();
            foreach (string param in strings)
            {
                result.Append(";");
            }
            return result.ToString().TrimEnd(new char[] { ';' });
        }
        /// <summary>
        /// Only WebException turns into false; an exception of any other type, including one from
        /// the metadata call, reaches the caller.
        /// </summary>
        private bool TryToUpload(FileInfoSP fileInfo)
        {
            
            try
            {
                WebRequest request = WebRequest.Create(this.RemoveSpecialCharacters(fileInfo.m_URL));
                request.Credentials = m_credentials;
                request.Method = "PUT";
                // Copies in 1024-byte chunks; Read returns 0 at the end of the memory stream, so
                // an empty array sends an empty body.
                byte[] buffer = new byte[1024];
                using (Stream feed = request.GetRequestStream())
                {
                    using (MemoryStream inStream = new MemoryStream(fileInfo.m_bytes))
                    {
                        int len = inStream.Read(buffer, 0, buffer.Length);
                        while (len > 0)
                        {
                            feed.Write(buffer, 0, len);
                            len = inStream.Read(buffer, 0, buffer.Length);
                        }
                    }
                }
                // The using blocks have already closed the request stream. GetResponse completes
                // the PUT and throws WebException on an error status, which is reported as false.
                WebResponse response = request.GetResponse();
                response.Close();
                // Builds one Update command that identifies the item by FileRef, set to
                // fileInfo.m_URL as given rather than the cleaned URL, with one Field per
                // property. SecurityElement.Escape keeps quotes and angle brackets in names and
                // values from breaking the XML; a null value becomes empty text through
                // Convert.ToString.
                if (fileInfo.HasProperties)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<Method ID='1' Cmd='Update'><Field Name='ID'/>");
                    sb.AppendFormat("<Field Name='FileRef'>{0}</Field>", System.Security.SecurityElement.Escape(fileInfo.m_URL));
                    foreach (KeyValuePair<string, Object> pair in fileInfo.m_properties)
                    {
                        sb.AppendFormat("<Field Name='{0}'>{1}</Field>", System.Security.SecurityElement.Escape(pair.Key), System.Security.SecurityElement.Escape(Convert.ToString(pair.Value)));
                    }
                    sb.Append("</Method>");


                    XmlDocument tempDoc = new XmlDocument();
                    XmlElement batch = tempDoc.CreateElement("Batch");
                    batch.SetAttribute("OnError", "Continue");
                    // ListVersion comes from the list definition cached in fileInfo.m_listInfo.
                    batch.SetAttribute("ListVersion", fileInfo.m_listInfo.m_version);
                    batch.SetAttribute("PreCalc", "TRUE");
                    batch.InnerXml = sb.ToString();


                    // Response 
                    m_listService.UpdateListItems(fileInfo.m_listInfo.m_listName, batch);
                }
                // The UpdateListItems response is not inspected, so per-item errors reported in it
                // still yield true.
                return true;
            }
            catch (WebException wex)
            {
                return false;
            }
        }

        /// <summary>
        /// Decodes the body as UTF-8 whatever the response declares. When the first request fails
        /// with 401 or unauthorized in the message and the error response has a URI, it retries
        /// once against that URI with the same credentials; other errors are rethrown.
        /// </summary>
        private string GetWsdlFromUrl(string url)
        {
            try
            {
                string wsdlString = string.Empty;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse response = null;
                if (m_credentials != null)
                {
                    request.Credentials = m_credentials;
                }
                try
                {
                    request.Accept = "*/*";
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    if (ex.Message.Contains("401") || ex.Message.Contains("unauthorized"))
                    {
                        if (ex.Response.ResponseUri != null)
                        {
                            request = (HttpWebRequest)WebRequest.Create(ex.Response.ResponseUri.AbsoluteUri);
                            if (m_credentials != null)
                            {
                                request.Credentials = m_credentials;
                            }
                            response = (HttpWebResponse)request.GetResponse();
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                Stream responseStream = response.GetResponseStream();

                Encoding encoding = Encoding.GetEncoding("utf-8");
                StreamReader reader = new StreamReader(responseStream, encoding);
                wsdlString = reader.ReadToEnd();
                reader.Close();

                return wsdlString;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets WSDL from a file
        /// </summary>
        /// <param name="fileFullPathName">File Name with full path and an extension</param>
        /// <returns></returns>
        private string GetWsdlFromFile(string fileFullPathName)
        {
            // The extension check is case-sensitive, so only lower-case ".wsdl" passes. The text
            // is read into a char array sized to the file's byte length.
            FileInfo fileInfo = new FileInfo(fileFullPathName);
            StreamReader sReader;
            string wsdlString;

            if (fileInfo.Extension == ".wsdl")
            {
                using (FileStream fstream = new FileStream(fileFullPathName, FileMode.Open, FileAccess.Read))
                {
                    sReader = new StreamReader(fstream);
                    char[] _fcontent = new char[fstream.Length];
                    sReader.ReadBlock(_fcontent, 0, (int)fstream.Length);
                    wsdlString = new string(_fcontent);
                }
            }
            else
            {
                string message = " CDynamicWebService_NotWSDL";
                throw new System.ApplicationException(message);
            }
            
            return wsdlString;
        }

        /// <summary>
        /// Devuelve el arbol de documento de la libreria actual ( recursivamente)
        /// </summary>
        /// <param name="list"></param>
        /// <param name="documentLibrary"></param>
        /// <returns></returns>
        private List<string> GetTree(List<string> list, string documentLibrary, SiteWS siteData)
        {
            // Appends only entries flagged as folders and recurses into each right away, so files
            // are skipped and subfolders follow their parent before its next sibling. The same
            // list instance is filled and returned, and a null array ends that branch.
            _sFPUrl[] files;
            siteData.EnumerateFolder(documentLibrary, out files);
            if (files != null)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    _sFPUrl fileInfo = files[i];
                    if (fileInfo.IsFolder)
                    {
                        list.Add(fileInfo.Url);
                        GetTree(list, fileInfo.Url, siteData);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Changes only the text after the last "/". With exactly one dot, the name goes through
        /// PersistenceUtil.RemoveSpecialCharacters and the extension stays; otherwise the whole
        /// segment goes through it, then every "&amp;" is removed. Null, empty and slash-free text
        /// return unchanged. Example: "lib/a&amp;b.tar.gz" has three dot parts, so "a&amp;b.tar.gz"
        /// is passed whole.
        /// </summary>
        private string RemoveSpecialCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            string[] auxText = text.Split(new[]{"/"}, StringSplitOptions.None);
            if (auxText.Length > 1)
            {
                string fileName = auxText[auxText.Length - 1];
                string completeName = fileName;
                string[] nameParts = fileName.Split('.');

                if (nameParts.Length == 2)
                {
                    string name = PersistenceUtil.RemoveSpecialCharacters(nameParts[0]);
                    string ext = nameParts[1];
                    fileName = name + "." + ext;
                }
                else
                {
                    fileName = PersistenceUtil.RemoveSpecialCharacters(completeName);
                }

                //Se remueven los caracteres de entidades "&#<<codigo caracter>>;"
                fileName = fileName.Replace("&", string.Empty);

                //Se reemplaza en la cadena origina
                auxText[auxText.Length - 1] = fileName;
                text = string.Join("/", auxText);
            }

            return text;
        }
    }
    /// <summary>
    /// Built from a GetList response: m_rootFolder gets a trailing "/", m_listName holds the list
    /// ID and m_version feeds ListVersion in update batches; m_webUrl is set by the caller.
    /// </summary>
    public class ListInfoSP
    {
        public string m_rootFolder;
        public string m_listName;
        public string m_version;
        public string m_webUrl;

        public ListInfoSP(XmlNode listResponse)
        {
            m_rootFolder = listResponse.Attributes["RootFolder"].Value + "/";
            m_listName = listResponse.Attributes["ID"].Value;
            m_version = listResponse.Attributes["Version"].Value;
        }

        /// <summary>
        /// Appends "/" and compares that many leading characters with the root folder,
        /// case-sensitively. Example: root "/sites/x/Docs/" matches "/sites/x/Docs/a.doc" but not
        /// "/sites/x/Docs2", whose first 14 characters are "/sites/x/Docs2". A URL shorter than the
        /// root makes Substring throw, which the catch turns into false.
        /// </summary>
        public bool IsMatch(string url)
        {
            try
            {
                url += "/";
                return url.Substring(0, m_rootFolder.Length) == m_rootFolder;
            }
            catch { }
            return false;
        }
    }



    public class DocLibraryItem
    {
        public string Title;
        public string FullPath;

        public DocLibraryItem(string title, string fullPath)
        {
            Title = title;
            FullPath = fullPath;
        }
    }
}
