using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Builds a 072 facade through its widest constructor the way the container does: each seam
    /// the test gives goes to the parameters of its type, every other interface gets a Fake that
    /// fails any call (so a test shows which seams its path uses).
    /// </summary>
    internal static class FacadeSeams
    {
        public static T Create<T>(string typeName, params object[] given)
        {
            Type type = typeof(PrireNor.Web.Services.Util.SOAAuthorization.ISoaAuthorizationManager).Assembly.GetType(typeName, true);
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var args = constructor.GetParameters().Select(p =>
                given.FirstOrDefault(g => p.ParameterType.IsInstanceOfType(g))
                ?? (p.ParameterType.IsInterface ? Empty(p.ParameterType) : null)).ToArray();
            return (T)constructor.Invoke(args);
        }

        /// <summary>
        /// The Aspose licence resource is not in the tree: the first licensing run fails (and is
        /// not retried), so the document components run as evaluation copies from then on.
        /// </summary>
        public static void Unlicensed()
        {
            try { Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent(); }
            catch (AggregateException) { }
        }

        private static object Empty(Type type)
        {
            object fake = Activator.CreateInstance(typeof(Fake<>).MakeGenericType(type));
            return fake.GetType().GetProperty("Object").GetValue(fake);
        }

        /// <summary>A request posting one file as the first file of a multipart form.</summary>
        public static HttpContext Upload(byte[] file, string fileName)
        {
            const string boundary = "----au-boundary";
            var body = new MemoryStream();
            var head = Encoding.ASCII.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\n" +
                "Content-Type: application/octet-stream\r\n\r\n");
            var tail = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            body.Write(file, 0, file.Length);
            body.Write(tail, 0, tail.Length);
            return new HttpContext(new PostRequest(body.ToArray(), "multipart/form-data; boundary=" + boundary));
        }

        private sealed class PostRequest : SimpleWorkerRequest
        {
            private readonly byte[] _body;
            private readonly string _contentType;

            public PostRequest(byte[] body, string contentType) : base("/", Path.GetTempPath(), "upload.ashx", "", new StringWriter())
            {
                _body = body;
                _contentType = contentType;
            }

            public override string GetHttpVerbName() => "POST";
            public override byte[] GetPreloadedEntityBody() => _body;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override int GetTotalEntityBodyLength() => _body.Length;
            public override int GetPreloadedEntityBodyLength() => _body.Length;
            public override int ReadEntityBody(byte[] buffer, int size) => 0;

            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType ? _contentType
                : index == HeaderContentLength ? _body.Length.ToString()
                : base.GetKnownRequestHeader(index);
        }
    }
}
