/*
 * Shared naming constants for the form layer: string prefixes such as "h_", "E_", "OV_" and "btn",
 * string codes for ascending, descending and no sort, two column names, state and task-type keys,
 * and negative IDs for the join grid's action columns.
 */
using PrireNor.Commons;
using Prirenor.DA.Defs;
using Prirenor.Metadata;
using Prirenor.MD.Services;
using Prirenor.BusinessEntities;
using Prirenor.Settings;

namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for MagicFormDefs.
    /// </summary>
    public class MagicFormDefs
    {
        //Definitions
        public static string pfxHidden = "h_";
        /// <summary>
        /// These prefixes are public static fields rather than const, so any code can reassign them
        /// at run time and every reader sees the change.
        /// </summary>
        public static string pfxEntity = "E_";
        public static string pfxFact = "F_";
        public static string pfxJoinSrch = "J_";
        public static string pfxEvent = "V_";
        public static string pfxInternal = "I_";
        public static string pfxOutput = "U_";
        public static string pfxInternalOutput = "P_";
        public static string pfxSort = "S_";
        public static string pfxInternalSort = "T_";
        public static string pfxSearchList = "L_";
        public static string pfxOriginalValue = "OV_";
        public static string pfxButton = "btn";
        /// <summary>
        /// Sort direction is encoded as the strings "1", "0" and "-1", so it must be compared as
        /// text, not as numbers.
        /// </summary>
        public static string SortAscending = "1";
        public static string SortDescending = "0";
        public static string SortNone = "-1";
        public static string colWFClsDisplayName = "wfClsDisplayName";
        public static string colIdCase = "idCase";
        public const string StateAll = "ALL";
        public const string UserInteractionTaskTypes = "USERINTERACTION";
        public const string sKeyBA = "BA";
        /// <summary>
        /// IDs of the join grid's action columns (the render part adds them as CGridColumn(-1, "Edit"),
        /// (-2, "Delete") and (-3, "Include")).
        /// </summary>
        public static int iGridColumnId_Edit = -1;
        public static int iGridColumnId_Delete = -2;
        public static int iGridColumnId_Restrict = -3;
    }
}
