/*
 * Report operations for ad-hoc cases, each taking the caller's credential: a permission check, a
 * case search, and an Excel export that can include closed activities.
 */
using PrireNor.Defs;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
	public interface IAdhocCaseReportService
	{
		bool IsUserAllowedToGenerateReports(ICredential credential);

		LiveCaseQueryResult SearchCases(ICredential credential, CasesRequest filters);

		LiveCasesExcel ExportCasesReport(ICredential credential, CasesRequest filters, bool returnClosedActivities = false);
	}
}
