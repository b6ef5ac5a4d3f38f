using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

using PrireNor.Cache;

namespace PrireNor.SOA
{
    public class SecureXMLUtil
    {
        public static XmlDocument GetXmlDocumentIgnoringTDTAndEntitiesFrom(string XmlInfo)
        {
            try
            {
                XmlReader secureXMLReader = BuildXMLReaderWithoutTDTAndEntities(XmlInfo);

                XmlDocument secureXMLDocument = LoadXmlDocument(secureXMLReader);

                return secureXMLDocument;
            }
            catch (XmlException e)
            {
                // Only XmlException is translated; other errors, such as an unknown declared
                // encoding from Encoding.GetEncoding, escape as they are.
                throw new SecureXmlException(e.Message);
            }
        }

        #region Build XmlReader XmlDocument
        private static XmlReader BuildXMLReaderWithoutTDTAndEntities(string XmlInfo)
        {
            StreamReader xmlStream = GetXmlStream(XmlInfo);

            XmlReaderSettings settings = GetReaderSettingsIgnoringTDTAndEntities();

            XmlReader secureXMLReader = XmlReader.Create(xmlStream, settings);

            return secureXMLReader;
        }

        private static StreamReader GetXmlStream(string XmlInfo)
        {
            StreamReader xmlStream = null;
            Encoding xmlEncoding;

            // A declared encoding wins over the request encoding, which wins over Encoding.UTF8
            // with byte-order-mark detection.
            if (HasEncodingTag(XmlInfo, out xmlEncoding))
                xmlStream = new StreamReader(
                    new MemoryStream(
                        xmlEncoding.GetBytes(
                            XmlInfo
                                .Substring(XmlInfo.IndexOf('>') + 1)
                                .Trim()
                            )
                        ),
                    xmlEncoding
                    );
            else if (HasRequestEncoding(out xmlEncoding))
                xmlStream = new StreamReader(
                    new MemoryStream(xmlEncoding.GetBytes(XmlInfo.Trim())),
                    xmlEncoding);
            else
                xmlStream = new StreamReader(
                    new MemoryStream(Encoding.UTF8.GetBytes(XmlInfo.Trim())), true);

            // The per-thread request encoding is cleared after every parse so a later request
            // served on the same thread does not inherit it.
            RemoveWsEncodingFromGlobalCache();

            return xmlStream;
        }

        private static void RemoveWsEncodingFromGlobalCache()
        {
            // The key is per managed thread, matching the key HasRequestEncoding reads.
            string key = "WSEncoding_" + Thread.CurrentThread.ManagedThreadId;

            if (CCacheManager.GlobalCache.GetData("APPLICDATA", key) != null)
                CCacheManager.GlobalCache.Remove("APPLICDATA", key);

        }

        private static bool HasRequestEncoding(out Encoding encoding)
        {
            bool found = true;
            encoding = null;

            try
            {
                // Any failure reading the cache or the request, including a stored value that is
                // not an Encoding, counts as no request encoding.
                var wsEencoding = (Encoding)CCacheManager.GlobalCache.GetData("APPLICDATA", "WSEncoding_" + Thread.CurrentThread.ManagedThreadId);
                if (wsEencoding != null)
                    encoding = wsEencoding;
                else if (HttpContext.Current != null)
                    encoding = HttpContext.Current.Request.ContentEncoding;
                else
                    found = false;
            }
            catch (Exception)
            {
                found = false;
            }

            return found;
        }

        private static bool HasEncodingTag(string XmlInfo, out Encoding encoding)
        {
            bool found = true;
            encoding = null;

            if (string.IsNullOrEmpty(XmlInfo))
                return false;

            // Matches the first "<?xml ... ?>" anywhere in the text, case-insensitively, not only
            // at the start.
            string regex = @"<\?xml.*?\?>";
            Match m = Regex.Match(XmlInfo, regex, RegexOptions.IgnoreCase);

            if (m.Success)
            {
                if (m.Groups[0].Value.Contains("encoding"))
                {
                    // Takes the quoted value after encoding=, in single or double quotes; a
                    // declaration mentioning "encoding" without a quoted value counts as absent.
                    Match encodingMatch = Regex.Match(m.Groups[0].Value, "encoding\\s*=\\s*[\"']([^\"']+)[\"']");
                    if (encodingMatch.Success)
                        encoding = Encoding.GetEncoding(encodingMatch.Groups[1].Value.Trim());
                    else
                        found = false;
                }
                else
                    found = false;
            }
            else
                found = false;

            return found;
        }

        private static Encoding getRequestWSEncoding()
        {
            // This key has no underscore, unlike the "WSEncoding_" key written and cleared
            // elsewhere.
            var encoding = (Encoding)CCacheManager.GlobalCache.GetData("APPLICDATA", "WSEncoding" + Thread.CurrentThread.ManagedThreadId);
            return encoding;
        }

        private static XmlReaderSettings GetReaderSettingsIgnoringTDTAndEntities()
        {
            // settings for secure xml parsing
            XmlReaderSettings settings =
                new XmlReaderSettings()
                {
                    // See http://www.defusedxml.com/ for the rational behind the settings
                    // We either want to use a well formed XML document or return an error

                    DtdProcessing = DtdProcessing.Prohibit,  // New setting in .NET 4.0. If prohibit setting is used, XmlReader throws an exception 
                    // if there is a DTD in the input xml. 
                    // XML Bomb prevention
                    // DTDs can be used to define items inside of an XML Document that look quite 
                    // different from what they actual are. For example, people can create entities 
                    // which represent different strings, so that within their document they can write 
                    // a single entity and have it stand for a long string. This is a case where turning 
                    // off DTDs becomes critical: if you mix DTDs with recursive entitites, you may end up 
                    // creating a situation where a small ~2 megabyte XML file ends up taking over 4 gigabytes 
                    // worth of memory.
                    MaxCharactersFromEntities = 1024, // Max length of entities
                    XmlResolver = null // We do not want external resources outside the scope of the current xml
                };

            return settings;
        }

        private static XmlDocument LoadXmlDocument(XmlReader secureXMLReader)
        {
            XmlDocument doc = new XmlDocument();

            // No external resources outside the scope of the current xml document
            doc.XmlResolver = null;

            // Load consumes the reader, but the reader and its underlying stream are not disposed
            // here.
            doc.Load(secureXMLReader);

            return doc;
        }
        #endregion
    }
}
