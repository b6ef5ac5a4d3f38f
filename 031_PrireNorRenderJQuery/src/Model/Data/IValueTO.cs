namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Transport object of a value posted by a form control (ValueTO, the relation, user
    /// authentication, disabled entity and activity items objects); each kind has its own storer.
    /// </summary>
    public interface IValueTO
    {
    }
}
