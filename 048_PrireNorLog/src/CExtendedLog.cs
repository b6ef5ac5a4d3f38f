using System;
using System.Text;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using Prirenor.Interfaces.ExtendedLog;
using PrireNor.Log.DA;

namespace PrireNor.Log
{
    /// <summary>
    /// Implements a log for cases extended with custom info
    /// </summary>
    public class CExtendedLog
    {
        #region Constructor
        /// <summary>
        /// Class constructor;
        /// </summary>
        public CExtendedLog()
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the extended log of a case
        /// </summary>
        /// <param name="iCaseId">Case id</param>
        /// <returns>Returns an XmlDocument representation of the extended log, looks as follows</returns>
        /// <remarks>
        /// <![CDATA[
        /// <CaseLog>
        ///  <ProcessEvent id = "39" entryDate = "26-mar-2009 11:51:11">
        ///   <Registration>
        ///      <Adjuster>...</Adjuster>
        ///   </Registration>
        ///   <Review />
        ///   <Settlement>
        ///     <SettlementOfferFlag>Yes</SettlementOfferFlag>
        ///     <SettlementOfferAmount>99.00</SettlementOfferAmount>
        ///     <SettlementOfferDate>26-mar-2009 00:00:00</SettlementOfferDate>
        ///   </Settlement>
        ///   <ApproveSettlement />
        ///   <SettlementSummary />
        ///   <ProcessEvent>
        ///   <ProcessEvent id = "39" entryDate= "26-mar-2009 11:55:28">
        ///     <Registration>
        ///        <Adjuster>...</Adjuster>
        ///     </Registration>
        ///   <ProcessEvent>
        ///   <ProcessEvent id = "39" entryDate= "26-mar-2009 11:10:33">
        ///     <Settlement>
        ///       <SettlementOfferFlag>Yes</SettlementOfferFlag >
        ///     </Settlement>
        ///   <ProcessEvent>
        /// </CaseLog>
        /// ]]>
        /// </remarks>
        public XmlDocument getExtendedLog(int iCaseId)
        {
            StringBuilder builder = new StringBuilder();
            CLoggerDA logDA = new CLoggerDA();

            // Rows come back in the order the data layer returns them; no sorting happens here.
            DataTable extendedTable = ExtendedLogInfoToDataTable(logDA.getExtendedLog(iCaseId));

            builder.Append("<CaseLog>");
            foreach (DataRow dr in extendedTable.Rows)
            {
                // Every event carries the case id rather than the row's own log id; the date uses
                // the current culture's DateTime format.
                builder.AppendFormat("<ProcessEvent id=\"{0}\" entryDate=\"{1}\">", iCaseId, dr["elEntryDate"].ToString());
                // elEntry is inserted as raw XML, so it must be well formed or LoadXml throws.
                builder.Append(dr["elEntry"]);
                builder.AppendFormat("</ProcessEvent>", iCaseId);
            }
            builder.Append("</CaseLog>");

            // Character code 14 in stored entries is turned into a newline before parsing.
            builder.Replace(Convert.ToChar(14), '\n');
            // Every ampersand is escaped, including ones already written as entities, so "&amp;"
            // becomes "&amp;amp;".
            builder.Replace("&", "&amp;");

            XmlDocument Output = new XmlDocument();
            // An empty result gives "<CaseLog></CaseLog>", which loads as a document with an empty
            // root.
            Output.LoadXml(builder.ToString());

            return Output;
        }

        private DataTable ExtendedLogInfoToDataTable(List<ExtendedLogInfo> extendedList)
        {
            // Columns match the ExtendedLogInfo fields in order; the array passed to Rows.Add must
            // keep that order.
            DataTable dt = new DataTable("BAEXTENDEDLOG");

            dt.Columns.Add("idExtendedLog", typeof(int));
            dt.Columns.Add("idCase", typeof(int));
            dt.Columns.Add("elEntryDate", typeof(DateTime));
            dt.Columns.Add("elEntry", typeof(String));

            extendedList.ForEach(info => dt.Rows.Add(new object[]{
                info.IdExtendedLog,
                info.IdCase,
                info.ElEntryDate,
                info.ElEntry
            })
          );
            return dt;
        }
        #endregion
    }
}
