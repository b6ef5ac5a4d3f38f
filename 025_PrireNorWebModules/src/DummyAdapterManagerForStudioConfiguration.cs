/*
 * Implements the studio configuration adapter manager interface with one method, which always
 * reports relational processing as supported.
 */
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;

using PrireNor.Log;
using Prirenor.Trace;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata;


namespace PrireNor.Web.Modules
{
    class DummyAdapterManagerForStudioConfiguration : IAdapterManagerForStudioConfiguration
    {
        public bool SupportRelationalProcess()
        {
            // Constant result; no state or input is read.
            return true;
        }
    }

}
