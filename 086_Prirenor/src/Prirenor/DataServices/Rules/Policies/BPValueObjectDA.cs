/*
 * Loads library functions from the BIZRULE and RULEPARAM tables as FunctionVO objects, each
 * holding an ArgumentVO list. getLibraryFunctions runs one query for the rules and then one
 * parameter query per rule, so the query count grows with the number of rules. Numeric type codes
 * become EDataType values through GetRuleDataType. All members are static, and each query opens a
 * new data provider from the database factory.
 */
using System;
using System.Collections;
using System.Data;

using PrireNor.BusinessEntities.Rules.Policies;

using Vision.DA;
using Vision.Defs;


namespace PrireNor.DataServices.Rules.Policies
{
    public class BPValueObjectDA
    {
        public static ArrayList getLibraryFunctions()
        {
            ArrayList rulesList = new ArrayList();
            IDataProvider dbProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            // The outer join plus "IS NULL" keeps only rules of idRuletype 1 that have no
            // parameter of idParamType 1 other than 'Me'. The result is sorted by display name.
            string sqlQuery = "SELECT * FROM BIZRULE LEFT OUTER JOIN"
            + " RULEPARAM RPINVALID ON"
            + " BIZRULE.idRule = RPINVALID.idRule AND RPINVALID.rpName <> 'Me'"
            + " AND RPINVALID.idParamType = 1"
            + " WHERE BIZRULE.idRuletype = 1 AND RPINVALID.idRuleParam IS NULL ORDER BY ruleDisplayName";

            DataTable rulesTable = dbProvider.RunQuery(sqlQuery, "Rules").Tables[0];
            int idRule;
            string ruleName;
            string ruleDisplayName;
            EDataType ruleReturnType;

            foreach (DataRow row in rulesTable.Rows)
            {
                idRule = Convert.ToInt32(row["idRule"]);
                ruleName = row["ruleName"].ToString();
                ruleDisplayName = row["ruleDisplayName"].ToString();
                // A return type code outside 2 to 6 yields EDataType.None.
                ruleReturnType = GetRuleDataType(Prirenor.UtilCommon.UtilCommons.NullToInt(row["idRuleReturnType"],0));
                ArrayList arguments = getLibraryFunctionParameters(idRule);

                FunctionVO libraryFunction = new FunctionVO(idRule, ruleName, ruleDisplayName, ruleReturnType, arguments, true);
                rulesList.Add(libraryFunction);
            }

            return rulesList;
        }

        private static ArrayList getLibraryFunctionParameters(int idRule)
        {
            ArrayList arguments = new ArrayList();
            IDataProvider dbProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            // Parameters named 'Me' are excluded and the rest come back in rpOrdinal order, so the
            // argument list follows the declared parameter order.
            string sqlQuery = "SELECT idRuleParam,idRule,rpName,rpDescription,idParamType,guidRuleParam,dplyRuleParam,rpOrdinal FROM RULEPARAM"
            + " WHERE idRule = @idRule AND rpName != @rpName ORDER BY rpOrdinal";

            dbProvider.AddParameter("@idRule", EDataType.Int, 0, idRule);
            dbProvider.AddParameter("@rpName", EDataType.VarChar, 26, "Me");

            DataTable parametersTable = dbProvider.RunQuery(sqlQuery, "Rules").Tables[0];
            string name;
            EDataType dataType;

            foreach (DataRow row in parametersTable.Rows)
            {
                name = row["rpName"].ToString();
                dataType = (EDataType)GetRuleDataType(Convert.ToInt32(row["idParamType"]));
                // Each argument carries only its name and type, with an empty value.
                ArgumentVO argument = new ArgumentVO(name, "", dataType);
                arguments.Add(argument);
            }

            return arguments;
        }

        /// <summary>
        /// Codes 2 to 6 map to Int, VarChar, Float, DateTime and Boolean; any other code, including
        /// 1, maps to None. For example, 4 gives Float.
        /// </summary>
        private static EDataType GetRuleDataType(int ruleDataType)
        {
            switch (ruleDataType)
            {
                case 2:
                    return EDataType.Int;
                case 3:
                    return EDataType.VarChar;
                case 4:
                    return EDataType.Float;
                case 5:
                    return EDataType.DateTime;
                case 6:
                    return EDataType.Boolean;
                default:
                    return EDataType.None;
            }
        }
    }
}
