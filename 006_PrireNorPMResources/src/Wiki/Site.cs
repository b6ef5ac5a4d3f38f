using System;
using System.IO;
using System.Net;
using System.Text;

using Newtonsoft.Json.Linq;

namespace PrireNor.PM.Resources.Wiki
{
    /// <summary>
    /// The MediaWiki client the wiki documentation publishes through: a wiki site, reached through its
    /// action API (api.php beside index.php), that the client logs in to once. Its pages (see Page) are
    /// read, saved and uploaded in that session. An error the API answers becomes a WebException with
    /// the API's text.
    /// </summary>
    public class Site
    {
        private readonly CookieContainer cookies = new CookieContainer();

        private readonly string apiUrl;

        private string csrfToken;

        /// <summary>
        /// Logs in to the wiki at site (the address index.php and api.php are under). The cache folder is
        /// where the wiki's files may be kept locally; this client reads and writes everything through the
        /// API and keeps nothing there.
        /// </summary>
        public Site(string site, string userName, string userPass, string cacheFolder)
        {
            this.apiUrl = site.TrimEnd('/') + "/api.php";

            string loginToken = (string)this.Get("action=query&meta=tokens&type=login")["query"]["tokens"]["logintoken"];
            JToken login = this.Post("action=login&lgname=" + Encode(userName) + "&lgpassword=" + Encode(userPass) + "&lgtoken=" + Encode(loginToken))["login"];
            if ((string)login["result"] != "Success")
            {
                throw new WebException((string)login["reason"] ?? (string)login["result"]);
            }
        }

        /// <summary>
        /// The edit token of the session, asked for once.
        /// </summary>
        internal string CsrfToken
        {
            get
            {
                if (this.csrfToken == null)
                {
                    this.csrfToken = (string)this.Get("action=query&meta=tokens")["query"]["tokens"]["csrftoken"];
                }
                return this.csrfToken;
            }
        }

        internal static string Encode(string value)
        {
            return WebUtility.UrlEncode(value ?? string.Empty);
        }

        internal JObject Get(string query)
        {
            return this.Send(this.apiUrl + "?" + query + "&format=json&formatversion=2", null, null);
        }

        internal JObject Post(string form)
        {
            return this.Send(this.apiUrl, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(form + "&format=json&formatversion=2"));
        }

        /// <summary>
        /// Posts the fields (name, value, name, value...) and the file as multipart/form-data.
        /// </summary>
        internal JObject PostFile(string fileName, byte[] file, params string[] fields)
        {
            string boundary = "----" + Guid.NewGuid().ToString("N");
            using (MemoryStream body = new MemoryStream())
            {
                for (int i = 0; i < fields.Length; i += 2)
                {
                    Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, fields[i], fields[i + 1]));
                }
                Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"format\"\r\n\r\njson\r\n", boundary));
                Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"formatversion\"\r\n\r\n2\r\n", boundary));
                Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", boundary, fileName));
                body.Write(file, 0, file.Length);
                Write(body, string.Format("\r\n--{0}--\r\n", boundary));
                return this.Send(this.apiUrl, "multipart/form-data; boundary=" + boundary, body.ToArray());
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private JObject Send(string url, string contentType, byte[] body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = this.cookies;
            request.UserAgent = "PrireNor.PM.Resources.Wiki";
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }

            JObject answer;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                answer = JObject.Parse(reader.ReadToEnd());
            }

            JToken error = answer["error"];
            if (error != null)
            {
                throw new WebException((string)error["info"] ?? (string)error["code"]);
            }
            return answer;
        }
    }

    /// <summary>
    /// A page of a wiki site (see Site): its title and wiki text.
    /// </summary>
    public class Page
    {
        public string text;

        public Page(Site site, string title)
        {
            Site = site;
            Title = title;
        }

        public Site Site { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Reads the page's current text; a page that does not exist yet has none.
        /// </summary>
        public void Load()
        {
            JToken page = Site.Get("action=query&prop=revisions&rvprop=content&rvslots=main&titles=" + Site.Encode(Title))["query"]["pages"][0];
            JToken revision = page["revisions"] == null ? null : page["revisions"][0];
            this.text = revision == null ? string.Empty : (string)(revision["slots"] != null ? revision["slots"]["main"]["content"] : revision["content"]);
        }

        /// <summary>
        /// Writes the text as the page's new revision.
        /// </summary>
        public void Save()
        {
            JToken edit = Site.Post("action=edit&title=" + Site.Encode(Title) + "&text=" + Site.Encode(this.text) + "&token=" + Site.Encode(Site.CsrfToken))["edit"];
            if ((string)edit["result"] != "Success")
            {
                throw new WebException("The wiki did not save " + Title + ": " + edit.ToString());
            }
        }

        /// <summary>
        /// Uploads the file under this page's title (a file already there is replaced). The description,
        /// licence, copy status and source that are given make the file page's text.
        /// </summary>
        public void UploadImage(string filePathName, string description, string license, string copyStatus, string source)
        {
            StringBuilder fileText = new StringBuilder(description);
            foreach (string line in new string[] { license, copyStatus, source })
            {
                if (!string.IsNullOrEmpty(line))
                {
                    fileText.Append("\n\n").Append(line);
                }
            }

            JToken upload = Site.PostFile(Path.GetFileName(filePathName), File.ReadAllBytes(filePathName),
                "action", "upload", "filename", Title, "comment", description, "text", fileText.ToString(),
                "ignorewarnings", "1", "token", Site.CsrfToken)["upload"];
            if ((string)upload["result"] != "Success")
            {
                throw new WebException("The wiki did not take " + Title + ": " + upload.ToString());
            }
        }
    }
}
