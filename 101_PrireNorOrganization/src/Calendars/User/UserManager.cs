/*
 * Returns a user's working-time schema id, holiday schema id and user id, read directly from the
 * given CUserPreference with no further lookup. The DefaultInterfaceImplementation attribute marks
 * the class as a singleton implementation of IUserManager.
 */
using System.Diagnostics.CodeAnalysis;
using Prirenor.Injection.Attributes;

namespace Prirenor.Organization.Calendars.User
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    [ExcludeFromCodeCoverage]
    public class UserManager : IUserManager
    {
        public int FindWorkingTimeSchemaId(PrireNor.Organization.CUserPreference userPreference)
        {
            return userPreference.WorkingTimeSchemaId;
        }

        public int FindHolidaysId(PrireNor.Organization.CUserPreference userPreference)
        {
            return userPreference.HolidaySchemaId;
        }

        public int FindUserId(PrireNor.Organization.CUserPreference userPreference)
        {
            return userPreference.UserId;
        }
    }
}
