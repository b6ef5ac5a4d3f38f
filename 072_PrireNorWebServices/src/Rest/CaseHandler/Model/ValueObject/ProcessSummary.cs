/*
 * Adds a category id and a workflow class id to the shared Summary fields. Both ids stay 0 until
 * assigned.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class ProcessSummary : Summary
    {
        private int _idCategory;
        private int _idWfClass;

        public int IdWfClass
        {
            get { return _idWfClass; }
            set { _idWfClass = value; }
        }

        public int IdCategory
        {
            get { return _idCategory; }
            set { _idCategory = value; }
        }
    }
}
