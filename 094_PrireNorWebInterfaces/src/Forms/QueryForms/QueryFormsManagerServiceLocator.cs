/*
 * Closes the GlobalLazyComponentForLegacyCode base over IQueryFormsManager and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Forms.QueryForms
{
    public class QueryFormsManagerServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFormsManager>
    {
    }
}
