/*
 * Declares conversion of raw DataSets into personal information and entity log report models.
 */
using System.Data;
using PrireNor.Organization.PersonalInformation.Model;

namespace PrireNor.Organization.PersonalInformation
{
    public interface IPersonalInformationUtil
    {
        PersonalInformationData ProcessReport(DataSet data);
        EntityReportData ProcessReportEntityLog(DataSet data);
    }
}
