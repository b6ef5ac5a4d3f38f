/*
 * Builds an XSLT 1.0 stylesheet that puts parameter values back together into one result document.
 * ProcessXsls first merges every parameter into a single XslTree. Markup transformations are
 * parsed and their template body is copied node by node under the parameter's context path, while
 * dot-separated paths add nested nodes that end in a value-of. BuildXsl then loads the stylesheet
 * template and declares the namespace prefixes gathered along the way. GenerateFromTree turns the
 * tree into elements and wraps each parameter's top-level nodes in a for-each over the parameter's
 * name.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Prirenor.MD.BusinessLogic.Integration
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class OutputXslCondenser : IOutputXslCondenser
    {
        //XSL TEMPLATE
        private string xslTemplate = @"<?xml version=""1.0"" encoding=""utf-8""?>" +
                                        @"<xsl:stylesheet xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"" version=""1.0"">" +
                                        @"<xsl:output method=""xml"" version=""1.0"" encoding=""utf-8"" indent=""yes"" />" +
                                        @"<xsl:template match=""/*""></xsl:template>" +
                                        @"</xsl:stylesheet>";

        /// <summary>
        /// Maps namespace prefixes to URIs. GetNameSpace fills it and PutNamespaces writes it out.
        /// It is never cleared in this class, so prefixes gathered by earlier calls on the same
        /// instance are also declared in later output.
        /// </summary>
        private Dictionary<string, string> nameSpaces = new Dictionary<string, string>();

        public string ProcessXsls(string methodName, List<InterfaceParameter> parameters)
        {
            XslTree xslTree = null;

            // A null or empty list yields an empty string rather than a stylesheet.
            if (parameters == null || (parameters != null && parameters.Count == 0))
            {
                return string.Empty;
            }

            foreach (InterfaceParameter param in parameters)
            {
                var paramXsl = param.Transformation;

                // A null Transformation also falls into the else branch, where BrowseXPath ignores
                // it but the "App" root is still created.
                if (paramXsl != null && paramXsl.StartsWith("<"))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(paramXsl);

                    //add namespace
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                    nsmgr.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");

                    // This is the template node itself; its match attribute is read later by
                    // GetXslParamName.
                    XmlNode xslFirstNode = xDoc.SelectSingleNode("xsl:stylesheet/xsl:template", nsmgr);
  
                    // The first child of the template is taken as the result's root element, so
                    // the template must have at least one child.
                    XmlNode rootChildNode = xslFirstNode.ChildNodes[0];

                    if (xslTree == null)
                    {
                        xslTree = new XslTree();
                        xslTree.Name = rootChildNode.Name;
                    }
                    else
                    {
                        // Each markup parameter renames the root to its own first element, so the
                        // last such parameter decides the root name. "App" is kept only when no
                        // markup parameter follows.
                        if (xslTree.Name != rootChildNode.Name)
                        {
                            xslTree.Name = rootChildNode.Name;
                        }
                    }

                    // The nodes for this parameter go under the node reached by its context path,
                    // which is created if it is missing.
                    XslTree treeChildParent = IncludeContextXPathInTree(xslTree, param.ContextXPath);

                    // The name derived from the template's match attribute, not ParamName alone,
                    // becomes the name that the generated for-each wrappers select.
                    string xslRootName = GetXslParamName(param.ParamName, xslFirstNode);
                    // Passing false marks the direct xsl children of the root element as this
                    // parameter's entry points.
                    BrowseParamXsl(xslRootName, treeChildParent, rootChildNode, false);
                }
                else
                {
                    if (xslTree == null)
                    {
                        xslTree = new XslTree();
                        xslTree.Name = @"App";
                    }

                    // Path parameters always hang from the tree root; their ContextXPath is not
                    // applied.
                    BrowseXPath(param.ParamName, xslTree, paramXsl);
                }
            }

            return BuildXsl(xslTree);
        }

        /// <summary>
        /// Walks the dot-separated context from the given node, reusing a child with a matching
        /// name or adding one, and returns the deepest node. For example, "Body.Result" gives
        /// root→Body→Result. A null or empty context returns the node it was given.
        /// </summary>
        private XslTree IncludeContextXPathInTree(XslTree tree, string contextXPath)
        {
            if (!string.IsNullOrEmpty(contextXPath))
            {
                string[] nodeContextXPaths = contextXPath.Split('.');

                for (int i = 0; i < nodeContextXPaths.Length; i++)
                {
                    string token = nodeContextXPaths[i];

                    XslTree result = System.Linq.Enumerable.FirstOrDefault<XslTree>(tree.ChildNodes, t => t.Name == token);

                    if (result == null)
                    {
                        result = new XslTree();
                        result.Name = token;
                        tree.Add(result);
                    }

                    tree = result;
                }
            }

            return tree;
        }

        /// <summary>
        /// Walks or creates one node per path segment, then marks the last node with this
        /// parameter's name and gives it a "." value-of child. For example, param "Id" with map
        /// "Order.Id" builds root→Order→Id→"." and BuildXsl later emits
        /// &lt;Order&gt;&lt;xsl:for-each select="Id"&gt;&lt;Id&gt;&lt;xsl:value-of
        /// select="."/&gt;&lt;/Id&gt;&lt;/xsl:for-each&gt;&lt;/Order&gt;.
        /// </summary>
        private void BrowseXPath(string paramName, XslTree tree, string map)
        {
            if (!string.IsNullOrEmpty(map))
            {
                var xPaths = map.Split('.');

                for (int i = 0; i < xPaths.Length; i++)
                {
                    var xpath = xPaths[i];

                    XslTree result = System.Linq.Enumerable.FirstOrDefault<XslTree>(tree.ChildNodes, ch => ch.Name == xpath);

                    if (result == null)
                    {
                        result = new XslTree();
                        result.Name = xpath;
                        tree.Add(result);
                    }

                    tree = result;
                }

                // Only the first parameter to reach a given path marks it; a later parameter with
                // the same path adds nothing.
                if (tree.ParamNameNode == null)
                {
                    tree.ParamNameNode = new XslTree();
                    tree.ParamNameNode.Name = paramName;
                    tree.ParamNameNode.XslWord = XslWord.For_each;

                    XslTree paramName2 = new XslTree();
                    paramName2.Name = ".";
                    paramName2.XslWord = XslWord.Value_of;
                    tree.Add(paramName2);
                }
            }
        }

        private string GetXslParamName(string key, XmlNode xslFirstNode)
        {
            //[/]ns0:Case  [/]wf:Bzg_PrincipalCustomerCore
            var match = xslFirstNode.Attributes["match"].Value;

            if (match.Contains(":"))
            {
                string nameSpace;

                //[/]ns0:Case
                if (match.StartsWith("/"))
                {
                    // The leading "/" is skipped: for "/ns0:Case" the prefix is the text between
                    // position 1 and the colon, "ns0".
                    nameSpace = match.Substring(1, match.IndexOf(":") - 1);
                }
                else
                {
                    nameSpace = match.Substring(0, match.IndexOf(":"));
                }

                // Each new prefix is looked up once on the stylesheet root so that BuildXsl can
                // declare it.
                if (!string.IsNullOrEmpty(nameSpace) && !nameSpaces.ContainsKey(nameSpace))
                {
                    GetNameSpace(nameSpace, xslFirstNode);
                }

                //[/]*:solicity[[*]]
                if (!match.Contains("*"))
                {
                    key = match.Substring(match.IndexOf(":") + 1);
                }

                return string.Format("{0}:{1}", nameSpace, key);
            }
            else
            {
                // Without a colon, a slash-rooted pattern such as "/Case" becomes "Case"; patterns
                // with "*" or without "/" keep the key.
                if (!match.Contains("*") && match.Contains("/"))
                {
                    key = match.Substring(1);
                }

                return key;
            }
        }

        /// <summary>
        /// Loads the empty template, declares the gathered prefixes on xsl:stylesheet, and appends
        /// a root element named after the tree with the generated content under it. The returned
        /// text includes the XML declaration carried over from xslTemplate.
        /// </summary>
        private string BuildXsl(XslTree tree)
        {
            //xsl document load
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(xslTemplate);

            //add namespace
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
            nsmgr.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");
            XmlNode xslStyleSheet = xDoc.SelectSingleNode("xsl:stylesheet", nsmgr);

            // Namespaces are declared before generation, but they are read from the shared
            // dictionary, which the earlier tree-building has already filled.
            PutNamespaces(xslStyleSheet);

            //root node attribute includes xmlns:*
            //select single node, fastest node select
            XmlNode xslTemplateNode = xslStyleSheet.SelectSingleNode("xsl:template", nsmgr);

            XmlElement rootNode = xslTemplateNode.OwnerDocument.CreateElement(tree.Name);
            GenerateFromTree(rootNode, tree);

            xslTemplateNode.AppendChild(rootNode);

            return xslTemplateNode.OwnerDocument.OuterXml;
        }

        /// <summary>
        /// Copies the children of a source XSLT node into the tree, one tree node for each xsl
        /// element. Literal elements and text are merged with existing children of the same local
        /// name, so several parameters can share one branch.
        /// </summary>
        private void BrowseParamXsl(string paramName, XslTree tree, XmlNode xslFirstNode, bool paramNameNodeIncluded)
        {
            bool paramNameNodeIncludedTemp = paramNameNodeIncluded;

            foreach (XmlNode childNode in xslFirstNode.ChildNodes)
            {
                //xslChildNode type name
                if (childNode.Name.StartsWith("xsl:"))
                {
                    //child node select or name attribute
                    string selectValue = GetSelectOrName(childNode);

                    //*[contains(local-name(.),'personalinfo')]
                    string nodeName = selectValue;

                    //fortransform
                    if (selectValue.Contains(":"))
                    {
                        // The node name drops everything up to the first colon: select "ns0:Name"
                        // gives "Name", while the full "ns0:Name" stays in SelectValue.
                        nodeName = selectValue.Substring(selectValue.IndexOf(":") + 1);
                    }

                    XslTree treeChild = new XslTree();
                    treeChild.Name = nodeName;

                    //fortransform
                    treeChild.SelectValue = selectValue;
                    if (selectValue.Contains(":"))
                    {
                        treeChild.NamespacePrefix = selectValue.Substring(0, selectValue.IndexOf(":"));

                        //fortransform
                        if (treeChild.NamespacePrefix.Contains("/"))
                        {
                            // A prefix that still contains a path, such as "/ns0" from
                            // "/ns0:Case", keeps only the part after the first "/", giving "ns0".
                            treeChild.NamespacePrefix = treeChild.NamespacePrefix.Substring(treeChild.NamespacePrefix.IndexOf("/") + 1,
                                                                                            treeChild.NamespacePrefix.Length - (treeChild.NamespacePrefix.IndexOf("/") + 1));
                        }

                        // The namespace is looked up on the stylesheet that owns this node, which
                        // also records it for the output declarations.
                        treeChild.Namespace = GetNameSpace(treeChild.NamespacePrefix, childNode);
                    }

                    ResolveXslWord(treeChild, childNode);

                    tree.Add(treeChild);

                    // The test uses the argument, not the local copy. When called with false,
                    // every xsl child at this level gets the parameter marker, and only deeper
                    // levels are called with true. A literal element at the same level is visited
                    // with true only if an xsl sibling came before it.
                    if (!paramNameNodeIncluded)
                    {
                        treeChild.ParamNameNode = new XslTree();
                        treeChild.ParamNameNode.Name = paramName;
                        paramNameNodeIncludedTemp = true;
                    }

                    BrowseParamXsl(paramName, treeChild, childNode, paramNameNodeIncludedTemp);
                }
                else
                {
                    //other child types
                    XslTree result = System.Linq.Enumerable.FirstOrDefault<XslTree>(tree.ChildNodes, ch => ch.Name == childNode.LocalName);

                    //exists?
                    if (result == null)
                    {
                        //parameter?
                        result = System.Linq.Enumerable.FirstOrDefault<XslTree>(tree.ChildNodes, ch => ch.Name == paramName);

                        // When no child has the same local name but a child named after the
                        // parameter exists, that node is reused; only when neither exists is a new
                        // node added.
                        if (result == null)
                        {
                            //if is not in tree, create tree node
                            result = new XslTree();
                            result.Name = childNode.LocalName;
                            
                            tree.Add(result);

                            // A text node becomes a "#text" node whose LiteralValue
                            // GenerateFromTree later writes as the parent element's text.
                            if ((childNode is XmlText))
                            {
                                result.LiteralValue = childNode.Value;
                            }
                        }
                    }

                    // The recursion continues into the matched or new node, so nested literal
                    // content lands at the same depth in the tree.
                    BrowseParamXsl(paramName, result, childNode, paramNameNodeIncludedTemp);
                }
            }
        }

        /// <summary>
        /// Returns the expression that identifies an xsl node: the name attribute for attribute
        /// elements, otherwise select, then test. For example, xsl:choose has neither, so it gets
        /// the fixed text "XslNode". An attribute element without a name attribute throws.
        /// </summary>
        private string GetSelectOrName(XmlNode childNode)
        {
            if (childNode.LocalName.StartsWith("attribute"))
            {
                return childNode.Attributes["name"].Value;
            }
            else
            {
                if (childNode.Attributes["select"] != null)
                {
                    return childNode.Attributes["select"].Value;
                }
                else
                {
                    if (childNode.Attributes["test"] != null)
                    {
                        return childNode.Attributes["test"].Value;
                    }
                    return "XslNode";
                }
            }
        }

        //XSL Generator
        private void GenerateFromTree(XmlElement root, XslTree tree)
        {
            // childElement holds the element created for the current child; the recursion at the
            // end of the loop descends into it.
            XmlElement childElement = null;

            foreach (XslTree childTree in tree.ChildNodes)
            {
                if (childTree.XslWord == XslWord.None)
                {
                    // A parameter entry point is wrapped in <xsl:for-each select="paramName">, but
                    // only while the parent has no stored loop element. Within this class that
                    // element is stored only by the variable branch, so at most one variable
                    // wrapper is made per parent.
                    if (childTree.ParamNameNode != null && childTree.Parent.XmlElement == null)
                    {
                        childElement = CreateParameterForeachNode(root, childTree, childElement);

                        XmlElement grandChildElement = root.OwnerDocument.CreateElement(childTree.Name);

                        childElement.AppendChild(grandChildElement);

                        if (string.IsNullOrEmpty(childTree.LiteralValue))
                        {
                            root.AppendChild(childElement);
                            childElement = grandChildElement;
                        }
                        else
                        {
                            // A literal child becomes the text of the current element and ends
                            // this level, so siblings after it are not generated. For example,
                            // tree Code→#text("ABC") yields <Code>ABC</Code>.
                            root.InnerText = childTree.LiteralValue;
                            return;
                        }
                    }
                    else
                    {
                        // When the previous sibling is a variable that opened a parameter loop,
                        // output moves into that loop so this node stays inside the variable's
                        // scope. The new root also applies to the remaining siblings.
                        if ((childTree.PreviousSibling != null && childTree.PreviousSibling.XslWord == XslWord.Variable) && childTree.PreviousSibling.ParamNameNode != null)
                        {
                            root = childTree.Parent.XmlElement;
                        }

                        if (string.IsNullOrEmpty(childTree.LiteralValue))
                        {
                            childElement = root.OwnerDocument.CreateElement(childTree.Name);
                            root.AppendChild(childElement);
                        }
                        else
                        {
                            root.InnerText = childTree.LiteralValue;
                            return;
                        }
                    }
                }
                else if (childTree.XslWord == XslWord.Variable)
                {
                    // A variable entry point goes inside its own parameter loop, and the loop is
                    // stored on the parent so that following siblings are placed in it as well.
                    if (childTree.ParamNameNode != null && childTree.Parent.XmlElement == null)
                    {
                        childElement = CreateParameterForeachNode(root, childTree, childElement);

                        XmlElement variableElement = CreateVariableNode(root, childTree);

                        childElement.AppendChild(variableElement);
                        root.AppendChild(childElement);

                        childTree.Parent.XmlElement = childElement;
                    }
                    else
                    {
                        childElement = CreateVariableNode(root, childTree);
                        root.AppendChild(childElement);
                    }
                }
                else if (childTree.XslWord == XslWord.Value_of)
                {
                    // The select value is the node's Name, which for path parameters is "." and
                    // for copied value-of nodes is the select text after its prefix.
                    childElement = CreateValueOfNode(root, childTree, childElement);
                    root.AppendChild(childElement);
                }
                else if (childTree.XslWord == XslWord.For_each)
                {
                    // A for-each entry point gets an outer parameter loop, and the recursion
                    // continues inside the inner for-each.
                    if (childTree.ParamNameNode != null && childTree.Parent.XmlElement == null)
                    {
                        childElement = CreateParameterForeachNode(root, childTree, childElement);

                        XmlElement forEachElement = CreateForeachNode(root, childTree);

                        childElement.AppendChild(forEachElement);
                        root.AppendChild(childElement);

                        childElement = forEachElement;

                    }
                    else
                    {
                        if ((childTree.PreviousSibling != null 
                                && childTree.PreviousSibling.XslWord == XslWord.Variable) 
                                    && childTree.PreviousSibling.ParamNameNode != null)
                        {
                            root = childTree.Parent.XmlElement;
                        }

                        childElement = CreateForeachNode(root, childTree);
                        root.AppendChild(childElement);
                    }
                }
                else if (childTree.ParamNameNode != null)
                {
                    // The remaining kinds with a parameter marker are wrapped without the parent
                    // check that the branches above use.
                    childElement = CreateParameterForeachNode(root, childTree, childElement);

                    XmlElement element = CreateXslNode(root, childTree, GetAttributeName(childTree));

                    childElement.AppendChild(element);
                    root.AppendChild(childElement);
                    childElement = element;
                }
                else
                {
                    if ((childTree.PreviousSibling != null 
                        && childTree.PreviousSibling.XslWord == XslWord.Variable) 
                            && childTree.PreviousSibling.ParamNameNode != null)
                    {
                        root = childTree.Parent.XmlElement;
                    }

                    childElement = CreateXslNode(root, childTree, GetAttributeName(childTree));
                    root.AppendChild(childElement);
                }

                // Each branch that does not return descends into the element it just made, or into
                // the wrapper in the variable case.
                GenerateFromTree(childElement, childTree);
            }
        }

        /// <summary>
        /// If and When carry their expression in test, and Attribute carries it in name. Any other
        /// kind gets no attribute.
        /// </summary>
        private string GetAttributeName(XslTree childTree)
        {
            switch (childTree.XslWord)
            {
                case XslWord.If:
                case XslWord.When:
                    return "test";
                case XslWord.Attribute:
                    return "name";
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds an xmlns declaration for each gathered prefix and lists those prefixes, separated
        /// by spaces, in exclude-result-prefixes. For example, ns0 and wf give " ns0 wf" and then
        /// "ns0 wf". Nothing is added when the dictionary is empty.
        /// </summary>
        private void PutNamespaces(XmlNode xslStyleSheet)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string key in nameSpaces.Keys)
            {
                sb.Append(string.Format(" {0}", key));

                string value = nameSpaces[key];

                XmlAttribute nsAttribute = xslStyleSheet.OwnerDocument.CreateAttribute(string.Format("xmlns:{0}", key));
                nsAttribute.Value = value;

                xslStyleSheet.Attributes.Append(nsAttribute);
            }

            if (sb.Length > 0)
            {
                // This removes the leading space that the first appended prefix brought with it.
                sb.Remove(0, 1);

                XmlAttribute excludePrefixesAttribute = xslStyleSheet.OwnerDocument.CreateAttribute("exclude-result-prefixes");
                excludePrefixesAttribute.Value = sb.ToString();
                xslStyleSheet.Attributes.Append(excludePrefixesAttribute);
            }
        }

        /// <summary>
        /// Sets the node kind from the xsl element's local name. Names outside the listed ones
        /// leave XslWord unchanged.
        /// </summary>
        private void ResolveXslWord(XslTree childTree, XmlNode childNode)
        {
            //wf:user(variable)
            string name = childNode.LocalName;

            if (name.Equals("for-each"))
            {
                childTree.XslWord = XslWord.For_each;

                return;
            }
            else
            {
                //<xsl:variable name="zoom_base" select="wf:t2($np,'name')"/>
                if (name.Equals("variable"))
                {
                    childTree.XslWord = XslWord.Variable;
                    // A variable element must have a name attribute, or this line throws.
                    childTree.VariableName = childNode.Attributes["name"].Value;

                    return;
                }
                else
                {
                    if (name.Equals("attribute"))
                    {
                        childTree.XslWord = XslWord.Attribute;

                        return;
                    }
                    else
                    {
                        if (name.Equals("if"))
                        {
                            childTree.XslWord = XslWord.If;

                            return;
                        }
                        else
                        {
                            if (name.Equals("choose"))
                            {
                                childTree.XslWord = XslWord.Choose;

                                return;
                            }
                            else
                            {
                                if (name.Equals("when"))
                                {
                                    childTree.XslWord = XslWord.When;

                                    return;
                                }
                                else
                                {
                                    if (name.Equals("otherwise"))
                                    {
                                        childTree.XslWord = XslWord.Otherwise;

                                        return;
                                    }
                                    else
                                    {
                                        if (name.Equals("value-of"))
                                        {
                                            childTree.XslWord = XslWord.Value_of;

                                            return;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the URI for a prefix by matching attribute local names on the source
        /// xsl:stylesheet, where xmlns:ns0 has the local name "ns0". The first URI found for a
        /// prefix is cached and later ones are not. A missing prefix returns an empty string and
        /// caches nothing.
        /// </summary>
        private string GetNameSpace(string prefix, XmlNode childNode)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(childNode.OwnerDocument.NameTable);
            nsmgr.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");

            XmlNode xslStyleSheet = childNode.OwnerDocument.SelectSingleNode("xsl:stylesheet", nsmgr);
            foreach (XmlAttribute attrib in xslStyleSheet.Attributes)
            {
                if (attrib.LocalName.Equals(prefix))
                {
                    if (!System.Linq.Enumerable.Contains(nameSpaces.Keys, prefix))
                    {
                        nameSpaces.Add(prefix, attrib.Value);
                    }

                    return attrib.Value;
                }
            }

            return string.Empty;
        }

        private XmlElement CreateForeachNode(XmlElement root, XslTree childTree)
        {
            //create elements
            XmlElement forEachElement = root.OwnerDocument.CreateElement("xsl", "for-each", "http://www.w3.org/1999/XSL/Transform");

            XmlAttribute selectAttribute = root.OwnerDocument.CreateAttribute("select");
            selectAttribute.Value = childTree.SelectValue;

            forEachElement.Attributes.Append(selectAttribute);

            return forEachElement;
        }

        private XmlElement CreateVariableNode(XmlElement root, XslTree childTree)
        {
            XmlElement variableElement = root.OwnerDocument.CreateElement("xsl", "variable", "http://www.w3.org/1999/XSL/Transform");

            XmlAttribute nameAttribute = root.OwnerDocument.CreateAttribute("name");
            XmlAttribute selectAttribute = root.OwnerDocument.CreateAttribute("select");
            nameAttribute.Value = childTree.VariableName;
            selectAttribute.Value = childTree.SelectValue;

            variableElement.Attributes.Append(nameAttribute);
            variableElement.Attributes.Append(selectAttribute);

            return variableElement;
        }

        private XmlElement CreateXslNode(XmlElement root, XslTree childTree, string attributeName)
        {
            //create elements
            string attr = childTree.XslWord.ToString().ToLower();

            // The element name comes from the enum name in lower case, so this is used only for
            // kinds whose names already match XSLT, such as if, choose, when, otherwise and
            // attribute.
            XmlElement element = root.OwnerDocument.CreateElement("xsl", attr, "http://www.w3.org/1999/XSL/Transform");

            if (!string.IsNullOrEmpty(attributeName))
            {
                XmlAttribute Attribute = root.OwnerDocument.CreateAttribute(attributeName);
                // The expression written here is the tree node's Name, meaning the source
                // expression after its first colon.
                Attribute.Value = childTree.Name;
                element.Attributes.Append(Attribute);
            }

            return element;
        }

        private XmlElement CreateValueOfNode(XmlElement root, XslTree childTree, XmlElement childElement)
        {
            //wf:user()
            childElement = root.OwnerDocument.CreateElement("xsl", "value-of", "http://www.w3.org/1999/XSL/Transform");

            XmlAttribute selectAttribute = root.OwnerDocument.CreateAttribute("select");
            selectAttribute.Value = childTree.Name;

            childElement.Attributes.Append(selectAttribute);

            return childElement;
        }

        //XSL Input Generator
        private XmlElement CreateParameterForeachNode(XmlElement root, XslTree childTree, XmlElement childElement)
        {
            // The incoming childElement is ignored, and a new loop is made that selects the
            // parameter name stored on the tree node.
            childElement = root.OwnerDocument.CreateElement("xsl", "for-each", "http://www.w3.org/1999/XSL/Transform");

            XmlAttribute parameterSelectAttribute = root.OwnerDocument.CreateAttribute("select");
            parameterSelectAttribute.Value = childTree.ParamNameNode.Name;

            childElement.Attributes.Append(parameterSelectAttribute);

            return childElement;
        }
    }
}
