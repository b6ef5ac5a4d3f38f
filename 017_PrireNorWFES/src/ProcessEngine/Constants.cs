namespace PrireNor.WFES.ProcessEngine
{
    /// <summary>
    /// Names of the engine tables and columns that ProcessEngineManager passes to the id lookups of
    /// Prirenor.MD.Services.Util (numeric id from a guid, case from a work item).
    /// </summary>
    internal static class Constants
    {
        internal static class TablesMD
        {
            internal const string TASK = "TASK";
            internal const string WFCLASS = "WFCLASS";
            internal const string WFCASE = "WFCASE";
            internal const string WORKITEM = "WORKITEM";
            /// <summary>The closed work items.</summary>
            internal const string WORKITEMCL = "WORKITEMCL";
        }

        internal static class ColumnsMD
        {
            internal static class Task
            {
                internal const string idTask = "idTask";
                internal const string guidTask = "guidTask";
            }

            internal static class WfClass
            {
                internal const string idWfClass = "idWfClass";
                internal const string guidWFClass = "guidWFClass";
            }

            internal static class WfCase
            {
                internal const string idWorkflow = "idWorkflow";
            }

            internal static class WorkItem
            {
                internal const string idWorkItem = "idWorkItem";
                internal const string idCase = "idCase";
            }
        }
    }
}
