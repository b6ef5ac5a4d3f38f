/*
 * Converts modification records, each a date and a user name, between the common entity model and
 * the XPDL 2.2 model. Dates are stored as XML date-time strings in UTC: Persist formats them with
 * XmlConvert.ToString and Load parses them with XmlConvert.ToDateTime, both in Utc mode. The list
 * methods convert element by element and keep the input order.
 */
using System.Collections.Generic;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class ModificationAdapter
    {
        public List<PrireNor.PM.BusinessEntities.XPDL22.Modification> PersistList(List<PrireNor.PM.BusinessEntities.Common.Modification> bpmnModifications)
        {
            return bpmnModifications.ConvertAll<PrireNor.PM.BusinessEntities.XPDL22.Modification>(
                bpmnModification => this.Persist(bpmnModification));
        }

        public PrireNor.PM.BusinessEntities.XPDL22.Modification Persist(PrireNor.PM.BusinessEntities.Common.Modification bpmnModification)
        {
            // Utc mode converts a local DateTime to UTC before formatting, so 10:00 local time at
            // UTC+2 is written as 08:00 with a trailing Z.
            return new PrireNor.PM.BusinessEntities.XPDL22.Modification()
            {
                Date = XmlConvert.ToString(bpmnModification.Date, XmlDateTimeSerializationMode.Utc),
                UserName = bpmnModification.UserName
            };
        }

        public PrireNor.PM.BusinessEntities.Common.ModificationsCollection LoadList(List<PrireNor.PM.BusinessEntities.XPDL22.Modification> xpdlModifications)
        {
            ModificationsCollection bpmnModifications = new ModificationsCollection();
            
            // A null XPDL list gives an empty collection rather than an exception.
            if (xpdlModifications != null)
            {
                bpmnModifications.AddRange(xpdlModifications.ConvertAll<PrireNor.PM.BusinessEntities.Common.Modification>(
                    xpdlModification => this.Load(xpdlModification)));
            }
            
            return bpmnModifications;
        }
        
        public PrireNor.PM.BusinessEntities.Common.Modification Load(PrireNor.PM.BusinessEntities.XPDL22.Modification xpdlModification)
        {
            PrireNor.PM.BusinessEntities.Common.Modification bpmnModification = new PrireNor.PM.BusinessEntities.Common.Modification();
            
            // Parsing in Utc mode yields a DateTime of Kind Utc. XmlConvert throws if Date is not
            // a valid XML date-time string.
            bpmnModification.Date = XmlConvert.ToDateTime(xpdlModification.Date, XmlDateTimeSerializationMode.Utc);

            bpmnModification.Date = XmlConvert.ToDateTime(xpdlModification.Date, XmlDateTimeSerializationMode.Utc);
            bpmnModification.UserName = xpdlModification.UserName;
            
            return bpmnModification;
        }
    }
}
