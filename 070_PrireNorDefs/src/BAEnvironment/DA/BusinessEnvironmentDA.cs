/*
 * Runs read-only queries on the BAENVIRONMENT table. Each method opens a data provider from a
 * shared factory inside a using block, runs one SELECT, and returns the result table named by
 * EnvTable. All three read the same seven columns, and BusinessEnvironmentService turns the rows
 * into BusinessEnvironment objects.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using System.Data;

namespace PrireNor.Defs.BAEnvironment.DA
{
    public class BusinessEnvironmentDA
    {
        public const string EnvTable = "BAENVIRONMENT";
        /// <summary>
        /// The factory is obtained once when the type is first used and shared by every query.
        /// </summary>
        private static readonly IDataServiceFactory DatabaseFactory = CDataServiceFactory.getDatabaseFactory();

        public static DataTable GetEnvironment(int iId)
        {
            using (var dataProvider = DatabaseFactory.createDataProvider())
            {
                // The id is sent as the 4-byte integer parameter @iIdBAEnv rather than written
                // into the SQL text.
                dataProvider.AddParameter("@iIdBAEnv", EDataType.Int, iSize: 4, iId);
                var dataSet = dataProvider.RunQuery(
                     "SELECT idBAEnvironment,envName,idEnvType,isCurrentEnv,connString,guidBAEnvironment,dplyBAEnvironment " +
                     "FROM BAENVIRONMENT " +
                    "WHERE idBAEnvironment = @iIdBAEnv ", EnvTable);

                return dataSet.Tables[EnvTable];
            }
        }

        public static DataTable GetCurrentEnvironment()
        {
            using (var dataProvider = DatabaseFactory.createDataProvider())
            {
                // Can return zero or several rows; the service treats any count other than one as
                // an error.
                var dataSet = dataProvider.RunQuery(
                     "SELECT idBAEnvironment,envName,idEnvType,isCurrentEnv,connString,guidBAEnvironment,dplyBAEnvironment " +
                    "FROM BAENVIRONMENT WHERE isCurrentEnv = 1 " , EnvTable);

                return dataSet.Tables[EnvTable];
            }
        }

        public static DataTable GetAllEnvironments()
        {
            using (var dataProvider = DatabaseFactory.createDataProvider())
            {
                var dataSet = dataProvider.RunQuery(
                     "SELECT idBAEnvironment,envName,idEnvType,isCurrentEnv,connString,guidBAEnvironment,dplyBAEnvironment " +
                     "FROM BAENVIRONMENT", EnvTable);

                return dataSet.Tables[EnvTable];
            }
        }
    }
}
