/*
 * Job payload that adds the email's id in IdEmail.
 */
using Prirenor.UtilCommon.Scheduler.VOs;

namespace PrireNor.Scheduler.Email
{
    public class EmailData : BaseJob
    {
        public int IdEmail;
        public EmailData() { }
    }
}
