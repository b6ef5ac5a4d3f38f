/*
 * Groups node properties. DisplayName is created on first read, so a chain like
 * Properties.DisplayName.I18N.Default can be assigned without null checks.
 */
namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{
    public class Properties
    {
        GlobalizedValue _displayName;

        /// <summary>
        /// DisplayName
        /// </summary>
        public GlobalizedValue DisplayName {
            get {
                if (_displayName == null) _displayName = new GlobalizedValue();
                return _displayName;
            }
            set { _displayName = value; }
        }
    }
}
