/*
 * Extends ClassTree with an XSD type name, and flags the node as an array when that name is
 * "array"; the schema builder then emits an unbounded element for it.
 */
namespace PrireNor.MappingComponent.Model
{
    using Prirenor.BusinessEntities.Mapping;

    class XsdClassTree : ClassTree
    {
        private string _xsdType;
        private bool _isArray;

        public XsdClassTree(string name) : base(name)
        {}

        public string XsdType
        {
            get
            {
                return this._xsdType;
            }

            set
            {
                // Any other value clears the flag, so IsArray follows only the latest assignment.
                if (value == "array")
                    this._isArray = true;
                else
                    this._isArray = false;

                this._xsdType = value;
            }
        }

        public bool IsArray
        {
            get
            {
                return this._isArray;
            }
        }
    }
}
