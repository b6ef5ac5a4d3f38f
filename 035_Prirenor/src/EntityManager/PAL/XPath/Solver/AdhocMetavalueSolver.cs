/*
 * Answers metadata questions about an ad hoc XPath value. The data type comes from the context's
 * ad hoc property type when the context supports one. Display name and help text are empty, the
 * maximum length is 0 and the default value is null. Questions about related entities, ids,
 * references, guids and async loading throw NotSupportedException.
 */
using System;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.PAL;
using PrireNor.PAL.XPath;

namespace PrireNor.EntityManager.PAL.XPath.Solver
{
    /// <summary>
    /// Solves and adhoc xpath metavalue: @id, @displayName
    /// </summary>
    internal class AdhocMetavalueSolver : IMetavalueSolver
    {
        /// <summary>
        /// _context is the object asked for the property type, and _xpath is the property path
        /// passed to it unchanged.
        /// </summary>
        private readonly object _context;
        private readonly string _xpath;

        public AdhocMetavalueSolver(object context, string xpath)
        {
            _context = context;
            _xpath = xpath;
        }

        public string GetDisplayName()
        {
            return string.Empty;
        }

        /// <summary>
        /// DateTime maps to 12, BooleanType to 5, and Integer and Long both map to 7. Any other
        /// property type, a null property type, or a context that is not an IAdhocCaseScope falls
        /// back to 15.
        /// </summary>
        public int GetDataType()
        {
            if (_context is IAdhocCaseScope)
            {
                var propertyType = ((IAdhocCaseScope)_context).GetAdhocPropertyType(_xpath);
                if (propertyType != null)
                {
                    switch (propertyType.Value)
                    {
                        case AdhocPropertyType.DateTime:
                            return 12;
                        case AdhocPropertyType.BooleanType:
                            return 5;
                        case AdhocPropertyType.Integer:
                        case AdhocPropertyType.Long:
                            return 7;
                    }
                }
            }

            return 15;
        }

        public string GetHelpText()
        {
            return string.Empty;
        }

        public object GetRelatedEntityName()
        {
            throw new NotSupportedException();
        }

        public object GetRelatedEntityDisplayName()
        {
            throw new NotSupportedException();
        }

        public object GetIdAttribute()
        {
            throw new NotSupportedException();
        }

        public object GetAttributeMaxLength()
        {
            return 0;
        }

        public bool GetAttributeIsAsync()
        {
            throw new NotSupportedException();
        }

        public object GetRelatedEntityId()
        {
            throw new NotSupportedException();
        }

        public object GetGuidEntity()
        {
            throw new NotSupportedException();
        }

        public object GetReference()
        {
            throw new NotSupportedException();
        }

        public object GetReferenceType()
        {
            throw new NotSupportedException();
        }

        public object GetAttributeDefaultValue()
        {
            return null;
        }
    }
}
