namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Transport object of a value posted by a form control (ValueTO, the relation, user
    /// authentication, disabled entity and activity items objects); each kind has its own storer.
    /// </summary>
    public interface IValueTO
    {
        /// <summary>
        /// Data-type prefix of the posted collection (XPathConstant.PREFIX_XPATH_*); null for a plain control value.
        /// </summary>
        string DataType { get; }
    }
}
