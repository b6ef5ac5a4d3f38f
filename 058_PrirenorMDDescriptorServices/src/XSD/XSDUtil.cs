/*
 * Checks an XML string against a set of schemas, each given as text with an optional target
 * namespace. Validate adds every schema to one XmlReaderSettings schema set and wraps the input in
 * a validating reader. It then loads the input into an XmlDocument so that every node is read and
 * checked. Schema violations arrive through the event handler and accumulate, while malformed XML
 * arrives as an XmlException. The result is false if either happened.
 */
namespace Prirenor.MD.DescriptorServices.XSD
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Schema;
    using System.IO;
    using Prirenor.Catalog.Tags.Entities;

    /// <summary>
    /// Both results are kept in per-thread static fields that Validate resets on entry and the
    /// schema event handler, called on the same thread, then updates.
    /// </summary>
    internal static class XSDUtil
    {
        [ThreadStatic]
        private static bool _isValid;
        [ThreadStatic]
        private static string _message;

        /// <summary>
        /// Resetting both per-thread results first means a failure from an earlier call on this
        /// thread cannot leak into this one.
        /// </summary>
        public static bool Validate(List<SchemaItem> xsdList, string xml, out string message)
        {
            _isValid = true;
            _message = string.Empty;

            XmlReaderSettings settings = new XmlReaderSettings();

            List<StringReader> readers = new List<StringReader>();
            List<XmlTextReader> xmlReaders = new List<XmlTextReader>();

            foreach(SchemaItem item in xsdList){
                StringReader strXsd = new StringReader(item.Content);
                readers.Add(strXsd);
                XmlTextReader xtrXsd = new XmlTextReader(strXsd);
                xmlReaders.Add(xtrXsd);
                xtrXsd.ReadString();
                string targetNameSpace = null;
                // A null or empty TargetNamespace both become null. Schemas.Add then takes the
                // namespace from the schema's own targetNamespace attribute.
                if (item.TargetNamespace != null && item.TargetNamespace != string.Empty) { 
                    targetNameSpace = item.TargetNamespace;
                }
                // A schema that fails to compile throws here, before the try block, so the
                // exception reaches the caller instead of a false result.
                settings.Schemas.Add(targetNameSpace, xtrXsd);
            }

            settings.ValidationType = ValidationType.Schema;
            // With a handler attached, validation errors are reported to it and loading continues,
            // so several errors can be collected in one pass instead of stopping at the first.
            settings.ValidationEventHandler += new ValidationEventHandler(SettingsValidationEventHandler);

            StringReader stringReader = new StringReader(xml);
            XmlTextReader xmlReader = new XmlTextReader(stringReader);
            // With no resolver, external resources referenced by the input XML are not fetched.
            xmlReader.XmlResolver = null;
            XmlReader xmlTestReader = XmlReader.Create(xmlReader, settings);

            try
            {
                XmlDocument document = new XmlDocument();
                // Loading the document drives the reader to the end, which is what triggers
                // validation of every node.
                document.Load(xmlTestReader);
            }
            catch (XmlException xe)
            {
                // A well-formedness error stops the load and replaces any collected event text
                // with the exception message.
                _isValid = false;
                _message = xe.Message;
            }
            finally
            {
                foreach (XmlTextReader reader in xmlReaders)
                {
                    reader.Close();
                }
                foreach (StringReader reader in readers)
                {
                    reader.Close();
                }
                xmlReader.Close();
                stringReader.Close();
            }

            message = _message;
            return _isValid;
        }

        static void SettingsValidationEventHandler(object sender, ValidationEventArgs e)
        {
            _isValid = false;
            // Any event, of any severity, marks the result invalid. Each event appends a newline
            // and "Severity:Message", so one schema error gives a message that begins with a
            // newline followed by "Error:" and the text.
            _message = _message + System.Environment.NewLine + string.Format("{0}:{1}", e.Severity, e.Message);
        }
    }
}
