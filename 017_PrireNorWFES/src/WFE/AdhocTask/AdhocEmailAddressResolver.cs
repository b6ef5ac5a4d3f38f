/*
 * Turns an ad hoc notification's recipient list into a set of email addresses. Recipients are
 * grouped by type. ATTRIBUTE entries go to the attribute resolver. INTERNAL entries are
 * recipient-type names and NOTIFY entries are user GUIDs or numeric ids; both become user ids,
 * which the user manager maps to contact emails. EMAIL entries are taken as literal addresses.
 * Everything ends in one HashSet, so an address found through several routes appears once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Organization;
using PrireNor.WFES.Alerts;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.WFES.WFE.AdhocTask
{
    using System.Collections.Generic;
    internal static class AdhocEmailAddressResolver
    {
        internal static HashSet<string> Resolve(CWorkItem workItem, List<Recipient> recipients)
        {
            // Grouping lets each type be looked up once. TryGetValue gives an Option, so a type
            // with no recipients becomes None and contributes nothing.
            IDictionary<ToEmailType, List<Recipient>> recipientGroup = recipients
                .GroupBy(rp => rp.Type)
                .Where(g => g.Count() > 0)
                .ToDictionary(g => g.Key, g => g.ToList());

            HashSet<string> emailsFromAttributes = GetEmailsFromAttributes(workItem, recipientGroup.TryGetValue(ToEmailType.ATTRIBUTE));

            HashSet<int> usersId = ResolveUsersId(workItem, recipientGroup);

            HashSet<string> emails = GetEmailsOf(usersId);

            emails.UnionWith(Get(recipientGroup.TryGetValue(ToEmailType.EMAIL), r => r.Value));

            emails.UnionWith(emailsFromAttributes); // all emails in same hashset 

            return emails;
        }

        private static HashSet<string> GetEmailsFromAttributes(CWorkItem workItem, Option<List<Recipient>> attributes)
        {
            return AdhocAttributeResolver.SolveWithAttributes(workItem, attributes);
        }

        private static HashSet<int> ResolveUsersId(CWorkItem workItem, IDictionary<ToEmailType, List<Recipient>> recipientGroup)
        {
            HashSet<int> usersId = new HashSet<int>();
            usersId.UnionWith(GetInternalUserIds(workItem, recipientGroup.TryGetValue(ToEmailType.INTERNAL)));
            usersId.UnionWith(Get(recipientGroup.TryGetValue(ToEmailType.NOTIFY), r => GetIdUser(r)));
            return usersId;
        }

        /// <summary>
        /// A GUID value is resolved to the user's integer id through the user manager. Any other
        /// value must be a plain integer, and int.Parse throws on anything else.
        /// </summary>
        private static int GetIdUser(Recipient r)
        {
            CUserManager userManager = new CUserManager();
            Guid guid;
            if (Guid.TryParse(r.Value, out guid))
            {
                return userManager.getUser(guid).Id;
            }
            return int.Parse(r.Value);
        }

        private static HashSet<int> GetInternalUserIds(CWorkItem workItem, Option<List<Recipient>> recipients)
        {
            // Names are parsed case-insensitively into RecipientsType, so "manager" and "MANAGER"
            // match. An unknown name makes Enum.Parse throw.
            return RecipientSolverInvoker.GetRecipientsIds(workItem, Get(recipients, (r) => (RecipientsType)Enum.Parse(typeof(RecipientsType), r.Value, true)).ToList());
        }

        private static HashSet<string> GetEmailsOf(HashSet<int> usersId)
        {
            HashSet<string> emails = new HashSet<string>();
            // With no user ids, the user manager is never created and an empty set is returned.
            if (usersId?.Count > 0)
            {
                using (CUserManager userManager = new CUserManager())
                {
                    // Only users whose email notification is enabled are expected to come back
                    // here. The manager is disposed right after the lookup.
                    emails = userManager.GetContactEmailsNotifyByEmailsEnable(usersId);
                }
            }
            return emails;
        }

        private static IEnumerable<T> Get<T>(Option<List<Recipient>> recipients, Func<Recipient, T> select)
        {
            // None maps to an empty sequence, so callers can UnionWith the result without null
            // checks.
            return recipients.Match(l => l.Select(select), () => Enumerable.Empty<T>());
        }
    }
}
