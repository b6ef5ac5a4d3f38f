/*
 * Builds one XSLT 1.0 stylesheet whose root template writes a single element named after the
 * method, with one fragment per parameter inside it. ProcessXsls handles the parameters in list
 * order. A Transformation that starts with "<" is parsed as a whole stylesheet: the first child of
 * its template is lifted out and nested inside for-each loops for the context path. Any other
 * non-empty Transformation is read as a dot-separated path and becomes nested for-each loops that
 * end in an element copying the current value. The fragments are joined as text and placed into
 * xslTemplate.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Prirenor.MD.BusinessLogic.Integration
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class InputXslCondenser : IInputXslCondenser
    {
        //Integration XSL TEMPLATE + Parameter foreach's
        private string xslTemplate = @"<?xml version=""1.0"" encoding=""utf-8""?>" +
                                        @"<xsl:stylesheet xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"" version=""1.0"">" +
                                        @"<xsl:output method=""xml"" version=""1.0"" encoding=""utf-8"" indent=""yes"" />" +
                                        @"<xsl:template match=""/*"">{0}</xsl:template>" +
                                        @"</xsl:stylesheet>";

        //Parameter FOR EACH XSL TEMPLATE
        private string foreachTemplate = @"<xsl:for-each select=""{0}"">{1}<xsl:for-each>";

        public string ProcessXsls(string methodName, List<InterfaceParameter> parameters)
        {
            // A null or empty list yields an empty string rather than a stylesheet.
            if (parameters == null || (parameters != null && parameters.Count == 0))
            {
                return string.Empty;
            }

            StringBuilder xslBody = new StringBuilder();

            foreach (InterfaceParameter param in parameters)
            {
                var paramXsl = param.Transformation;

                // Parameters whose Transformation is null or empty add nothing to the output.
                if (!string.IsNullOrEmpty(paramXsl))
                {
                    if (paramXsl.StartsWith("<"))
                    {
                        AddXsl(xslBody, paramXsl, param.ContextXPath);
                    }
                    else
                    {
                        // The context and the transformation are joined with a dot so the splitter
                        // treats them as one path; for example, context "Order.Lines" and "Item"
                        // give "Order.Lines.Item".
                        var xPath = (string.IsNullOrEmpty(param.ContextXPath)) ? paramXsl : string.Format("{0}.{1}", param.ContextXPath, paramXsl);

                        AddBuildedXslFromXPath(xslBody, param.ParamName, xPath);
                    }
                }
            }

            // A fragment taken from a parsed stylesheet carries its own xsl namespace declaration
            // in OuterXml. Removing it leaves the outer stylesheet's declaration to cover the
            // fragment once the text is inserted.
            xslBody.Replace(" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"", "");

            // The fragment text is substituted as a plain string, so methodName must be a valid
            // element name for the result to parse as XML.
            return string.Format(xslTemplate, string.Format("<{0}>{1}</{0}>", methodName, xslBody.ToString()));
        }

        /// <summary>
        /// Worked example: paramName "Id" with path "Order.Id" gives &lt;xsl:for-each
        /// select="Order"&gt;&lt;xsl:for-each select="Id"&gt;&lt;Id&gt;&lt;xsl:value-of select="."
        /// /&gt;&lt;/Id&gt;&lt;/xsl:for-each&gt;&lt;/xsl:for-each&gt;. Writing one closing tag per
        /// segment keeps the nesting balanced.
        /// </summary>
        private void AddBuildedXslFromXPath(StringBuilder sb, string paramName, string xpath)
        {
            StringBuilder xsl = new StringBuilder();

            string[] xpathItems = xpath.Split('.');
            foreach (string xpathItem in xpathItems)
            {
                xsl.AppendFormat(@"<xsl:for-each select=""{0}"">", xpathItem);
            }

            xsl.AppendFormat(@"<{0}><xsl:value-of select=""."" /></{0}>", paramName);

            foreach(string xpathItem in xpathItems)
            {
                xsl.AppendFormat(@"</xsl:for-each>", xpathItem);
            }

            sb.Append(xsl);
        }

        private void AddXsl(StringBuilder sb, string xsl, string contextXPath)
        {
            XmlDocument xDoc = new XmlDocument();
            // Malformed markup makes LoadXml throw, which ends the whole ProcessXsls call.
            xDoc.LoadXml(xsl);

            //add namespace
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
            nsmgr.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");

            // Only the first child of the first xsl:template is kept, and any later siblings are
            // dropped. The source needs an xsl:stylesheet root with a template, and that first
            // child must be an element, or the cast below throws.
            XmlNode xslFirstNode = xDoc.SelectSingleNode("xsl:stylesheet/xsl:template", nsmgr).ChildNodes[0];

            MergeContextXPathIntoXsl(contextXPath, (XmlElement)xslFirstNode);

            sb.Append(xslFirstNode.OuterXml);
        }

        /// <summary>
        /// Moves the node's current children under a chain of new for-each elements, one for each
        /// context segment. For example, context "A.B" turns &lt;Out&gt;x&lt;/Out&gt; into
        /// &lt;Out&gt;&lt;xsl:for-each select="A"&gt;&lt;xsl:for-each
        /// select="B"&gt;x&lt;/xsl:for-each&gt;&lt;/xsl:for-each&gt;&lt;/Out&gt;. A node with no
        /// children, or an empty context, is left unchanged.
        /// </summary>
        private void MergeContextXPathIntoXsl(string contextXPath, XmlElement xslNode)
        {
            if (xslNode.HasChildNodes)
            {
                XmlNode tempRootElement = xslNode;

                if (!string.IsNullOrEmpty(contextXPath))
                {
                    List<XmlNode> childNodesClone = new List<XmlNode>();

                    // The children are deep-cloned before removal, so the copies survive when the
                    // live ChildNodes list is emptied.
                    foreach (XmlNode childNode in xslNode.ChildNodes)
                    {
                        childNodesClone.Add(childNode.CloneNode(true));
                    }

                    while (tempRootElement.HasChildNodes) tempRootElement.RemoveChild(tempRootElement.FirstChild);

                    foreach (string xPathItem in contextXPath.Split('.'))
                    {
                        XmlElement foreachNode = CreateParameterForeachNode(xslNode, xPathItem);
                        xslNode.AppendChild(foreachNode);
                        // Each new loop becomes the parent of the next one, so the segments nest
                        // instead of sitting side by side.
                        xslNode = foreachNode;
                    }

                    foreach (XmlNode childNode in childNodesClone)
                    {
                        xslNode.AppendChild(childNode);
                    }
                }
            }
        }

        private XmlElement CreateParameterForeachNode(XmlElement root, string selectValue)
        {
            // The element is created in the fragment's own document so it can be appended without
            // an import.
            XmlElement foreachElement = root.OwnerDocument.CreateElement("xsl", "for-each", "http://www.w3.org/1999/XSL/Transform");
            XmlAttribute selectAttribute = root.OwnerDocument.CreateAttribute("select");
            selectAttribute.Value = selectValue;
            foreachElement.Attributes.Append(selectAttribute);

            return foreachElement;
        }
    }
}
