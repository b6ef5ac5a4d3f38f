/*
 * Loads and saves a letter binding together with its children: conditions, each pointing to a
 * letter template with compressed content, and task events. Each method creates its own data
 * provider from the default configuration. Loading reads the binding row, lists child ids from the
 * child tables, then loads each child by id. Saving inserts or updates the binding, deletes stored
 * children that the incoming object no longer holds, then upserts each condition (saving its
 * template first) and each task event. Throughout, an Id of 0 marks a row that does not exist yet.
 */
using System;
using System.Data;
using System.Text;
using PrireNor.Commons;
using PrireNor.Defs.Templates;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Rules.Templates.DA
{
    public class CLetterBindingDA
    {
        /// <summary>
        /// Delegates to the policy manager obtained lazily through the service locator; nothing is
        /// read from the database here.
        /// </summary>
        public static int GetIdBaseEntityForWorkflow(int idWorkflow)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Rules.BusinessPolicies.IWebAppPolicyManager>.Service.PolicyManager.GetIdBaseEntityForWorkflow(idWorkflow);
        }

        /// <summary>
        /// Returns null when no binding row has the id; otherwise a binding with its conditions and
        /// task events filled in.
        /// </summary>
        public static LetterBindingVO LoadLetterBinding(int idLetterBinding)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string query = "SELECT * FROM BIZLETTERBINDING WHERE idBizLetterBinding = @idBizLetterBinding";
            dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
            // Only the first table of the returned data set is read; the second argument names
            // that table.
            DataTable table = dataProvider.RunQuery(query, "LetterBinding").Tables[0];

            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                LetterBindingVO letterBinding = new LetterBindingVO();
                letterBinding.Id = Convert.ToInt32(row["idBizLetterBinding"]);
                letterBinding.Name = row["blbName"].ToString();
                letterBinding.DisplayName = row["blbDisplayName"].ToString();
                letterBinding.Description = row["blbDescription"].ToString();
                letterBinding.XPath = row["blbXPath"].ToString();
                letterBinding.GUID = row["guidBizLetterBinding"].ToString();

                query = "SELECT * FROM BIZLETTERCONDITION WHERE idBizLetterBinding = @idBizLetterBinding";
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
                // Each listed condition is loaded by its own call, which in turn loads its
                // template, so a binding with n conditions costs 2n further queries.
                foreach (DataRow conditionRow in dataProvider.RunQuery(query, "CONDITIONS").Tables[0].Rows)
                {
                    int idLetterCondition = Convert.ToInt32(conditionRow["idBizLetterCondition"]);
                    // A condition row that vanishes between the two queries would add a null entry
                    // here.
                    letterBinding.Conditions.Add(LoadLetterCondition(idLetterCondition));
                }

                query = "SELECT * FROM TASKEVENT WHERE idBizLetterBinding = @idBizLetterBinding";
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
                foreach (DataRow taskEventRow in dataProvider.RunQuery(query, "TASKEVENTS").Tables[0].Rows)
                {
                    // A task event whose task row is missing comes back null from the inner join
                    // in LoadLetterTaskEvent and is left out here, unlike conditions.
                    TemplateTaskEventVO taskEvent = LoadLetterTaskEvent(Convert.ToInt32(taskEventRow["idTaskEvent"]));
                    if (taskEvent != null)
                        letterBinding.TaskEvents.Add(taskEvent);
                }

                return letterBinding;
            }

            return null;
        }

        /// <summary>
        /// Returns the same object it was given, with Ids of new binding, condition, task event and
        /// template rows filled in.
        /// </summary>
        public static LetterBindingVO SaveLetterBinding(LetterBindingVO letterBinding, int idWorkflow)
        {
            LetterBindingVO storedLetterBinding = null;
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

            // Id 0 means a new binding; the identity assigned by the insert is written back so the
            // child rows below can reference it.
            if (letterBinding.Id == 0)
            {
                string insertQuery = "INSERT INTO BIZLETTERBINDING (blbName, blbDisplayName, blbDescription, blbXPath, idWorkflow) VALUES(@blbName, @blbDisplayName, @blbDescription, @blbXPath, @idWorkflow)";
                dataProvider.AddParameter("@blbName", EDataType.NVarChar, 26, letterBinding.Name);
                dataProvider.AddParameter("@blbDisplayName", EDataType.NVarChar, 100, letterBinding.DisplayName);
                dataProvider.AddParameter("@blbDescription", EDataType.NVarChar, 100, letterBinding.Description);
                dataProvider.AddParameter("@blbXPath", EDataType.NVarChar, 500, letterBinding.XPath);
                dataProvider.AddParameter("@idWorkflow", EDataType.Binary, 0, idWorkflow);
                letterBinding.Id = dataProvider.RunInsertIdentity(insertQuery, new AppTableIdentity("BizLetterBinding", "idBizLetterBinding"));
            }
            else
            {
                // The stored copy is read before any child is written, so it reflects the database
                // state prior to this save and drives the deletions below.
                storedLetterBinding = LoadLetterBinding(letterBinding.Id);
                string updateQuery = "UPDATE BIZLETTERBINDING SET blbName = @blbName, blbDisplayName = @blbDisplayName, blbDescription = @blbDescription, blbXPath = @blbXPath, idWorkflow = @idWorkflow WHERE idBizLetterBinding = @idBizLetterBinding";
                dataProvider.AddParameter("@blbName", EDataType.NVarChar, 26, letterBinding.Name);
                dataProvider.AddParameter("@blbDisplayName", EDataType.NVarChar, 100, letterBinding.DisplayName);
                dataProvider.AddParameter("@blbDescription", EDataType.NVarChar, 100, letterBinding.Description);
                dataProvider.AddParameter("@blbXPath", EDataType.NVarChar, 500, letterBinding.XPath);
                dataProvider.AddParameter("@idWorkflow", EDataType.Binary, 0, idWorkflow);
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, letterBinding.Id);
                dataProvider.ExecuteQuery(updateQuery);
            }

            // Only existing bindings have a stored copy; a new binding skips the deletion pass.
            if (storedLetterBinding != null)
            {
                foreach (LetterConditionVO storedCondition in storedLetterBinding.Conditions)
                {
                    // Children are matched by Id. Example: stored conditions 5 and 7, incoming 5
                    // and a new one with Id 0; 7 is deleted, 5 is updated and the new one is
                    // inserted.
                    if (letterBinding.getLetterCondition(storedCondition.Id) == null)
                        DeleteLetterCondition(storedCondition.Id);
                }

                foreach (TemplateTaskEventVO storedTaskEvent in storedLetterBinding.TaskEvents)
                {
                    if (letterBinding.getLetterTaskEvent(storedTaskEvent.Id) == null)
                        DeleteLetterTaskEvent(storedTaskEvent.Id);
                }
            }

            // Conditions are cast to LetterConditionVO, so any other TemplateConditionVO in the
            // list throws InvalidCastException.
            foreach (TemplateConditionVO condition in letterBinding.Conditions)
                SaveLetterCondition((LetterConditionVO)condition, letterBinding.Id);

            // Task events are saved after the deletion pass, so a new one with Id 0 is never
            // compared against stored ones.
            foreach (TemplateTaskEventVO taskEvent in letterBinding.TaskEvents)
                SaveLetterTaskEvent(taskEvent, letterBinding.Id);

            return letterBinding;
        }

        private static LetterConditionVO LoadLetterCondition(int idLetterCondition)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string query = "SELECT * FROM BIZLETTERCONDITION WHERE idBizLetterCondition = @idBizLetterCondition";
            dataProvider.AddParameter("@idBizLetterCondition", EDataType.Binary, 0, idLetterCondition);
            DataTable table = dataProvider.RunQuery(query, "LetterCondition").Tables[0];

            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                LetterConditionVO letterCondition = new LetterConditionVO();
                letterCondition.Id = Convert.ToInt32(row["idBizLetterCondition"]);
                // A null guidRule is read as Guid.Empty; any other value must parse as a Guid or
                // Guid.Parse throws.
                letterCondition.GuidBooleanExpression = UtilCommons.IsNull(row["guidRule"]) ? Guid.Empty : Guid.Parse(row["guidRule"].ToString());
                int idLetterTemplate = Convert.ToInt32(row["idBizLetter"]);
                // The template is loaded by the condition's idBizLetter and is null when no such
                // letter row exists.
                letterCondition.Template = LoadLetterTemplate(idLetterTemplate);
                return letterCondition;
            }

            return null;
        }

        private static TemplateTaskEventVO LoadLetterTaskEvent(int idLetterTaskEvent)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            // The inner join with TASK means a task event whose task is gone yields no row, so the
            // method returns null for it.
            string query = "SELECT TASKEVENT.*, tskDisplayName FROM TASKEVENT INNER JOIN TASK ON TASK.idTask = TASKEVENT.idTASK WHERE idTaskEvent = @idTaskEvent";
            dataProvider.AddParameter("@idTaskEvent", EDataType.Binary, 0, idLetterTaskEvent);
            DataTable table = dataProvider.RunQuery(query, "LetterTaskEvent").Tables[0];

            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                return new TemplateTaskEventVO
                {
                    Id = Convert.ToInt32(row["idTaskEvent"]),
                    IdTask = Convert.ToInt32(row["idTask"]),
                    IdTaskEventType = Convert.ToInt32(row["idTaskEventType"]),
                    TaskName = row["tskDisplayName"].ToString()
                };
            }

            return null;
        }

        private static LetterTemplateVO LoadLetterTemplate(int idLetterTemplate)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string query = "SELECT * FROM BIZLETTER WHERE idBizLetter = @idBizLetter";
            dataProvider.AddParameter("@idBizLetter", EDataType.Binary, 0, idLetterTemplate);
            DataTable table = dataProvider.RunQuery(query, "LetterTemplate").Tables[0];

            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                LetterTemplateVO letterTemplate = new LetterTemplateVO
                {
                    Id = Convert.ToInt32(row["idBizLetter"]),
                    Name = row["blTemplateName"].ToString(),
                    IdContextEntity = Convert.ToInt32(row["idContextEnt"])
                };
                // The stored content is compressed bytes; it is decompressed with UnicodeEncoding,
                // matching the compression in SaveLetterTemplate, so changing either encoding
                // breaks round-tripping.
                byte[] templateFile = (byte[])row["blTemplateFile"];
                letterTemplate.RTFCode = Compression.DecompressString(templateFile, new UnicodeEncoding());
                return letterTemplate;
            }

            return null;
        }

        private static LetterConditionVO SaveLetterCondition(LetterConditionVO letterCondition, int idLetterBinding)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            // The template is saved first so that a new template has its Id before the condition
            // row references it through idBizLetter.
            letterCondition.Template = SaveLetterTemplate(letterCondition.Template);

            if (letterCondition.Id == 0)
            {
                string insertQuery = "INSERT INTO BIZLETTERCONDITION (guidRule, idBizLetter, idBizLetterBinding) VALUES(@guidRule, @idBizLetter, @idBizLetterBinding)";
                // The extra boolean is true when GuidBooleanExpression is Guid.Empty; on load a
                // null guidRule comes back as Guid.Empty.
                dataProvider.AddParameter("@guidRule", EDataType.Guid, 0, letterCondition.GuidBooleanExpression == Guid.Empty, letterCondition.GuidBooleanExpression);
                dataProvider.AddParameter("@idBizLetter", EDataType.Binary, 0, letterCondition.Template.Id);
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
                letterCondition.Id = dataProvider.RunInsertIdentity(insertQuery, new AppTableIdentity("BizLetterCondition", "idBizLetterCondition"));
            }
            else
            {
                // The update also rewrites idBizLetterBinding, so the condition ends up attached
                // to the binding passed in.
                string updateQuery = "UPDATE BIZLETTERCONDITION SET guidRule = @guidRule, idBizLetter = @idBizLetter, idBizLetterBinding = @idBizLetterBinding WHERE idBizLetterCondition = @idBizLetterCondition";
                dataProvider.AddParameter("@guidRule", EDataType.Guid, 0, letterCondition.GuidBooleanExpression == Guid.Empty, letterCondition.GuidBooleanExpression);
                dataProvider.AddParameter("@idBizLetter", EDataType.Binary, 0, letterCondition.Template.Id);
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
                dataProvider.AddParameter("@idBizLetterCondition", EDataType.Binary, 0, letterCondition.Id);
                dataProvider.ExecuteQuery(updateQuery);
            }

            return letterCondition;
        }

        private static TemplateTaskEventVO SaveLetterTaskEvent(TemplateTaskEventVO letterTaskEvent, int idLetterBinding)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

            // For Id 0 a new task event is inserted and its Id is filled in.
            if (letterTaskEvent.Id == 0)
            {
                string insertQuery = "INSERT INTO TASKEVENT (idTask, idTaskEventType, idBizLetterBinding) VALUES(@idTask, @idTaskEventType, @idBizLetterBinding)";
                dataProvider.AddParameter("@idTask", EDataType.Binary, 0, letterTaskEvent.IdTask);
                dataProvider.AddParameter("@idTaskEventType", EDataType.Binary, 0, letterTaskEvent.IdTaskEventType);
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
                letterTaskEvent.Id = dataProvider.RunInsertIdentity(insertQuery, new AppTableIdentity("TaskEvent", "idTaskEvent"));
            }
            else
            {
                // As with conditions, the update reattaches the task event to the given binding.
                string updateQuery = "UPDATE TASKEVENT SET idTask = @idTask, idTaskEventType = @idTaskEventType, idBizLetterBinding = @idBizLetterBinding WHERE idTaskEvent = @idTaskEvent";
                dataProvider.AddParameter("@idTask", EDataType.Binary, 0, letterTaskEvent.IdTask);
                dataProvider.AddParameter("@idTaskEventType", EDataType.Binary, 0, letterTaskEvent.IdTaskEventType);
                dataProvider.AddParameter("@idBizLetterBinding", EDataType.Binary, 0, idLetterBinding);
                dataProvider.AddParameter("@idTaskEvent", EDataType.Binary, 0, letterTaskEvent.Id);
                dataProvider.ExecuteQuery(updateQuery);
            }

            return letterTaskEvent;
        }

        private static LetterTemplateVO SaveLetterTemplate(LetterTemplateVO letterTemplate)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

            if (letterTemplate.Id == 0)
            {
                // Every save, insert or update, writes 0 to dplyBizLetter.
                string insertQuery = "INSERT INTO BIZLETTER (blTemplateName, blTemplateFile, idContextEnt, dplyBizLetter) VALUES(@blTemplateName, @blTemplateFile, @idContextEnt, 0)";
                // Content is compressed with UnicodeEncoding, the same encoding LoadLetterTemplate
                // uses to decompress.
                byte[] templateFile = Compression.CompressString(letterTemplate.RTFCode, new UnicodeEncoding());
                dataProvider.AddParameter("@blTemplateName", EDataType.NVarChar, 26, letterTemplate.Name);
                // The size passed is the compressed byte count, not the length of the RTFCode
                // string.
                dataProvider.AddParameter("@blTemplateFile", EDataType.Image, templateFile.Length, templateFile);
                dataProvider.AddParameter("@idContextEnt", EDataType.Binary, 0, letterTemplate.IdContextEntity);
                int idLetterTemplate = dataProvider.RunInsertIdentity(insertQuery, new AppTableIdentity("BizLetter", "idBizLetter"));
                letterTemplate.Id = idLetterTemplate;
            }
            else
            {
                string updateQuery = "UPDATE BIZLETTER SET blTemplateName = @blTemplateName, blTemplateFile = @blTemplateFile, idContextEnt = @idContextEnt, dplyBizLetter = 0 WHERE idBizLetter = @idBizLetter";
                byte[] templateFile = Compression.CompressString(letterTemplate.RTFCode, new UnicodeEncoding());
                dataProvider.AddParameter("@blTemplateName", EDataType.NVarChar, 26, letterTemplate.Name);
                dataProvider.AddParameter("@blTemplateFile", EDataType.Image, templateFile.Length, templateFile);
                dataProvider.AddParameter("@idContextEnt", EDataType.Binary, 0, letterTemplate.IdContextEntity);
                dataProvider.AddParameter("@idBizLetter", EDataType.Binary, 0, letterTemplate.Id);
                dataProvider.ExecuteQuery(updateQuery);
            }

            return letterTemplate;
        }

        /// <summary>
        /// Only the condition row is removed; the BIZLETTER template row it referenced is left in
        /// place.
        /// </summary>
        private static void DeleteLetterCondition(int idLetterCondition)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string query = "DELETE FROM BIZLETTERCONDITION WHERE idBizLetterCondition = @idBizLetterCondition";
            dataProvider.AddParameter("@idBizLetterCondition", EDataType.Binary, 0, idLetterCondition);
            dataProvider.RunQuery(query);
        }

        /// <summary>
        /// Removes the task event row by id alone, without checking which binding owns it.
        /// </summary>
        private static void DeleteLetterTaskEvent(int idLetterTaskEvent)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string query = "DELETE FROM TASKEVENT WHERE idTaskEvent = @idTaskEvent";
            dataProvider.AddParameter("@idTaskEvent", EDataType.Binary, 0, idLetterTaskEvent);
            dataProvider.RunQuery(query);
        }
    }
}
