/*
 * Stores case resources and flips attachment deleted flags with plain SQL, and builds a case time
 * line from its work items. Public methods pass a filter string and a parameter-binding callback
 * to the private Resources, Count, Query, Scalar and Execute helpers. Each helper opens its own
 * data provider for a single statement and disposes it afterwards. Save and Update write the
 * resource row first and then flip the attachment flags. Every read through Resources or Count
 * skips rows whose isDeleted is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.BusinessEntities.CaseResources;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.CaseResources;
using PrireNor.Web.Interfaces.CaseResources.Model;
using PrireNor.Web.Interfaces.Process.Models;

namespace Prirenor.CaseResources
{
    /// <summary>
    /// The case resources (discussions, comments, files and tags of a case, under their global parent:
    /// the case number or id) in BACASERESOURCE, and their attachments in BACASEATTACHMENT (030's
    /// mapped entities). A deletion only marks the row: the scheduler purges marked rows later (047's
    /// DeleteCaseResourcesDA), and an attachment is kept (unmarked) while a resource names it. The
    /// time line of a case is read from its work items (open and closed) and their assignees.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CaseResourceRepository : ICaseResourceRepository
    {
        /// <summary>
        /// The order here matches the INSERT's value placeholders. Resources reads the columns back
        /// by name.
        /// </summary>
        private const string Columns = "idCaseRes, caseResType, caseResContent, caseResDate, globalParent, idParent, isDeleted";

        /// <summary>
        /// Inserts all seven columns. Attachments to create are then unmarked and attachments to
        /// delete are marked.
        /// </summary>
        public void Save(BACaseResource caseResource, List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete)
        {
            Execute("INSERT INTO BACASERESOURCE (" + Columns + ") VALUES (@idCaseRes, @caseResType, @caseResContent, @caseResDate, @globalParent, @idParent, @isDeleted)",
                p => Bind(p, caseResource));
            MarkAttachments(attachmentsToCreate, attachmentsToDelete);
        }

        public void Update(BACaseResource caseResource, List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete)
        {
            // Changes only the content and date. Type, parents and the deleted flag keep their
            // stored values, even though Bind supplies every parameter.
            Execute("UPDATE BACASERESOURCE SET caseResContent = @caseResContent, caseResDate = @caseResDate WHERE idCaseRes = @idCaseRes",
                p => Bind(p, caseResource));
            MarkAttachments(attachmentsToCreate, attachmentsToDelete);
        }

        /// <summary>Marks the resource and the comments under it deleted.</summary>
        public void Delete(Guid idCaseResource, List<Guid> attachmentsToDelete)
        {
            // The idParent test reaches only one level down, so only direct children are marked
            // along with the resource.
            Execute("UPDATE BACASERESOURCE SET isDeleted = 1 WHERE idCaseRes = @id OR idParent = @id", p => p.AddParameter("@id", EDataType.Guid, 16, idCaseResource));
            // Passes no attachments to create, so this call only marks attachments deleted.
            MarkAttachments(null, attachmentsToDelete);
        }

        public List<BACaseResource> GetDiscussions(string globalParent)
        {
            // A date and count of 0 mean no date bound and no limit: all live discussions, newest
            // first.
            return Resources("globalParent = @globalParent AND caseResType = " + (int)CaseResourceType.DISCUSSION, 0, 0, p => p.AddParameter("@globalParent", EDataType.VarChar, 0, globalParent));
        }

        /// <summary>The <paramref name="count"/> latest comments before <paramref name="dateTime"/> (any date when 0).</summary>
        public List<BACaseResource> GetComments(Guid idParent, long dateTime, int count)
        {
            return Resources("idParent = @idParent AND caseResType = " + (int)CaseResourceType.COMMENT, dateTime, count, p => p.AddParameter("@idParent", EDataType.Guid, 16, idParent));
        }

        public int GetCountComments(Guid idParent)
        {
            return Count("idParent = @idParent AND caseResType = " + (int)CaseResourceType.COMMENT, p => p.AddParameter("@idParent", EDataType.Guid, 16, idParent));
        }

        public int GetCountFiles(string globalParent)
        {
            return Count("globalParent = @globalParent AND caseResType = " + (int)CaseResourceType.FILE, p => p.AddParameter("@globalParent", EDataType.VarChar, 0, globalParent));
        }

        /// <summary>True when the global parent has a discussion, or a comment under one of its resources.</summary>
        public bool HasDiscussionsOrComment(string globalParent)
        {
            // Count wraps the whole filter in parentheses, so this OR cannot bypass the isDeleted
            // = 0 condition on the outer rows.
            return Count("(globalParent = @globalParent AND caseResType = " + (int)CaseResourceType.DISCUSSION + ") OR (caseResType = " + (int)CaseResourceType.COMMENT +
                " AND idParent IN (SELECT idCaseRes FROM BACASERESOURCE WHERE globalParent = @globalParent))",
                p => p.AddParameter("@globalParent", EDataType.VarChar, 0, globalParent)) > 0;
        }

        public List<BACaseResource> GetFiles(string globalParent, long dateTime, int count)
        {
            return Resources("globalParent = @globalParent AND caseResType = " + (int)CaseResourceType.FILE, dateTime, count, p => p.AddParameter("@globalParent", EDataType.VarChar, 0, globalParent));
        }

        public List<BACaseResource> GetTags(string globalParent)
        {
            return Resources("globalParent = @globalParent AND caseResType = " + (int)CaseResourceType.TAG, 0, 0, p => p.AddParameter("@globalParent", EDataType.VarChar, 0, globalParent));
        }

        public void MarkAttachmentAsDeleted(bool markAsDeleted, Guid guid)
        {
            Execute("UPDATE BACASEATTACHMENT SET isDeleted = @isDeleted WHERE idCaseAttach = @id", p =>
            {
                p.AddParameter("@isDeleted", EDataType.Boolean, 0, markAsDeleted);
                p.AddParameter("@id", EDataType.Guid, 16, guid);
            });
        }

        public StorageType GetAttachmentStorageType(Guid guid)
        {
            // Reads the storage column and casts the number to StorageType.
            return (StorageType)Convert.ToInt32(Scalar("SELECT storage FROM BACASEATTACHMENT WHERE idCaseAttach = @id", p => p.AddParameter("@id", EDataType.Guid, 16, guid)));
        }

        public void MarkCaseResourceAsDeleted(bool markAsDeleted, Guid guid)
        {
            Execute("UPDATE BACASERESOURCE SET isDeleted = @isDeleted WHERE idCaseRes = @id", p =>
            {
                p.AddParameter("@isDeleted", EDataType.Boolean, 0, markAsDeleted);
                p.AddParameter("@id", EDataType.Guid, 16, guid);
            });
        }

        /// <summary>The time line of the open or closed case with that number; an empty one when there is none.</summary>
        public TimeLineInfo GetTimeLineEventsByRadNumber(ICredential credential, string radNumber)
        {
            // UNION collapses a case number found in both the open and closed tables into one id.
            var idCase = Scalar("SELECT idCase FROM WFCASE WHERE radNumber = @radNumber UNION SELECT idCase FROM WFCASECL WHERE radNumber = @radNumber",
                p => p.AddParameter("@radNumber", EDataType.VarChar, 0, radNumber));
            return idCase == null || idCase == DBNull.Value ? new TimeLineInfo() : GetTimeLineEventsByCaseId(credential, Convert.ToInt32(idCase));
        }

        /// <summary>
        /// One event per work item of the case, open or closed, in the order they were entered: the task,
        /// its entry date, "Closed" or "Open", and its assignee (the first one, with a flag when there are more).
        /// </summary>
        public TimeLineInfo GetTimeLineEventsByCaseId(ICredential credential, int caseId)
        {
            const string select = "SELECT wi.idWorkItem, wi.idCase, t.idWorkflow, t.tskDisplayName, wi.wiEntryDate, {0} AS closed FROM {1} wi INNER JOIN TASK t ON t.idTask = wi.idTask WHERE wi.idCase = @idCase";
            // The literal 0 or 1 records which table a row came from. ORDER BY applies to the
            // combined rows, so open and closed items interleave by entry date.
            var table = Query(string.Format(select, "0", "WORKITEM") + " UNION ALL " + string.Format(select, "1", "WORKITEMCL") + " ORDER BY wiEntryDate",
                p => p.AddParameter("@idCase", EDataType.Int, 0, caseId));

            var info = new TimeLineInfo();
            foreach (DataRow row in table.Rows)
            {
                var idWorkItem = Convert.ToInt64(row["idWorkItem"]);
                // Runs one assignee query per work item, and narrows the long id to int for
                // LoadWorkItemAssignees.
                var assignees = LoadWorkItemAssignees((int)idWorkItem);
                info.AddEvent(new TimeLineEvent
                {
                    WorkflowId = Convert.ToInt32(row["idWorkflow"]),
                    CaseId = Convert.ToInt32(row["idCase"]),
                    WorkitemId = idWorkItem,
                    DisplayName = Convert.ToString(row["tskDisplayName"]),
                    Type = "Task",
                    Date = row["wiEntryDate"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["wiEntryDate"]),
                    Status = Convert.ToInt32(row["closed"]) == 1 ? "Closed" : "Open",
                    AssignedTo = assignees.Count > 0 ? assignees[0] : (int?)null,
                    ContainsMoreAssignees = assignees.Count > 1
                });
            }

            return info;
        }

        public List<int> LoadWorkItemAssignees(int idWorkitem)
        {
            // Skips assignee rows flagged Deleted. DISTINCT means a user listed twice counts once,
            // so ContainsMoreAssignees means at least two different users.
            return Query("SELECT DISTINCT idUser FROM CURRENTASSIGNEE WHERE idWorkItem = @idWorkItem AND Deleted = 0",
                p => p.AddParameter("@idWorkItem", EDataType.BigInt, 8, (long)idWorkitem)).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["idUser"])).ToList();
        }

        public List<ItemAssigneeWorkItem> LoadItemAssigneeWorkItem(int idWorkitem)
        {
            return Query("SELECT DISTINCT WFUSER.guidUser FROM CURRENTASSIGNEE INNER JOIN WFUSER ON WFUSER.idUser = CURRENTASSIGNEE.idUser WHERE CURRENTASSIGNEE.idWorkItem = @idWorkItem AND CURRENTASSIGNEE.Deleted = 0",
                p => p.AddParameter("@idWorkItem", EDataType.BigInt, 8, (long)idWorkitem)).Rows.Cast<DataRow>()
                .Select(r => new ItemAssigneeWorkItem { GuidUser = Convert.ToString(r["guidUser"]) }).ToList();
        }

        public string GetGlobalParentByIdParent(Guid idParent)
        {
            // Convert.ToString turns a null result into an empty string.
            return Convert.ToString(Scalar("SELECT globalParent FROM BACASERESOURCE WHERE idCaseRes = @id", p => p.AddParameter("@id", EDataType.Guid, 16, idParent)));
        }

        /// <summary>The resource's global parent, or its parent resource's (a comment keeps none of its own).</summary>
        public string GetGlobalParentByResourceId(Guid idCase)
        {
            // Returns null only when the resource row itself is missing.
            var row = Query("SELECT globalParent, idParent FROM BACASERESOURCE WHERE idCaseRes = @id", p => p.AddParameter("@id", EDataType.Guid, 16, idCase)).Rows.Cast<DataRow>().FirstOrDefault();
            if (row == null)
            {
                return null;
            }

            var globalParent = Convert.ToString(row["globalParent"]);
            // Bind stores a null global parent as an empty string, hence the IsNullOrEmpty test. A
            // comment with an empty globalParent and a parent id resolves to its parent resource's
            // globalParent in one extra lookup.
            return string.IsNullOrEmpty(globalParent) && row["idParent"] != DBNull.Value
                ? GetGlobalParentByIdParent(new Guid(Convert.ToString(row["idParent"])))
                : globalParent;
        }

        private void MarkAttachments(List<Guid> attachmentsToCreate, List<Guid> attachmentsToDelete)
        {
            // Null lists count as empty. Unmarking runs before marking, so a GUID present in both
            // lists ends up marked deleted.
            foreach (var guid in attachmentsToCreate ?? new List<Guid>())
            {
                MarkAttachmentAsDeleted(false, guid);
            }

            foreach (var guid in attachmentsToDelete ?? new List<Guid>())
            {
                MarkAttachmentAsDeleted(true, guid);
            }
        }

        private static void Bind(IDataProvider provider, BACaseResource resource)
        {
            provider.AddParameter("@idCaseRes", EDataType.Guid, 16, resource.Guid);
            provider.AddParameter("@caseResType", EDataType.Int, 0, resource.Type);
            provider.AddParameter("@caseResContent", EDataType.LongText, 0, resource.Content);
            provider.AddParameter("@caseResDate", EDataType.BigInt, 8, resource.Date);
            // A null global parent is written as an empty string, which
            // GetGlobalParentByResourceId treats as absent.
            provider.AddParameter("@globalParent", EDataType.VarChar, 0, resource.GlobalParent ?? string.Empty);
            // A resource without a parent gets DBNull in idParent.
            provider.AddParameter("@idParent", EDataType.Guid, 16, resource.IdParent.HasValue ? (object)resource.IdParent.Value : DBNull.Value);
            provider.AddParameter("@isDeleted", EDataType.Boolean, 0, resource.IsDeleted);
        }

        /// <summary>The resources that are not deleted, latest first; before a date and at most a count when they are given.</summary>
        private List<BACaseResource> Resources(string filter, long dateTime, int count, Action<IDataProvider> bind)
        {
            // The date bound is strict: with dateTime 1000, a resource dated exactly 1000 is
            // excluded. A dateTime of 0 or less adds no bound and no parameter.
            var sql = "SELECT " + Columns + " FROM BACASERESOURCE WHERE isDeleted = 0 AND " + filter + (dateTime > 0 ? " AND caseResDate < @before" : "") + " ORDER BY caseResDate DESC";
            var rows = Query(sql, p =>
            {
                bind(p);
                // The @before parameter is added only when the SQL contains it, after the caller's
                // own parameters.
                if (dateTime > 0) p.AddParameter("@before", EDataType.BigInt, 8, dateTime);
            }).Rows.Cast<DataRow>();

            // The count is applied in memory after the whole query returns. With the newest-first
            // order, count 10 keeps the ten latest; 0 or less keeps all.
            return (count > 0 ? rows.Take(count) : rows).Select(r => new BACaseResource(
                new Guid(Convert.ToString(r["idCaseRes"])), Convert.ToInt32(r["caseResType"]), Convert.ToString(r["caseResContent"]),
                Convert.ToInt64(r["caseResDate"]), Convert.ToString(r["globalParent"]),
                r["idParent"] == DBNull.Value ? (Guid?)null : new Guid(Convert.ToString(r["idParent"])), Convert.ToBoolean(r["isDeleted"]))).ToList();
        }

        private int Count(string filter, Action<IDataProvider> bind)
        {
            // Parentheses keep an OR inside the filter from escaping the isDeleted = 0 condition.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BACASERESOURCE WHERE isDeleted = 0 AND (" + filter + ")", bind));
        }

        private static DataTable Query(string sql, Action<IDataProvider> bind)
        {
            // The provider is disposed as soon as the single statement finishes. The first table
            // of the returned set is the result.
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                bind(provider);
                return provider.RunQuery(sql, "T").Tables[0];
            }
        }

        private static object Scalar(string sql, Action<IDataProvider> bind)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                bind(provider);
                return provider.RunQueryScalar(sql);
            }
        }

        private static void Execute(string sql, Action<IDataProvider> bind)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                bind(provider);
                provider.ExecuteQuery(sql);
            }
        }
    }
}
