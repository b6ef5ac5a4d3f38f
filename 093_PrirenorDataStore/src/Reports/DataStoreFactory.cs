/*
 * Maps report keys to IReportDA instances and returns one by key. The map is built once, on the
 * first read of DataStore, with one instance per report class. Every later lookup for the same key
 * returns that same shared object. GetDataReport is the only public way in: it checks the key
 * against the map and fails at once on unknown keys.
 */
using System;
using Prirenor.DataStore.Reports.Reports;
using System.Collections.Generic;

namespace Prirenor.DataStore.Reports
{
    /// <summary>
    /// This class is reposible to select the class thata will executed
    /// </summary>
    static class DataStoreFactory
    {
        /// <summary>
        /// Null until the DataStore getter first runs. After that it holds every registered report
        /// and is never rebuilt or changed.
        /// </summary>
        private static Dictionary<String, IReportDA> _selectedDataStore;

        private static Dictionary<String, IReportDA> DataStore
        {
            // Fills the map on first access only. Keys are matched case-sensitively and must be
            // spelled exactly as added here, so "SubTramiteClosedBarChartDA" and
            // "SubtramiteClosedSumChartDA" differ in the case of one letter. Adding a key that is
            // already present makes Dictionary.Add throw, so each new report needs a unique key.
            get
            {
                //Lazzy Singleton
                if (_selectedDataStore == null)
                {
                    _selectedDataStore = new Dictionary<string, IReportDA>();
                    _selectedDataStore.Add("TramiteSummaryDA", new Reports.GeneralReport.TramiteSummaryDA());
                    _selectedDataStore.Add("TramiteOpenVsClosedDA", new Reports.GeneralReport.TramiteOpenVsClosedDA());

                    _selectedDataStore.Add("TramiteOpenSumChartDA", new Reports.OpenReportTramite.TramiteOpenSumChartDA());
                    _selectedDataStore.Add("TramiteOpenBarChartDA", new Reports.OpenReportTramite.TramiteOpenBarChartDA());

                    _selectedDataStore.Add("TramiteClosedBarChartDA", new Reports.ClosedReportTramite.TramiteClosedBarChartDA());
                    _selectedDataStore.Add("TramiteClosedSumChartDA", new Reports.ClosedReportTramite.TramiteClosedSumChartDA());

                    _selectedDataStore.Add("SubTramiteClosedBarChartDA", new Reports.ClosedReportTramite.SubtramiteClosedBarChartDA());
                    _selectedDataStore.Add("SubtramiteClosedSumChartDA", new Reports.ClosedReportTramite.SubtramiteClosedSumChartDA());

                    _selectedDataStore.Add("SubtramiteOpenBarChartDA", new Reports.OpenReportTramite.SubtramiteOpenBarChartDA());
                    _selectedDataStore.Add("SubtramiteOpenSumChartDA", new Reports.OpenReportTramite.SubtramiteOpenSumChartDA());

                    _selectedDataStore.Add("SubtramiteSummaryDA", new Reports.GeneralReport.SubtramiteSummaryDA());

                    _selectedDataStore.Add("SubtramiteOpenVsClosedDA", new Reports.GeneralReport.SubtramiteOpenVsClosedDA());

                    //Active nueva charts
                    _selectedDataStore.Add("TramiteOpenLenghtBarChart", new Reports.OpenReportTramite.TramiteOpenLenghtBarChart());
                    _selectedDataStore.Add("SubTramiteOpenLenghtBarChart", new Reports.OpenReportTramite.SubTramiteOpenLenghtBarChart());

                    _selectedDataStore.Add("TramiteClosedLenghtBarChart", new Reports.ClosedReportTramite.TramiteClosedLenghtBarChart());
                    _selectedDataStore.Add("SubTramiteClosedLenghtBarChart", new Reports.ClosedReportTramite.SubTramiteClosedLenghtBarChart());

                    //User Report
                    _selectedDataStore.Add("UserActivityTipoTramite", new Reports.UserReport.UserActivityTipoTramite());
                    _selectedDataStore.Add("UserActivitySummary", new Reports.UserReport.UserActivitySummary());
                    _selectedDataStore.Add("UserActivityTramite", new Reports.UserReport.UserActivityTramite());

                    // OfficeList and RegionalList are lookups that report UtilityReport,
                    // registered in the same map as the charts.
                    _selectedDataStore.Add("OfficeList", new Reports.OfficeList());

                    _selectedDataStore.Add("RegionalList", new Reports.RegionalList());
                }

                return _selectedDataStore;
            }
        }

        /// <summary>
        /// Returns the shared instance for type, so "OfficeList" yields the one OfficeList created
        /// above. A key not in the map, including one that differs only in letter case, raises
        /// ArgumentException with the key in the message. A null type makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static IReportDA GetDataReport(string type)
        {
            if (!DataStore.ContainsKey(type))
            {
                throw new ArgumentException(String.Format("IDataStore '{0}' don't exists", type));
            }

            return DataStore[type];
        }
    }
}
