/*
 * Declares two ProcessEmail overloads. One maps EmailData to an untyped object, the other maps
 * EMailIntegrationData to EmailInfo.
 */
using Prirenor.BusinessEntities.Integration;

using PrireNor.Web.Interfaces.Integration.Messaging;

namespace PrireNor.Scheduler.Email
{
    public interface IEmailProcessorService
    {
        /// <summary>
        /// Processes Email processor
        /// </summary>
        object ProcessEmail(EmailData data);

        EmailInfo ProcessEmail(EMailIntegrationData emaildata);
    }
}
