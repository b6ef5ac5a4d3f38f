/*
 * Abstract base that holds the table alias and column alias filters use when they build join and
 * condition text; subclasses set them through setters or constructors.
 */
namespace Prirenor.DataStore.Reports.Filters
{
    abstract class BaseFilter
    {
        private string _joinTableAlias;
        private string _joinColumnAlias;

        protected string JoinTableAlias
        {
            get { return _joinTableAlias; }
            set { _joinTableAlias = value; }
        }

        protected string JoinColumnAlias
        {
            get { return _joinColumnAlias; }
            set { _joinColumnAlias = value; }
        }

    }
}
