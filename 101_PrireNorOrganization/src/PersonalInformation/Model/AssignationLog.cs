/*
 * Holds one assignation entry for the personal information report, with radNumber, taskName and
 * date all set through the constructor.
 */
using System;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class AssignationLog
    {
        public AssignationLog(string radNumber, string taskName, DateTime date)
        {
            this.radNumber = radNumber;
            this.taskName = taskName;
            this.date = date;
        }

        public string radNumber { get; set; }
        public string taskName { get; set; }
        public DateTime date { get; set; }
    }
}
