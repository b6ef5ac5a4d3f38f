/*
 * Turns BPMN definitions or BPSim data into XML documents, optionally written to a file. For
 * definitions, Serialize resets the static error and warning tallies and serializes with four
 * namespace prefixes. It then saves the result to a memory stream and reads it back through a
 * validating reader whose schema set is built from embedded schema strings. ValidationCallBack
 * fills the tallies during that read; afterwards any error throws an exception listing every
 * message, while warnings are only written to the console. BPSim data is serialized with a single
 * prefix and is not validated.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Schema;
using PrireNor.PM.Resources;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.Persistence.DiagramInterchange
{
    /// <summary>
    /// Menssaged surrounded BPMN_Diagram
    /// </summary>
    public class DISerializationUtil
    {
        /// <summary>
        /// Static state shared by every call: the callback in VerifyXmlFile writes these, and the
        /// definitions overload of Serialize reads them right after.
        /// </summary>
        private static int nErrors=0;
        private static int nWarnings=0;
        private static StringBuilder errors = new StringBuilder();
        private static StringBuilder warnings = new StringBuilder();

        /// <summary>
        /// Rebuilds the auto-generated structures of the BPMN definitions 
        /// </summary>
        public static XmlDocument Serialize(PrireNor.PM.BusinessEntities.BPMN20.Definitions definitions)
        {
            // Reset first so tallies from an earlier call don't carry over; without it, one
            // earlier error would make every later valid document throw.
            nErrors = 0;
            nWarnings = 0;
            errors = new StringBuilder();
            warnings = new StringBuilder();
            
            XmlSerializerNamespaces xmlns = GetXmlSerializerNamespaces();

            XmlDocument newDocument = PersistenceUtil.SerializeToXmlDocument(definitions, xmlns);

            using (MemoryStream memStream = new MemoryStream())
            {
                newDocument.Save(memStream);
                // Save leaves the position at the end; rewinding lets the validating reader see
                // the whole document instead of an empty stream.
                memStream.Seek(0, SeekOrigin.Begin);
                VerifyXmlFile(memStream);
            }

            // Errors are fatal and nothing is returned; warnings alone still return the document,
            // e.g. 0 errors and 2 warnings prints the count and both messages.
            if (nErrors > 0)
            {
                throw new Exception(string.Format("The generated definitions BPSim document doesn't complaint with the xsd schema definition. \n Number Errors: {0} \n Messages: {1} ", nErrors, errors.ToString()));
            }
            else if (nWarnings > 0)
            {
                Console.Write(nWarnings.ToString() + " Warnings Detected: \n" + warnings.ToString());
            }

            return newDocument;
        }

        public static void Serialize(PrireNor.PM.BusinessEntities.BPMN20.Definitions definitions, string fileName)
        {
            XmlDocument newDocument = Serialize(definitions);
            // Serialize runs before the stream opens, so a schema error throws without creating or
            // truncating the file; FileMode.Create overwrites an existing one.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                newDocument.Save(stream);
            }
        }

        /// <summary>
        /// Rebuilds the auto-generated structures of the BPMN definitions 
        /// </summary>
        public static XmlDocument Serialize(BPSimData bpSimData)
        {
            // Unlike the definitions overload, no schema check runs here and the shared tallies
            // are left untouched.
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            xmlns.Add("ns1", "http://www.bpsim.org/schemas/1.0");

            return PersistenceUtil.SerializeToXmlDocument(bpSimData, xmlns);
        }

        public static void Serialize(BPSimData bpSimData, string fileName)
        {
            XmlDocument newDocument = Serialize(bpSimData);
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                newDocument.Save(stream);
            }
        }

        #region ValidateXmlFile methods
        private static void VerifyXmlFile(MemoryStream stream)
        {
            XmlSchemaSet schemaSet = getSchemaSet();
            // Turns off the unique particle attribution check when the set is compiled, so
            // ambiguous content models in these schemas don't stop validation.
            schemaSet.CompilationSettings.EnableUpaCheck = false;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.Schemas = schemaSet;
            settings.ValidationType = ValidationType.Schema;
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(ValidationCallBack);
            // Reading to the end drives validation; with a handler attached, schema problems go to
            // ValidationCallBack instead of throwing.
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                while (reader.Read()) ;
            }
        }

        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {

            // Each message is counted once, under its severity.
            if (args.Severity == XmlSeverityType.Error)
            {
                nErrors++;
                errors.AppendLine(args.Message);
            }
            else if (args.Severity == XmlSeverityType.Warning)
            {
                nWarnings++;
                warnings.AppendLine(args.Message);
            }

        }
        #endregion

        #region Serializer Methods

        private static XmlSerializerNamespaces GetXmlSerializerNamespaces()
        {
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

            xmlns.Add("semantic", @"http://www.omg.org/spec/BPMN/20100524/MODEL");
            xmlns.Add("bpmndi", @"http://www.omg.org/spec/BPMN/20100524/DI");
            xmlns.Add("dc", @"http://www.omg.org/spec/DD/20100524/DC");
            xmlns.Add("di", @"http://www.omg.org/spec/DD/20100524/DI");

            return xmlns;
        }

        #endregion

        #region Schemas Methods

        private static XmlSchemaSet getSchemaSet()
        {
            

            // Six schema strings go in under five namespaces; the BPMN20 and Semantic documents
            // both join the MODEL namespace.
            XmlSchemaSet set = new XmlSchemaSet();

            XmlReader reader = XmlReader.Create(new StringReader(Resources.Resources.Schemas.BPMN20));
            set.Add("http://www.omg.org/spec/BPMN/20100524/MODEL", reader);

            reader = XmlReader.Create(new StringReader(Resources.Resources.Schemas.BPMNDI));
            set.Add("http://www.omg.org/spec/BPMN/20100524/DI", reader);

            reader = XmlReader.Create(new StringReader(Resources.Resources.Schemas.DC));
            set.Add("http://www.omg.org/spec/DD/20100524/DC", reader);

            reader = XmlReader.Create(new StringReader(Resources.Resources.Schemas.DI));
            set.Add("http://www.omg.org/spec/DD/20100524/DI", reader);

            reader = XmlReader.Create(new StringReader(Resources.Resources.Schemas.Semantic));
            set.Add("http://www.omg.org/spec/BPMN/20100524/MODEL", reader);

            reader = XmlReader.Create(new StringReader(Resources.Resources.Schemas.BPSim_v1_0));
            set.Add("http://www.bpsim.org/schemas/1.0", reader);

            return set;
        }

        #endregion
    }
}
