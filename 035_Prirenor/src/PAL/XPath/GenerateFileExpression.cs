/*
 * Collects uploaded files found at several XPaths and merges them into one PDF. eval walks the
 * XPaths, LoadDocumentsByXpath turns each result into a map from numbered file name to bytes, the
 * maps are merged under numeric prefixes, and PDFCreator.CreatePDF builds a single document from
 * all of them. The result is an ArrayList holding one ["PDF.pdf", bytes] pair, or an empty
 * ArrayList when no file was found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using Prirenor.Injection;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.Cache;
using Prirenor.UtilCommon;
using Prirenor.MD.BusinessLogic;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    public class GenerateFileExpression : AbstractXPathExpression
    {
        private object _context;
        private IEnumerable<object> _xpaths;
        private string _xpathContext;

        public GenerateFileExpression(object element, string xpathContext, IEnumerable<object> columns)
        {
            _context = element;
            _xpaths = columns;
            _xpathContext = xpathContext;
        }

        public GenerateFileExpression(object element, string xpathContext, ArrayList columns)
        {
            _context = element;
            _xpaths = columns.ToArray();
            _xpathContext = xpathContext;
        }

        public override object eval()
        {
            //cycle trough all the XPaths.
            IScopeable intScope = _context as IScopeable;
            Dictionary<string,byte[]> generatedDocuments = new Dictionary<string,byte[]>();
            int counter = 1;
            // The foreach casts each column to string, so a non-string entry throws
            // InvalidCastException.
            foreach (string xpathColumn in _xpaths)
            {
                var xPathName = XPathUtil.ConcatXPath(_xpathContext, xpathColumn);
                // docEntities is a hash list of filename and records rawdata to write.

                Dictionary<string, byte[]> docEntities = LoadDocumentsByXpath(_xpathContext, xpathColumn, intScope);
                // Each merge re-keys every entry, earlier ones too: "1_a.pdf" from the first XPath
                // becomes "1_1_a.pdf", and after a second XPath adding "1_b.pdf" the keys are
                // "2_1_1_a.pdf" and "2_1_b.pdf".
                generatedDocuments = generatedDocuments
                    .Concat(docEntities)
                    .ToDictionary(x => counter + "_" + x.Key, x => x.Value);
                counter++;
            }

            byte[] generatedPdfDocument = new PDFCreator().CreatePDF(generatedDocuments);
            ArrayList wrapper = new ArrayList();
            // CreatePDF runs before this check even with no documents; only the wrapping is
            // skipped, so the caller gets an empty list.
            if (generatedDocuments.Count > 0) //added this because if don't do, the result would be an array with an arraylist without information.
            {
                ArrayList encapsulation = new ArrayList();
                encapsulation.Add("PDF.pdf");
                encapsulation.Add(generatedPdfDocument);
                wrapper.Add(encapsulation);
            }
            return wrapper;
        }

        private Dictionary<string, byte[]> LoadDocumentsByXpath(string xpathContext, String xpathAttribute, IScopeable scope)
        {
            Dictionary<string, byte[]> encapsulationGeneratedFile = new Dictionary<string, byte[]>();
            // Convert XPath to PrirenorArraList
            PrirenorArrayList uploadArray = null;
            object files;
            // An empty context uses the overload without a context XPath.
            if (xpathContext.Equals(""))
                files = PrirenorArrayList.CreateWrapperIfArray(XPathUtil.evaluateXPath((IXPathable)scope, xpathAttribute));
            else
               files = PrirenorArrayList.CreateWrapperIfArray(XPathUtil.evaluateXPath((IXPathable)scope, xpathAttribute, xpathContext));
            // Array results are wrapped into a PrirenorArrayList and used as is, a single
            // FileUploadRecord becomes a one-item list, and any other result gives an empty map.
            if (files is PrirenorArrayList)
            {
                uploadArray = (PrirenorArrayList)files;
            }
            else if (files is FileUploadRecord)
            {
                uploadArray = PrirenorArrayList.CreateEmptyArray();
                uploadArray.Add(files);
            }

            if (uploadArray != null)
            {
                int numerador = 1;
                // iterate
                foreach (FileUploadRecord el in uploadArray)
                {
                    // Numbering from 1 within each call keeps keys unique even when two uploads
                    // share a file name.
                    encapsulationGeneratedFile.Add(numerador + "_" + el.getFileName(), UtilCommons.ArrayConvertToByte(el.getData()));
                    numerador++;
                }
            }

            return encapsulationGeneratedFile;

        }
    }
}
