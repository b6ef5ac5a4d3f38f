/*
 * Answers a metadata question, such as display name, data type or help text, about the entity or
 * attribute reached by a path from a context. The constructor picks a solver once, an ad hoc one
 * for AdhocCaseScope contexts and a default one otherwise. It also parses the requested attribute
 * name into an enum, and eval then sends that value to the matching solver method. A static
 * override, when set, replaces the solver for every instance.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ContextManager;
using PrireNor.EntityManager.PAL.XPath.Solver;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// Summary description for XpathMetavalueExpression.
    /// </summary>
    public class XpathMetavalueExpression : AbstractXPathExpression
    {
        /// <summary>
        /// Names are matched case-insensitively by Enum.Parse, so "displayName" selects
        /// DISPLAYNAME.
        /// </summary>
        internal enum ATTRIBUTE
        {
            DISPLAYNAME,
            DATATYPE,
            HELPTEXT,
            RELATEDENTITYNAME,
            RELATEDENTITYDISPLAYNAME,
            IDATTRIBUTE,
            ATTRIBMAXLENGTH,
            ISASYNC,
            IDRELATEDENTITY,
            REFERENCE,
            REFERENCETYPE,
            GUIDENTITY,
            ATTRIBUTEDEFAULTVALUE
        }

        /// <summary>
        /// Because this is static, setting it affects all instances. It receives the context, the
        /// path, the upper-case attribute name and the localized flag.
        /// </summary>
        internal static Func<object, string, string, bool, object> EvalOverride { get; set; }

        private readonly string _xpath;
        private readonly bool _localized;
        private readonly object _context;
        private readonly ATTRIBUTE _attribute;
        private readonly string _localizableString;
        private readonly IMetavalueSolver _metavalueSolver;

        /// <summary>
        /// The shorter constructors fill in an empty path and a null localizable string.
        /// </summary>
        public XpathMetavalueExpression(object context, string attribute, bool localized) : this(context, "", attribute, localized)
        {
        }

        public XpathMetavalueExpression(object context, string xpath, string attribute, bool localized) : this(context, xpath, attribute, localized, null)
        {
        }

        public XpathMetavalueExpression(object context, string xpath, string attribute, bool localized, string localizableString)
        {
            _xpath = xpath;
            _localized = localized;
            // _context must be set before the solver is chosen, because GetMetadataValueSolver
            // tests the field rather than its parameter.
            _context = context;
            _localizableString = localizableString;
            _metavalueSolver = GetMetadataValueSolver(_context, _xpath, _localizableString);
            // Only quoted names are unquoted, so "'helptext'" becomes helptext. An unknown name
            // makes Enum.Parse throw here, at construction, not in eval.
            if (attribute.StartsWith("'") || attribute.StartsWith("\""))
            {
                attribute = XPathUtil.removeQuotes(attribute);
            }
            _attribute = (ATTRIBUTE)Enum.Parse(typeof(ATTRIBUTE), attribute, true);
        }

        /// <summary>
        /// Gets the detail about any entity, attribute.
        /// </summary>
        /// <returns></returns>
        public override object eval()
        {
            // Reading the property once means a concurrent reset between the test and the call
            // cannot lead to invoking null.
            var evalOverride = EvalOverride;
            if (evalOverride != null)
            {
                // The override bypasses the solver chosen in the constructor entirely.
                return evalOverride(_context, _xpath, _attribute.ToString(), _localized);
            }

            object result;
            switch (_attribute)
            {
                case ATTRIBUTE.DISPLAYNAME:
                    result = _metavalueSolver.GetDisplayName();
                    break;
                case ATTRIBUTE.DATATYPE:
                    result = _metavalueSolver.GetDataType();
                    break;
                case ATTRIBUTE.HELPTEXT:
                    result = _metavalueSolver.GetHelpText();
                    break;
                case ATTRIBUTE.RELATEDENTITYNAME:
                    result = _metavalueSolver.GetRelatedEntityName();
                    break;
                case ATTRIBUTE.RELATEDENTITYDISPLAYNAME:
                    result = _metavalueSolver.GetRelatedEntityDisplayName();
                    break;
                case ATTRIBUTE.IDATTRIBUTE:
                    result = _metavalueSolver.GetIdAttribute();
                    break;
                case ATTRIBUTE.ATTRIBMAXLENGTH:
                    result = _metavalueSolver.GetAttributeMaxLength();
                    break;
                case ATTRIBUTE.ISASYNC:
                    result = _metavalueSolver.GetAttributeIsAsync();
                    break;
                case ATTRIBUTE.IDRELATEDENTITY:
                    result = _metavalueSolver.GetRelatedEntityId();
                    break;
                case ATTRIBUTE.GUIDENTITY:
                    result = _metavalueSolver.GetGuidEntity();
                    break;
                case ATTRIBUTE.REFERENCE:
                    result = _metavalueSolver.GetReference();
                    break;
                case ATTRIBUTE.REFERENCETYPE:
                    result = _metavalueSolver.GetReferenceType();
                    break;
                case ATTRIBUTE.ATTRIBUTEDEFAULTVALUE:
                    result = _metavalueSolver.GetAttributeDefaultValue();
                    break;
                // This is reached only by numeric strings that Enum.Parse accepts but that match
                // no member, such as "99".
                default:
                    throw new Exception("Illegal Attribute request. Attribute: " + _attribute);
            }
            return result;
        }

        private IMetavalueSolver GetMetadataValueSolver(object context, string xpath, string localizableString) {
            // The ad hoc solver is given no localizable string; only the default solver receives
            // it.
            if (_context is AdhocCaseScope) {
                return new AdhocMetavalueSolver(context, xpath);
            }
            
            return new DefaultMetavalueSolver(context, xpath, localizableString);
        }
    }
}
