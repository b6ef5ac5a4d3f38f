/*
 * Maps each supported EExpressionType to a formatter class and hands out instances of it. Each
 * formatter rewrites its own opening and closing tags in a message. The registry is filled on
 * first use. GetExpression keeps only the last formatter it created and creates a new one whenever
 * a different type is requested. Tag replacement is a case-sensitive text match on the enum member
 * name, so a tag in other casing is left unchanged even after the visitor has parsed it.
 */
using System;
using System.Text;
using Prirenor.UtilCommon;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.Validations.Advise.VisitorFormatter
{
    public class ExpressionFactory
    {
        #region fields
        /// <summary>
        /// Filled once, on the first read of ExpressionSupported, with five registered types.
        /// </summary>
        private static CDictionary<EExpressionType, Type> _expressionSupported = null;
        #endregion

        #region Properties
        /// <summary>
        /// The most recently created formatter, reused while consecutive requests ask for the same
        /// type.
        /// </summary>
        private static IExpressionFormatter _expressionFormatter;
        private static CDictionary<EExpressionType, Type> ExpressionSupported
        {
            get
            {
                if (_expressionSupported == null)
                {
                    _expressionSupported = new CDictionary<EExpressionType, Type>();
                    _expressionSupported.Add(EExpressionType.Id, typeof(IdFormatter));
                    _expressionSupported.Add(EExpressionType.Name, typeof(NameFormatter));
                    _expressionSupported.Add(EExpressionType.Title, typeof(TitleFormatter));
                    _expressionSupported.Add(EExpressionType.XPath, typeof(XPathFormatter));
                    _expressionSupported.Add(EExpressionType.None, typeof(NoneFormatter));
                }
                return _expressionSupported;
            }
        }
        #endregion

        #region Public methods
        public static IExpressionFormatter GetExpression(EExpressionType expressiontype)
        {
            // Example: requests for Id, Id and then Name create two instances, with the second Id
            // call reusing the first.
            if (_expressionFormatter == null || _expressionFormatter.ExpressionType != expressiontype)
            {
                Type expressionType;
                if (!ExpressionSupported.TryGetValue(expressiontype, out expressionType))
                {
                    // A type with no registered formatter raises a plain Exception that names it.
                    throw new Exception(string.Format("Exxpression ({0}) is not supported.", expressiontype));
                }
                // Created through the class's parameterless constructor, so each registered class
                // needs one.
                _expressionFormatter = (IExpressionFormatter)Activator.CreateInstance(expressionType);
            }
            return _expressionFormatter;
        }
        #endregion
    }

    internal class IdFormatter : IExpressionFormatter
    {
        #region IExpressionFactory implementation
        public string Formartter(string data)
        {
            StringBuilder result = new StringBuilder(data);
            // The tag text comes from the enum member name, giving an opening tag of <Id> and a
            // closing tag of </Id>, both matched case-sensitively. Example: <Id>42</Id> becomes
            // <i>42</i>.
            string tagOpening = string.Format("<{0}>", ExpressionType);
            string tagClosed = string.Format("</{0}>", ExpressionType);
            result.Replace(tagOpening, @"<i>");
            result.Replace(tagClosed, @"</i>");
            return result.ToString();
        }

        public EExpressionType ExpressionType
        {
            get { return EExpressionType.Id; }
        }
        #endregion
    }
    internal class NameFormatter : IExpressionFormatter
    {
        #region IExpressionFactory implementation
        public string Formartter(string data)
        {
            StringBuilder result = new StringBuilder(data);
            string tagOpening = string.Format("<{0}>", ExpressionType);
            string tagClosed = string.Format("</{0}>", ExpressionType);
            // Same italic mapping as IdFormatter, applied to Name tags.
            result.Replace(tagOpening, @"<i>");
            result.Replace(tagClosed, @"</i>");
            return result.ToString();
        }

        public EExpressionType ExpressionType
        {
            get { return EExpressionType.Name; }
        }
        #endregion
    }
    internal class NoneFormatter : IExpressionFormatter
    {
        #region IExpressionFactory implementation
        public string Formartter(string data)
        {
            // Returns the text unchanged.
            return data;
        }

        public EExpressionType ExpressionType
        {
            get { return EExpressionType.None; }
        }
        #endregion
    }

    internal class TitleFormatter : IExpressionFormatter
    {
        #region IExpressionFactory implementation
        public string Formartter(string data)
        {
            StringBuilder result = new StringBuilder(data);
            string tagOpening = string.Format("<{0}>", ExpressionType);
            string tagClosed = string.Format("</{0}>", ExpressionType);
            result.Replace(tagOpening, @"<b>");
            result.Replace(tagClosed, @"</b>");
            // The line break goes after the whole text, not after the tag. The visitor calls this
            // once per matching tag, so a message with two Title tags gets two line breaks.
            result.AppendLine();
            return result.ToString();
        }

        public EExpressionType ExpressionType
        {
            get { return  EExpressionType.Title; }
        }
        #endregion
    }

    internal class XPathFormatter : IExpressionFormatter
    {
        #region IExpressionFactory implementation
        /// <summary>
        /// FOrmat xpath element to html.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string Formartter(string data)
        {
            StringBuilder result = new StringBuilder(data);
            string tagOpening = string.Format("<{0}>", ExpressionType);
            string tagClosed = string.Format("</{0}>", ExpressionType);
            // Example: <XPath>a/b</XPath> becomes &lt;a/b&gt;, so HTML shows the path inside
            // escaped angle brackets.
            result.Replace(tagOpening, "&lt;");
            result.Replace(tagClosed, "&gt;");
            return result.ToString();
        }
        /// <summary>
        /// Returnd the experssone type.
        /// </summary>
        public EExpressionType ExpressionType
        {
            get { return EExpressionType.XPath; }
        }
        #endregion
    }
}
