/*
 * Base class for advise entries. It keeps id, name, description and show-in place in protected
 * fields that subclasses write directly, and leaves the advise type to each subclass. Id starts as
 * an empty string and name and description start null.
 */
namespace Prirenor.MD.Deployment.Advise
{
    public abstract class AdviseAdapter:IAdvise
    {
        protected string _id;
        protected string _name;
        protected string _description;
        /// <summary>
        /// Defaults to All, so an advise is shown everywhere unless a caller narrows it.
        /// </summary>
        protected EAdviseShowIn _showIn = EAdviseShowIn.All;

        protected AdviseAdapter()
        {
            _id = string.Empty;
        }


        #region IAdvise Members

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public abstract EAdviseType AdviseType
        {
            get;
        }

        public EAdviseShowIn AdviseShowIn
        {
            get { return _showIn; }
            set { _showIn = value; }
        }

        #endregion
    }
}
