/*
 * Records one logged value of an entity attribute and its date. PersonalInformationUtil builds
 * these from ENTITYLOG rows, and the lowercase property names become the JSON keys in both the
 * full report and the entity log export.
 */
using System;

namespace PrireNor.Organization.PersonalInformation.Model
{
    public class EntityLog
    {
        public EntityLog(string entityName, string attribName, string value, DateTime date)
        {
            this.entityName = entityName;
            this.attribName = attribName;
            this.value = value;
            this.date = date;
        }

        public string entityName { get; set; }

        public string attribName { get; set; }

        public string value { get; set; }

        public DateTime date { get; set; }
    }
}
