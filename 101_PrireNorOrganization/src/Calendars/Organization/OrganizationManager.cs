/*
 * Reads working time and holiday schema ids from an organization, or picks one id for a group of
 * users.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Organization;

using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Organization.Calendars.Organization
{
    /// <summary>
    /// OrganizationManager implementation
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class OrganizationManager : IOrganizationManager
    {
        public int FindWorkingTimeSchemaId(COrganization organization)
        {
            return organization.WorkingTimeSchemaId;
        }

        public int FindHolidaysId(COrganization organization)
        {
            return organization.HolidaySchemaId;
        }

        /// <summary>
        /// Starts from the first user's id and keeps it only if every user shares it; on the first
        /// mismatch the organization's id is used. Users with ids 3 and 3 give 3, while ids 3 and 5
        /// give the organization's id. An empty list throws at assignees[0].
        /// </summary>
        public int FindWorkingTimeSchemaId([NotNull] System.Collections.Generic.List<CUser> assignees, COrganization organization)
        {
            int workingTimeSchemaId = assignees[0].UserPreferences.WorkingTimeSchemaId;
            foreach (CUser user in assignees)
            {
                if (workingTimeSchemaId != user.UserPreferences.WorkingTimeSchemaId)
                {
                    workingTimeSchemaId = organization.WorkingTimeSchemaId;
                    break;
                }
            }
            return workingTimeSchemaId;
        }

        /// <summary>
        /// Same rule applied to holiday schema ids.
        /// </summary>
        public int FindHolidaysId([NotNull] System.Collections.Generic.List<CUser> assignees, COrganization organization)
        {
            int holidaySchemaId = assignees[0].UserPreferences.HolidaySchemaId;
            foreach (CUser user in assignees)
            {
                if (holidaySchemaId != user.UserPreferences.HolidaySchemaId)
                {
                    holidaySchemaId = organization.HolidaySchemaId;
                    break;
                }
            }
            return holidaySchemaId;
        }
    }
}
