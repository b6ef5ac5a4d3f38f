/*
 * Stores a business parameter value as plain text and returns it as Value unchanged, null
 * included.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueItems
{
    internal class GenericParameterValueItem : IBusinessParameterValueItem
    {
        private string _value;

        public GenericParameterValueItem(string value)
        {
            _value = value;
        }

        public string Value
        {
            get
            {
                return _value;
            }

            // Among the item types here, only this one lets its text be replaced in place.
            set
            {
                _value = value;
            }
        }
    }
}
