using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Licensing;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Gets the number of processes published in the current ODS.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope =LifetimeScopeType.Transient)]
    internal class ProcessLicensingHelper: IProcessLicensingHelper
    {
        /// <summary>
        /// Gets the number of processes published and related to this PrireNor environment.
        /// </summary>
        public int GetActiveProcesses()
        {

            // Counts against the process analytics store, not the main configuration database.
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.ProcessAnalytics, CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@wfActive", EDataType.Boolean, 0, true);
                // Only classes with access type 1 are counted as licensed processes, together with
                // the active flag set above.
                dataProvider.AddParameter("@idwfAccessType", EDataType.Int, 0, 1);
                // Count(*) always returns one row, so the scalar is never empty; Convert.ToInt32
                // handles the provider's numeric type.
                return Convert.ToInt32(dataProvider.RunQueryScalar("SELECT Count(*) FROM Workflow w INNER JOIN WFCLASS c ON w.idWfClass = c.idWfClass WHERE w.WfActive = @wfActive AND c.idwfAccessType = @idwfAccessType"));        
            }            
        }
    }
}
