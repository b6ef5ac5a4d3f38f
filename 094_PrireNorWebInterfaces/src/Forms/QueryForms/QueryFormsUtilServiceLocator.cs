/*
 * Closes the GlobalLazyComponentForLegacyCode base over IQueryFormsUtil and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Forms.QueryForms
{
    public class QueryFormsUtilServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFormsUtil>
    {
    }
}
