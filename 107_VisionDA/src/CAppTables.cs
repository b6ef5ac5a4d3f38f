/*
 * Holds a fixed catalogue of database tables as static readonly CAppTable fields, many paired with
 * a CAppTableIdentity field that names the table's identity column. From those fields it builds
 * case-insensitive lookups keyed by table name. The first read of AllTablesByName or
 * AllIdentityColumnsByName scans the fields declared in this class, keeps those whose type is
 * exactly CAppTable or CAppTableIdentity, and caches the resulting dictionary. CreateDummyAppTable
 * and CreateEntityAppTableIdentity consult those caches to return the registered identity, hand
 * out an off-catalogue object with id -1, or throw when the requested name conflicts with a
 * registered one. The prefixes returned by GetTableFieldPrefix and GetIdentityFieldPrefix match
 * the way the catalogue fields are named.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using PrireNor.Commons.Collections;

namespace Vision.DA
{
    /// <summary>
    /// Acts as a static registry: every useful member is static, and the only instances ever
    /// created are the throwaway ones the reflection scans pass to FieldInfo.GetValue. Discovery
    /// covers only fields declared directly in this class with an exact type match. Changing a
    /// catalogue field's declared type, or moving it to another class, drops it from the lookups.
    /// </summary>
    public class CAppTables
    {
        /// <summary>
        /// Private, so no code outside the class can create an instance. GetAllTableFields and
        /// GetAllIdentitiesFields still call it to get a target object for FieldInfo.GetValue,
        /// which would matter for instance fields and is ignored for the static ones used below.
        /// </summary>
        private CAppTables()
        {
        }

        /// <summary>
        /// Classifies a table's content. GetTableFieldPrefix turns each of the first four values
        /// into the field-name prefix used by the catalogue below, so a catalogue table's category
        /// can be read from its field name.
        /// </summary>
        public enum EPrireNorTableContentType 
        {
            Constant,
            Metadata,
            Data,
            Log,
            /// <summary>
            /// Has no prefix: GetTableFieldPrefix throws ArgumentException for it, so callers must
            /// settle on one of the four real categories before asking for a prefix.
            /// </summary>
            Undefined
        }

        /// <summary>
        /// Cache behind AllTablesByName. It stays null until the first read of that property, then
        /// holds the table-name dictionary for the rest of the process; no member here ever resets
        /// it, so tables are discovered once.
        /// </summary>
        private static Dictionary<string,CAppTable> m_odAllTablesByName;
        /// <summary>
        /// Returns the catalogue keyed by table name with OrdinalIgnoreCase, so
        /// AllTablesByName["task"] and AllTablesByName["TASK"] both give Mtd_Task. The cached
        /// dictionary object itself is handed out, so a caller that adds or removes entries changes
        /// what every later reader sees.
        /// </summary>
        public static Dictionary<string,CAppTable> AllTablesByName
        {
            get
            {
                // The null test makes loading lazy, so the reflection scan in LoadAllTables runs
                // only on the first access that finds the cache empty. Reading
                // m_odAllTablesByName, a static field, also guarantees the type's static
                // initializers have run, so every catalogue field is already set when the scan
                // reads it.
                if (m_odAllTablesByName == null)
                {
                    // The returned dictionary is assigned in one step rather than filled in place.
                    // If LoadAllTables throws, the field stays null and the next read retries the
                    // whole scan.
                    m_odAllTablesByName = LoadAllTables();
                }
                return m_odAllTablesByName;
            }
        }
        /// <summary>
        /// Cache behind AllIdentityColumnsByName: null until the first read, then the identity
        /// dictionary keyed by the owning table's name. It is filled independently of
        /// m_odAllTablesByName, so either lookup can be built first.
        /// </summary>
        private static Dictionary<string, CAppTableIdentity> m_odAllIdentityColumnsByName;
        /// <summary>
        /// Holds at most one identity per table name, compared ignoring case:
        /// AllIdentityColumnsByName["alarm"] returns IdentCol_Mtd_Alarm, whose column is "idAlarm".
        /// Tables with no IdentCol_ field, such as CURRENTASSIGNEE, are absent, so probing with
        /// TryGetValue avoids a KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, CAppTableIdentity> AllIdentityColumnsByName
        {
            get
            {
                // Same lazy pattern as AllTablesByName: LoadAllIdentities runs only on a read that
                // finds the cache still null.
                if (m_odAllIdentityColumnsByName == null)
                {
                    // As with the table cache, a failing LoadAllIdentities leaves the field null,
                    // and the next read tries the scan again.
                    m_odAllIdentityColumnsByName = LoadAllIdentities();
                }
                return m_odAllIdentityColumnsByName;
            }
        }

        /// <summary>
        /// Creates an off-catalogue table object with id -1 for a name that no catalogue field
        /// uses. The check goes through AllTablesByName, so the first call may trigger the full
        /// reflection scan. The result is not added to any lookup: two calls with "TEMPX" return
        /// two separate objects, and AllTablesByName still lacks that name afterwards.
        /// </summary>
        public static CAppTable CreateDummyAppTable(string sTableName)
        {
            // Matching ignores case because the dictionary was built with OrdinalIgnoreCase, so
            // CreateDummyAppTable("Alarm") throws since "ALARM" belongs to Mtd_Alarm. A null name
            // makes ContainsKey throw ArgumentNullException before any table is built.
            if (AllTablesByName.ContainsKey(sTableName))
            {
                // The message repeats the name as the caller wrote it, which may differ in case
                // from the registered table's name.
                throw new Exception(string.Format("Cannot create dummy AppTable '{0}' because exists a real table with that name.",sTableName));
            }
            // The id -1 lies outside every id used by the catalogue fields, all of which are
            // positive.
            return new CAppTable(-1,sTableName);
        }

        /// <summary>
        /// Resolves the identity column for a table name. A catalogue identity is returned when one
        /// exists and its column agrees; otherwise a new identity over an id -1 table is built. For
        /// example, ("TASK", "IDTASK") returns the shared IdentCol_Mtd_Task, ("TASK", "taskId")
        /// throws, and ("MYENTITY", "idMy") returns a new identity whose table is not in
        /// AllTablesByName.
        /// </summary>
        public static CAppTableIdentity CreateEntityAppTableIdentity(string sTableName, string sColumnName)
        {
            CAppTableIdentity oTableId;
            // Only AllIdentityColumnsByName is consulted, not AllTablesByName. A catalogue table
            // without an identity field, such as WFCASE, therefore takes the creation branch and
            // gets a new CAppTable(-1, "WFCASE") rather than Dta_WfCase. A null table name makes
            // TryGetValue throw ArgumentNullException.
            if (!AllIdentityColumnsByName.TryGetValue(sTableName, out oTableId))
            {
                // The new table and identity belong to this call alone. They are returned but
                // never stored in either lookup, so a later call with the same arguments takes
                // this branch again and builds fresh objects.
                oTableId = new CAppTableIdentity(new CAppTable(-1, sTableName), sColumnName);
            }
            else if (!oTableId.ColumnName.Equals(sColumnName, StringComparison.OrdinalIgnoreCase))
            {
                // Reached when the table already owns a catalogue identity under a different
                // column name. The comparison ignores case, so only a real spelling difference
                // lands here, and so does a null sColumnName, since Equals against null returns
                // false. The {0} placeholder appears twice so the table name shows in both the
                // requested and the existing identity.
                throw new Exception(string.Format("Cannot create identity '{0}.{1}' because exists identity for table '{0}' is '{2}'.",
                sTableName, sColumnName, oTableId.ColumnName));
            }
            // In the matching case this is the catalogue instance itself, so a reference
            // comparison against the corresponding IdentCol_ field holds true.
            return oTableId;
        }

        /// <summary>
        /// Builds the name-to-table dictionary from the reflection scan. The pairs arrive already
        /// keyed by table name; this copies only the table halves into a plain Dictionary, so
        /// AllTablesByName does not expose the FieldInfo objects.
        /// </summary>
        private static Dictionary<string, CAppTable> LoadAllTables()
        {
            // The comparer must stay OrdinalIgnoreCase, because CreateDummyAppTable and readers of
            // AllTablesByName rely on "alarm" and "ALARM" naming the same table. Ordinal
            // comparison also avoids culture-specific casing rules.
            Dictionary<string,CAppTable> odAllTables = new Dictionary<string,CAppTable>(StringComparer.OrdinalIgnoreCase);
            // A fresh scan runs each time this line runs. LoadAllTables itself is only called from
            // the AllTablesByName getter while its cache is null.
            CDictionary<string, CPair<FieldInfo,CAppTable>> odFields = GetAllTableFields();
            // Iterates Values, so the CDictionary keys go unused here; each key is taken again
            // from the table's own TableName.
            foreach (CPair<FieldInfo, CAppTable> oField in odFields.Values)
            {
                // Guards against a pair with no table. When TRACE is defined, a failure is
                // reported through the trace listeners.
                Trace.Assert(oField.Second != null);
                // Dictionary.Add throws ArgumentException on a repeated key. Two catalogue fields
                // whose table names differ only in case, such as "Task" and "TASK", would stop the
                // load if the scan let both through.
                odAllTables.Add(oField.Second.TableName, oField.Second);
            }
            // Handed back to the getter, which stores it as the cache. For the catalogue below it
            // holds one entry per CAppTable field.
            return odAllTables;
        }

        /// <summary>
        /// Scans this class for fields whose declared type is exactly CAppTable and returns each
        /// with its FieldInfo, keyed case-insensitively by the table's name. Because it is public,
        /// other code can see which field holds which table and read the field name with its Typ_,
        /// Mtd_, Dta_ or Log_ prefix. It rescans on every call; only the result LoadAllTables
        /// builds is cached.
        /// </summary>
        public static CDictionary<string, CPair<FieldInfo, CAppTable>> GetAllTableFields()
        {
            // Needed only as the target argument of GetValue. For static fields the runtime
            // ignores it, and the private constructor is empty, so creating it has no side
            // effects.
            CAppTables oThis = new CAppTables();
            CDictionary<string, CPair<FieldInfo, CAppTable>> odFields = new CDictionary<string, CPair<FieldInfo, CAppTable>>(StringComparer.OrdinalIgnoreCase);
            Type oClass = typeof(CAppTables);
            Type oFieldType = typeof(CAppTable);
            // DeclaredOnly keeps inherited fields out. Static with Instance, and Public with
            // NonPublic, take in every field declared here, so a catalogue table still registers
            // if made private or non-static. The reflection API does not promise declaration
            // order, so the order of the returned entries should not be relied on.
            foreach (FieldInfo oField in oClass.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Uses exact type equality, not assignability: a field typed as a subclass of
                // CAppTable, or as object, is skipped even if it holds a table. The same test
                // keeps the cache fields and the CAppTableIdentity fields out of the table scan.
                if (oField.FieldType != null && oField.FieldType == oFieldType)
                {
                    // FieldInfo.GetValue on a static field makes sure the type is initialized
                    // first. Every catalogue field therefore holds its object here unless its
                    // initializer produced null.
                    CAppTable oTable = (CAppTable)oField.GetValue(oThis);
                    Trace.Assert(oTable != null);
                    // Keyed by the TableName string, not the field name. A field whose name
                    // differs from its table string is found under the table string.
                    odFields.Add(oTable.TableName, new CPair<FieldInfo, CAppTable>(oField, oTable));
                }
            }
            return odFields;
        }

        /// <summary>
        /// Mirror of LoadAllTables for identity fields. The key comes from the identity's owning
        /// table rather than from the column, because column names repeat across tables; "idJob",
        /// for instance, is used by both JOB and CUSTOMJOB.
        /// </summary>
        private static Dictionary<string, CAppTableIdentity> LoadAllIdentities()
        {
            // Uses the same OrdinalIgnoreCase comparer as the table lookup, so
            // CreateEntityAppTableIdentity finds "Alarm" and "ALARM" alike.
            Dictionary<string, CAppTableIdentity> odAllIdentities = new Dictionary<string, CAppTableIdentity>(StringComparer.OrdinalIgnoreCase);
            CDictionary<string, CPair<FieldInfo, CAppTableIdentity>> oodIdentities = GetAllIdentitiesFields();
            // Iterates the identity pairs. For the catalogue below that is one entry per IdentCol_
            // field, fewer than the table count because many tables have no identity field.
            foreach (CPair<FieldInfo, CAppTableIdentity> oField in oodIdentities.Values)
            {
                // Same null guard as in LoadAllTables, reported through the trace listeners when
                // TRACE is defined.
                Trace.Assert(oField.Second != null);
                // Keying by table name allows one identity per table: a second identity field for
                // a table name already used would make this Add throw ArgumentException.
                odAllIdentities.Add(oField.Second.Table.TableName, oField.Second);
            }
            return odAllIdentities;
        }

        /// <summary>
        /// Same scan as GetAllTableFields, but for fields typed exactly CAppTableIdentity. Each
        /// identity is keyed by the table it was built with; for IdentCol_Mtd_Alarm the key is
        /// "ALARM", and the pair holds that field and the identity object.
        /// </summary>
        public static CDictionary<string, CPair<FieldInfo, CAppTableIdentity>> GetAllIdentitiesFields()
        {
            // Throwaway target for GetValue, as in GetAllTableFields.
            CAppTables oThis = new CAppTables();
            CDictionary<string, CPair<FieldInfo, CAppTableIdentity>> odFields = new CDictionary<string, CPair<FieldInfo, CAppTableIdentity>>(StringComparer.OrdinalIgnoreCase);
            Type oClass = typeof(CAppTables);
            Type oFieldType = typeof(CAppTableIdentity);
            // Same flags as the table scan, so an identity field declared here is found whatever
            // its visibility and whether or not it is static.
            foreach (FieldInfo oField in oClass.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Exact type match again, so CAppTable fields and the cache fields are skipped in
                // this scan.
                if (oField.FieldType != null && oField.FieldType == oFieldType)
                {
                    // Each identity field initializer runs after the table field it references.
                    // The Table held here is therefore the catalogue table object, not null, as
                    // long as every IdentCol_ field stays below its table field.
                    CAppTableIdentity oTable = (CAppTableIdentity)oField.GetValue(oThis);
                    Trace.Assert(oTable != null);
                    // The key is the owning table's name, so CreateEntityAppTableIdentity can look
                    // identities up by the table name its callers pass in.
                    odFields.Add(oTable.Table.TableName, new CPair<FieldInfo, CAppTableIdentity>(oField, oTable));
                }
            }
            return odFields;
        }

        /// <summary>
        /// Returns the field-name prefix for a content type, matching the naming of the catalogue
        /// fields below. Constant gives "Typ_", as in Typ_CaseState, and Log gives "Log_", as in
        /// Log_RuleLog. The result is only a string; nothing in this class checks that a field's
        /// prefix agrees with its table's content.
        /// </summary>
        public static string GetTableFieldPrefix(EPrireNorTableContentType ePrireNorTableContentType)
        {
            // Each of the four named cases returns a four-character prefix ending in an
            // underscore. Code that strips the prefix from a table field name can therefore cut a
            // fixed four characters, against nine for "IdentCol_".
            switch (ePrireNorTableContentType)
            {
                case EPrireNorTableContentType.Constant:
                    return "Typ_";
                case EPrireNorTableContentType.Metadata:
                    return "Mtd_";
                case EPrireNorTableContentType.Data:
                    return "Dta_";
                case EPrireNorTableContentType.Log:
                    return "Log_";
                default:
                    // Reached for Undefined and for any integer cast to the enum outside its named
                    // values, for example (EPrireNorTableContentType)9. The exception carries no
                    // message or parameter name.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Prefix placed in front of a table field's full name to name its identity field:
        /// "IdentCol_" + "Mtd_Alarm" gives IdentCol_Mtd_Alarm. With GetTableFieldPrefix, code
        /// holding a FieldInfo from one scan can derive the matching field name from the other.
        /// </summary>
        public static string GetIdentityFieldPrefix()
        {
            // The nine-character prefix stacks on the table prefix, as in IdentCol_Log_RuleLog.
            return "IdentCol_";
        }

        /// <summary>
        /// Each catalogue table takes a numeric id and an upper-case table name. The lookups key on
        /// the name only, so names must be unique ignoring case, while the ids play no part in any
        /// check in this class. Static field initializers run in the order written, which matters
        /// for the identity fields that follow their tables.
        /// </summary>
        public static readonly CAppTable Mtd_Alarm = new CAppTable(1, "ALARM");
        /// <summary>
        /// Must stay below Mtd_Alarm: placed above it, this initializer would run first and receive
        /// null as the table. As written, AllIdentityColumnsByName["ALARM"] returns this object,
        /// and CreateEntityAppTableIdentity("alarm", "IDALARM") returns it too because the column
        /// test ignores case.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_Alarm = new CAppTableIdentity(Mtd_Alarm, "idAlarm");
        public static readonly CAppTable Mtd_AlarmRecipient = new CAppTable(2, "ALARMRECIPIENT");
        public static readonly CAppTableIdentity IdentCol_Mtd_AlarmRecipient = new CAppTableIdentity(Mtd_AlarmRecipient, "idAlarmRecipient");
        public static readonly CAppTable Mtd_AssignationRule = new CAppTable(3, "ASSIGNATIONRULE");
        /// <summary>
        /// The column is not "id" plus the table name.
        /// CreateEntityAppTableIdentity("ASSIGNATIONRULE", "idAssignationRule") throws because the
        /// stored column is "idAssigRule", so callers must pass the name as written here, case
        /// aside.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_AssignationRule = new CAppTableIdentity(Mtd_AssignationRule, "idAssigRule");
        public static readonly CAppTable Mtd_Assignee = new CAppTable(4, "ASSIGNEE");
        public static readonly CAppTableIdentity IdentCol_Mtd_Assignee = new CAppTableIdentity(Mtd_Assignee, "idAssignee");
        public static readonly CAppTable Mtd_FunctionalAreaPosition = new CAppTable(5, "FUNCTIONALAREAPOSITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_FunctionalAreaPosition = new CAppTableIdentity(Mtd_FunctionalAreaPosition, "idFunctionalAreaPosition");
        public static readonly CAppTable Mtd_Phase = new CAppTable(6, "PHASE");
        public static readonly CAppTableIdentity IdentCol_Mtd_Phase = new CAppTableIdentity(Mtd_Phase, "idPhase");
        public static readonly CAppTable Mtd_SubProcMapping = new CAppTable(7, "SUBPROCMAPPING");
        public static readonly CAppTableIdentity IdentCol_Mtd_SubProcMapping = new CAppTableIdentity(Mtd_SubProcMapping, "idSubProcMapping");
        /// <summary>
        /// A reference to Mtd_Task and the one returned by AllTablesByName["task"] are the same
        /// object, because the registry stores the field values themselves. Reference equality
        /// against these fields therefore works for tables taken from the lookup.
        /// </summary>
        public static readonly CAppTable Mtd_Task = new CAppTable(8, "TASK");
        public static readonly CAppTableIdentity IdentCol_Mtd_Task = new CAppTableIdentity(Mtd_Task, "idTask");
        public static readonly CAppTable Mtd_TaskEvent = new CAppTable(9, "TASKEVENT");
        public static readonly CAppTableIdentity IdentCol_Mtd_TaskEvent = new CAppTableIdentity(Mtd_TaskEvent, "idTaskEvent");
        public static readonly CAppTable Mtd_Transition = new CAppTable(10, "TRANSITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_Transition = new CAppTableIdentity(Mtd_Transition, "idTransition");
        public static readonly CAppTable Mtd_TransitionCondition = new CAppTable(11, "TRANSITIONCONDITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_TransitionCondition = new CAppTableIdentity(Mtd_TransitionCondition, "idTransitionCondition");
        public static readonly CAppTable Mtd_TransitionDiagram = new CAppTable(12, "TRANSITIONDIAGRAM");
        public static readonly CAppTableIdentity IdentCol_Mtd_TransitionDiagram = new CAppTableIdentity(Mtd_TransitionDiagram, "idTransitionDiagram");
        public static readonly CAppTable Mtd_Workflow = new CAppTable(13, "WORKFLOW");
        public static readonly CAppTableIdentity IdentCol_Mtd_Workflow = new CAppTableIdentity(Mtd_Workflow, "idWorkflow");
        public static readonly CAppTable Mtd_WorkFlowDefinition = new CAppTable(14, "WORKFLOWDEFINITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_WorkFlowDefinition = new CAppTableIdentity(Mtd_WorkFlowDefinition, "idWorkFlowDefinition");
        /// <summary>
        /// Start of a run of Typ_ tables declared without identity fields. AllIdentityColumnsByName
        /// has no entry for them, so CreateEntityAppTableIdentity("ALARMLAPSEMODE", "idX") builds a
        /// new identity over a new id -1 table instead of anything tied to this field.
        /// CreateDummyAppTable("ALARMLAPSEMODE") throws, because the name is taken.
        /// </summary>
        public static readonly CAppTable Typ_AlarmLapseMode = new CAppTable(15, "ALARMLAPSEMODE");
        public static readonly CAppTable Typ_AlarmRecurMode = new CAppTable(16, "ALARMRECURMODE");
        public static readonly CAppTable Typ_AlarmSendMode = new CAppTable(17, "ALARMSENDMODE");
        public static readonly CAppTable Typ_AllocPrinciple = new CAppTable(18, "ALLOCPRINCIPLE");
        /// <summary>
        /// Ids are not consecutive here (18 then 20, 21 then 23). Nothing in this class reads an id
        /// back, so only a repeated table name makes the lookups fail to load.
        /// </summary>
        public static readonly CAppTable Typ_AssignationMethod = new CAppTable(20, "ASSIGNATIONMETHOD");
        /// <summary>
        /// The field name and the table-name string differ here. Every lookup uses the string
        /// passed to the constructor, so searching AllTablesByName for the field name minus its
        /// prefix finds nothing.
        /// </summary>
        public static readonly CAppTable Typ_PrirenorInfo = new CAppTable(21, "BIZAGIINFO");
        public static readonly CAppTable Typ_CaseState = new CAppTable(23, "CASESTATE");
        public static readonly CAppTable Typ_EntLogOpType = new CAppTable(24, "ENTLOGOPTYPE");
        public static readonly CAppTable Typ_FactRelationType = new CAppTable(25, "FACTRELATIONTYPE");
        public static readonly CAppTable Typ_JobSchFrequency = new CAppTable(26, "JOBSCHFREQUENCY");
        public static readonly CAppTable Typ_MultiInstanceExitMode = new CAppTable(27, "MULTIINSTANCEEXITMODE");
        public static readonly CAppTable Typ_OnEndStep = new CAppTable(28, "ONENDSTEP");
        public static readonly CAppTable Typ_PhaseType = new CAppTable(29, "PHASETYPE");
        /// <summary>
        /// A Mtd_ table placed among Typ_ tables, with an identity column, "rdrType", that does not
        /// start with "id". Nothing in this class expects that form, and
        /// CreateEntityAppTableIdentity("RENDERTYPE", "RDRTYPE") returns IdentCol_Mtd_RenderType.
        /// Per GetTableFieldPrefix, the Mtd_ prefix stands for Metadata whatever the field's
        /// position in the list.
        /// </summary>
        public static readonly CAppTable Mtd_RenderType = new CAppTable(30, "RENDERTYPE");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderType = new CAppTableIdentity(Mtd_RenderType, "rdrType");
        public static readonly CAppTable Typ_SchType = new CAppTable(31, "SCHTYPE");
        public static readonly CAppTable Typ_SubProcMappingType = new CAppTable(32, "SUBPROCMAPPINGTYPE");
        public static readonly CAppTable Typ_SubProcType = new CAppTable(33, "SUBPROCTYPE");
        public static readonly CAppTable Typ_TaskEventType = new CAppTable(34, "TASKEVENTTYPE");
        public static readonly CAppTable Typ_TaskType = new CAppTable(35, "TASKTYPE");
        public static readonly CAppTable Typ_WeekDay = new CAppTable(36, "WEEKDAY");
        public static readonly CAppTable Typ_WfAccessType = new CAppTable(37, "WFACCESSTYPE");
        public static readonly CAppTable Typ_WorkItemState = new CAppTable(39, "WORKITEMSTATE");
        public static readonly CAppTable Mtd_Application = new CAppTable(42, "APPLICATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_Application = new CAppTableIdentity(Mtd_Application, "idApplication");
        public static readonly CAppTable Mtd_Area = new CAppTable(43, "AREA");
        public static readonly CAppTableIdentity IdentCol_Mtd_Area = new CAppTableIdentity(Mtd_Area, "idArea");
        public static readonly CAppTable Mtd_Attrib = new CAppTable(44, "ATTRIB");
        public static readonly CAppTableIdentity IdentCol_Mtd_Attrib = new CAppTableIdentity(Mtd_Attrib, "idAttrib");
        public static readonly CAppTable Mtd_BizLetter = new CAppTable(46, "BIZLETTER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BizLetter = new CAppTableIdentity(Mtd_BizLetter, "idBizLetter");
        public static readonly CAppTable Mtd_BizRule = new CAppTable(47, "BIZRULE");
        /// <summary>
        /// The column "idRule" differs from the table stem. Callers asking for the BIZRULE identity
        /// must use this spelling, case aside, or CreateEntityAppTableIdentity throws.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_BizRule = new CAppTableIdentity(Mtd_BizRule, "idRule");
        public static readonly CAppTable Mtd_Category = new CAppTable(48, "CATEGORY");
        public static readonly CAppTableIdentity IdentCol_Mtd_Category = new CAppTableIdentity(Mtd_Category, "idCategory");
        /// <summary>
        /// ENTITY is a separate key from ENTITYEX, ENTITYKEY, ENTITYBIZKEY and ENTITYSCHEMA
        /// declared later. The dictionaries match whole strings only, so a lookup for "ENTITY"
        /// never returns one of those.
        /// </summary>
        public static readonly CAppTable Mtd_Entity = new CAppTable(50, "ENTITY");
        public static readonly CAppTableIdentity IdentCol_Mtd_Entity = new CAppTableIdentity(Mtd_Entity, "idEnt");
        public static readonly CAppTable Mtd_Fact = new CAppTable(51, "FACT");
        public static readonly CAppTableIdentity IdentCol_Mtd_Fact = new CAppTableIdentity(Mtd_Fact, "idFact");
        public static readonly CAppTable Mtd_Form = new CAppTable(52, "FORM");
        public static readonly CAppTableIdentity IdentCol_Mtd_Form = new CAppTableIdentity(Mtd_Form, "idForm");
        public static readonly CAppTable Mtd_FunctionalArea = new CAppTable(53, "FUNCTIONALAREA");
        public static readonly CAppTableIdentity IdentCol_Mtd_FunctionalArea = new CAppTableIdentity(Mtd_FunctionalArea, "idFunctionalArea");
        public static readonly CAppTable Mtd_GlobalSettings = new CAppTable(54, "GLOBALSETTINGS");
        public static readonly CAppTableIdentity IdentCol_Mtd_GlobalSettings = new CAppTableIdentity(Mtd_GlobalSettings, "idGlobalSettings");
        public static readonly CAppTable Mtd_HolidaySchema = new CAppTable(55, "HOLIDAYSCHEMA");
        public static readonly CAppTableIdentity IdentCol_Mtd_HolidaySchema = new CAppTableIdentity(Mtd_HolidaySchema, "idHolidaySchema");
        public static readonly CAppTable Mtd_HolidaySchemaLocation = new CAppTable(56, "HOLIDAYSCHEMALOCATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_HolidaySchemaLocation = new CAppTableIdentity(Mtd_HolidaySchemaLocation, "idHolidaySchemaLocation");
        public static readonly CAppTable Mtd_HolidaySet = new CAppTable(57, "HOLIDAYSET");
        /// <summary>
        /// Identity column names need not be unique across the catalogue or derived from the table
        /// name; HOLIDAYSET uses "idHoliday".
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_HolidaySet = new CAppTableIdentity(Mtd_HolidaySet, "idHoliday");
        public static readonly CAppTable Mtd_Location = new CAppTable(58, "LOCATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_Location = new CAppTableIdentity(Mtd_Location, "idLocation");
        public static readonly CAppTable Mtd_MessageTemplate = new CAppTable(59, "MESSAGETEMPLATE");
        public static readonly CAppTableIdentity IdentCol_Mtd_MessageTemplate = new CAppTableIdentity(Mtd_MessageTemplate, "idMessageTemplate");
        public static readonly CAppTable Mtd_Org = new CAppTable(60, "ORG");
        public static readonly CAppTableIdentity IdentCol_Mtd_Org = new CAppTableIdentity(Mtd_Org, "idOrg");
        public static readonly CAppTable Mtd_OrgPosition = new CAppTable(61, "ORGPOSITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_OrgPosition = new CAppTableIdentity(Mtd_OrgPosition, "idPosition");
        public static readonly CAppTable Mtd_QueryForm = new CAppTable(62, "QUERYFORM");
        public static readonly CAppTableIdentity IdentCol_Mtd_QueryForm = new CAppTableIdentity(Mtd_QueryForm, "idQueryForm");
        public static readonly CAppTable Mtd_Render = new CAppTable(63, "RENDER");
        public static readonly CAppTableIdentity IdentCol_Mtd_Render = new CAppTableIdentity(Mtd_Render, "idRender");
        public static readonly CAppTable Mtd_RenderEx = new CAppTable(64, "RENDEREX");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderEx = new CAppTableIdentity(Mtd_RenderEx, "idRenderEx");
        public static readonly CAppTable Mtd_RenderGroup = new CAppTable(65, "RENDERGROUP");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderGroup = new CAppTableIdentity(Mtd_RenderGroup, "idRenderGroup");
        public static readonly CAppTable Mtd_RenderTab = new CAppTable(66, "RENDERTAB");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderTab = new CAppTableIdentity(Mtd_RenderTab, "idRenderTab");
        public static readonly CAppTable Mtd_Role = new CAppTable(67, "ROLE");
        public static readonly CAppTableIdentity IdentCol_Mtd_Role = new CAppTableIdentity(Mtd_Role, "idRole");
        public static readonly CAppTable Mtd_RuleFamily = new CAppTable(68, "RULEFAMILY");
        public static readonly CAppTableIdentity IdentCol_Mtd_RuleFamily = new CAppTableIdentity(Mtd_RuleFamily, "idRuleFamily");
        public static readonly CAppTable Mtd_Skill = new CAppTable(69, "SKILL");
        public static readonly CAppTableIdentity IdentCol_Mtd_Skill = new CAppTableIdentity(Mtd_Skill, "idSkill");
        public static readonly CAppTable Mtd_WfClass = new CAppTable(70, "WFCLASS");
        public static readonly CAppTableIdentity IdentCol_Mtd_WfClass = new CAppTableIdentity(Mtd_WfClass, "idWfClass");
        /// <summary>
        /// The field name starts with a lower-case letter while the table string is upper case.
        /// Only the string is a key, and it is matched ignoring case.
        /// </summary>
        public static readonly CAppTable Mtd_wfClassAccess = new CAppTable(71, "WFCLASSACCESS");
        public static readonly CAppTableIdentity IdentCol_Mtd_wfClassAccess = new CAppTableIdentity(Mtd_wfClassAccess, "idwfClassAccess");
        public static readonly CAppTable Mtd_WfConfig = new CAppTable(72, "WFCONFIG");
        public static readonly CAppTableIdentity IdentCol_Mtd_WfConfig = new CAppTableIdentity(Mtd_WfConfig, "idWfConfig");
        public static readonly CAppTable Mtd_WfManagerRule = new CAppTable(73, "WFMANAGERRULE");
        public static readonly CAppTableIdentity IdentCol_Mtd_WfManagerRule = new CAppTableIdentity(Mtd_WfManagerRule, "idCaseManRule");
        public static readonly CAppTable Mtd_WorkingTimeSchema = new CAppTable(74, "WORKINGTIMESCHEMA");
        public static readonly CAppTableIdentity IdentCol_Mtd_WorkingTimeSchema = new CAppTableIdentity(Mtd_WorkingTimeSchema, "idWorkingTimeSchema");
        /// <summary>
        /// First Dta_ table, the prefix GetTableFieldPrefix returns for Data.
        /// CreateEntityAppTableIdentity("CASEMANAGER", "idCaseManager") returns
        /// IdentCol_Dta_CaseManager itself.
        /// </summary>
        public static readonly CAppTable Dta_CaseManager = new CAppTable(75, "CASEMANAGER");
        public static readonly CAppTableIdentity IdentCol_Dta_CaseManager = new CAppTableIdentity(Dta_CaseManager, "idCaseManager");
        /// <summary>
        /// No IdentCol_ field follows, so CURRENTASSIGNEE is in AllTablesByName but not in
        /// AllIdentityColumnsByName. The same holds for every table declared without a following
        /// IdentCol_ line, such as USERROLE, USERSKILL and WFCASE.
        /// </summary>
        public static readonly CAppTable Dta_CurrentAssignee = new CAppTable(76, "CURRENTASSIGNEE");
        public static readonly CAppTable Dta_Job = new CAppTable(77, "JOB");
        public static readonly CAppTableIdentity IdentCol_Dta_Job = new CAppTableIdentity(Dta_Job, "idJob");
        public static readonly CAppTable Dta_JobSchedule = new CAppTable(78, "JOBSCHEDULE");
        public static readonly CAppTableIdentity IdentCol_Dta_JobSchedule = new CAppTableIdentity(Dta_JobSchedule, "idJobSchedule");
        public static readonly CAppTable Dta_JobStep = new CAppTable(79, "JOBSTEP");
        public static readonly CAppTableIdentity IdentCol_Dta_JobStep = new CAppTableIdentity(Dta_JobStep, "idJobStep");
        public static readonly CAppTable Dta_SplitExitCounter = new CAppTable(80, "SPLITEXITCOUNTER");
        public static readonly CAppTable Dta_StoredQuery = new CAppTable(81, "STOREDQUERY");
        public static readonly CAppTableIdentity IdentCol_Dta_StoredQuery = new CAppTableIdentity(Dta_StoredQuery, "idStoredQuery");
        public static readonly CAppTable Dta_StoredQueryValue = new CAppTable(82, "STOREDQUERYVALUE");
        public static readonly CAppTableIdentity IdentCol_Dta_StoredQueryValue = new CAppTableIdentity(Dta_StoredQueryValue, "idStoredQueryValue");
        public static readonly CAppTable Dta_UserCache = new CAppTable(83, "USERCACHE");
        public static readonly CAppTableIdentity IdentCol_Dta_UserCache = new CAppTableIdentity(Dta_UserCache, "idUserCache");
        /// <summary>
        /// Ids jump from 83 to 85 and later from 86 to 88. Only names feed the lookups, so a table
        /// added with one of the missing ids needs nothing more here than a unique name.
        /// </summary>
        public static readonly CAppTable Dta_UserRole = new CAppTable(85, "USERROLE");
        public static readonly CAppTable Dta_UserSkill = new CAppTable(86, "USERSKILL");
        public static readonly CAppTable Dta_VisualAccess = new CAppTable(88, "VISUALACCESS");
        public static readonly CAppTableIdentity IdentCol_Dta_VisualAccess = new CAppTableIdentity(Dta_VisualAccess, "idVisualAccess");
        public static readonly CAppTable Dta_WfCase = new CAppTable(89, "WFCASE");
        public static readonly CAppTable Dta_WfCaseCl = new CAppTable(90, "WFCASECL");
        public static readonly CAppTable Dta_WfUser = new CAppTable(91, "WFUSER");
        /// <summary>
        /// The WFUSER identity column is "idUser", not "idWfUser".
        /// CreateEntityAppTableIdentity("wfuser", "IDUSER") returns this field's object, while
        /// ("WFUSER", "idWfUser") throws.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Dta_WfUser = new CAppTableIdentity(Dta_WfUser, "idUser");
        /// <summary>
        /// A Mtd_ table among Dta_ ones. The prefix, not the place in the list, gives the content
        /// type, and the registry ignores both.
        /// </summary>
        public static readonly CAppTable Mtd_WorkingTimeData = new CAppTable(92, "WORKINGTIMEDATA");
        public static readonly CAppTableIdentity IdentCol_Mtd_WorkingTimeData = new CAppTableIdentity(Mtd_WorkingTimeData, "idWorkingTimeData");
        public static readonly CAppTable Dta_WorkItem = new CAppTable(93, "WORKITEM");
        public static readonly CAppTable Dta_WorkItemCl = new CAppTable(94, "WORKITEMCL");
        public static readonly CAppTable Dta_WorkItemStack = new CAppTable(95, "WORKITEMSTACK");
        public static readonly CAppTableIdentity IdentCol_Dta_WorkItemStack = new CAppTableIdentity(Dta_WorkItemStack, "idWIStack");
        /// <summary>
        /// First Log_ table; "Log_" is what GetTableFieldPrefix returns for the Log content type.
        /// Like the other tables with identities, its identity field follows immediately.
        /// </summary>
        public static readonly CAppTable Log_AlarmJobLog = new CAppTable(96, "ALARMJOBLOG");
        public static readonly CAppTableIdentity IdentCol_Log_AlarmJobLog = new CAppTableIdentity(Log_AlarmJobLog, "idAlarmJobLog");
        public static readonly CAppTable Log_AlarmJobRecipientLog = new CAppTable(97, "ALARMJOBRECIPIENTLOG");
        public static readonly CAppTableIdentity IdentCol_Log_AlarmJobRecipientLog = new CAppTableIdentity(Log_AlarmJobRecipientLog, "idAlarmJobRecipientLog");
        public static readonly CAppTable Log_AssignationLog = new CAppTable(98, "ASSIGNATIONLOG");
        public static readonly CAppTableIdentity IdentCol_Log_AssignationLog = new CAppTableIdentity(Log_AssignationLog, "idAssigLog");
        public static readonly CAppTable Log_AttribCharLog = new CAppTable(99, "ATTRIBCHARLOG");
        public static readonly CAppTableIdentity IdentCol_Log_AttribCharLog = new CAppTableIdentity(Log_AttribCharLog, "idAttribCharLog");
        public static readonly CAppTable Log_AttribLog = new CAppTable(100, "ATTRIBLOG");
        public static readonly CAppTableIdentity IdentCol_Log_AttribLog = new CAppTableIdentity(Log_AttribLog, "idAttribLog");
        public static readonly CAppTable Log_CaseStateLog = new CAppTable(102, "CASESTATELOG");
        public static readonly CAppTableIdentity IdentCol_Log_CaseStateLog = new CAppTableIdentity(Log_CaseStateLog, "idCaseStateLog");
        public static readonly CAppTable Log_EntityLog = new CAppTable(103, "ENTITYLOG");
        public static readonly CAppTableIdentity IdentCol_Log_EntityLog = new CAppTableIdentity(Log_EntityLog, "idEntityLog");
        public static readonly CAppTable Log_RuleLog = new CAppTable(104, "RULELOG");
        public static readonly CAppTableIdentity IdentCol_Log_RuleLog = new CAppTableIdentity(Log_RuleLog, "idRuleLog");
        public static readonly CAppTable Log_TransitionLog = new CAppTable(105, "TRANSITIONLOG");
        public static readonly CAppTableIdentity IdentCol_Log_TransitionLog = new CAppTableIdentity(Log_TransitionLog, "idTransitionLog");
        public static readonly CAppTable Log_WIStateLog = new CAppTable(106, "WISTATELOG");
        public static readonly CAppTableIdentity IdentCol_Log_WIStateLog = new CAppTableIdentity(Log_WIStateLog, "idWIStateLog");
        /// <summary>
        /// Ids jump from 106 to 125 here and later reach the 400s. Neither lookup is keyed by id,
        /// so the jumps have no effect on the dictionaries, which hold one entry per table name.
        /// </summary>
        public static readonly CAppTable Mtd_WorkflowDependency = new CAppTable(125, "WORKFLOWDEPENDENCY");
        public static readonly CAppTableIdentity IdentCol_Mtd_WorkflowDependency = new CAppTableIdentity(Mtd_WorkflowDependency, "idWorkflowDependency");
        /// <summary>
        /// The tables from here through ROLLBACKSTACK have no identity fields, so only
        /// AllTablesByName knows them.
        /// </summary>
        public static readonly CAppTable Dta_WfCaseAbortReason = new CAppTable(127, "WFCASEABORTREASON");
        public static readonly CAppTable Dta_SubProcMultiInstCount = new CAppTable(128, "SUBPROCMULTIINSTCOUNT");
        /// <summary>
        /// Another field whose name and table string differ. AllTablesByName and
        /// CreateDummyAppTable see only the table string.
        /// </summary>
        public static readonly CAppTable Typ_BAPrirenorTables = new CAppTable(129, "BABIZAGITABLES");
        public static readonly CAppTable Dta_RollbackStack = new CAppTable(130, "ROLLBACKSTACK");
        public static readonly CAppTable Mtd_EntityKey = new CAppTable(131, "ENTITYKEY");
        public static readonly CAppTableIdentity IdentCol_Mtd_EntityKey = new CAppTableIdentity(Mtd_EntityKey, "idEntityKey");
        public static readonly CAppTable Typ_RuleType = new CAppTable(132, "RULETYPE");
        public static readonly CAppTable Typ_RuleDataType = new CAppTable(133, "RULEDATATYPE");
        public static readonly CAppTable Mtd_RuleParam = new CAppTable(134, "RULEPARAM");
        public static readonly CAppTableIdentity IdentCol_Mtd_RuleParam = new CAppTableIdentity(Mtd_RuleParam, "idRuleParam");
        public static readonly CAppTable Mtd_Assembly = new CAppTable(135, "ASSEMBLY");
        public static readonly CAppTableIdentity IdentCol_Mtd_Assembly = new CAppTableIdentity(Mtd_Assembly, "idAssembly");
        /// <summary>
        /// The ASSEMBLYCLASS identity column is "idClass". Because identities are keyed by table,
        /// the same column string could serve other tables without a clash.
        /// </summary>
        public static readonly CAppTable Mtd_AssemblyClass = new CAppTable(136, "ASSEMBLYCLASS");
        public static readonly CAppTableIdentity IdentCol_Mtd_AssemblyClass = new CAppTableIdentity(Mtd_AssemblyClass, "idClass");
        public static readonly CAppTable Mtd_EntityEx = new CAppTable(137, "ENTITYEX");
        public static readonly CAppTableIdentity IdentCol_Mtd_EntityEx = new CAppTableIdentity(Mtd_EntityEx, "idEntityEx");
        public static readonly CAppTable Typ_BAStrongDependRel = new CAppTable(138, "BASTRONGDEPENDREL");
        public static readonly CAppTable Typ_EnvironmentType = new CAppTable(139, "ENVIRONMENTTYPE");
        public static readonly CAppTable Typ_JobType = new CAppTable(140, "JOBTYPE");
        public static readonly CAppTable Typ_RuleOperator = new CAppTable(141, "RULEOPERATOR");
        public static readonly CAppTable Typ_UserPropertyType = new CAppTable(142, "USERPROPERTYTYPE");
        public static readonly CAppTable Mtd_AssigneeOperation = new CAppTable(143, "ASSIGNEEOPERATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_AssigneeOperation = new CAppTableIdentity(Mtd_AssigneeOperation, "idAssigneeOperation");
        public static readonly CAppTable Mtd_AssigneeRule = new CAppTable(144, "ASSIGNEERULE");
        public static readonly CAppTableIdentity IdentCol_Mtd_AssigneeRule = new CAppTableIdentity(Mtd_AssigneeRule, "idAssigneeRule");
        public static readonly CAppTable Mtd_ComponentLibrary = new CAppTable(145, "COMPONENTLIBRARY");
        public static readonly CAppTableIdentity IdentCol_Mtd_ComponentLibrary = new CAppTableIdentity(Mtd_ComponentLibrary, "idComponentLibrary");
        public static readonly CAppTable Mtd_ERDiagram = new CAppTable(146, "ERDIAGRAM");
        public static readonly CAppTableIdentity IdentCol_Mtd_ERDiagram = new CAppTableIdentity(Mtd_ERDiagram, "idERDiagram");
        public static readonly CAppTable Mtd_FormClass = new CAppTable(147, "FORMCLASS");
        public static readonly CAppTableIdentity IdentCol_Mtd_FormClass = new CAppTableIdentity(Mtd_FormClass, "idFormClass");
        public static readonly CAppTable Mtd_RenderAction = new CAppTable(148, "RENDERACTION");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderAction = new CAppTableIdentity(Mtd_RenderAction, "idRenderAction");
        public static readonly CAppTable Mtd_RenderActionTarget = new CAppTable(149, "RENDERACTIONTARGET");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderActionTarget = new CAppTableIdentity(Mtd_RenderActionTarget, "idRenderActionTarget");
        public static readonly CAppTable Mtd_RenderBehaviour = new CAppTable(150, "RENDERBEHAVIOUR");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderBehaviour = new CAppTableIdentity(Mtd_RenderBehaviour, "idRenderBehaviour");
        public static readonly CAppTable Mtd_RenderValidation = new CAppTable(151, "RENDERVALIDATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_RenderValidation = new CAppTableIdentity(Mtd_RenderValidation, "idRenderValidation");
        public static readonly CAppTable Mtd_RuleClass = new CAppTable(152, "RULECLASS");
        public static readonly CAppTableIdentity IdentCol_Mtd_RuleClass = new CAppTableIdentity(Mtd_RuleClass, "idRuleClass");
        public static readonly CAppTable Mtd_UserProperty = new CAppTable(153, "USERPROPERTY");
        public static readonly CAppTableIdentity IdentCol_Mtd_UserProperty = new CAppTableIdentity(Mtd_UserProperty, "idUserProperty");
        public static readonly CAppTable Dta_UserPosition = new CAppTable(154, "USERPOSITION");
        public static readonly CAppTable Log_JobLog = new CAppTable(155, "JOBLOG");
        public static readonly CAppTableIdentity IdentCol_Log_JobLog = new CAppTableIdentity(Log_JobLog, "idJobLog");
        public static readonly CAppTable Log_ReassignLog = new CAppTable(156, "REASSIGNLOG");
        public static readonly CAppTableIdentity IdentCol_Log_ReassignLog = new CAppTableIdentity(Log_ReassignLog, "idReassignLog");
        public static readonly CAppTable Dta_UserAssignCount = new CAppTable(157, "USERASSIGNCOUNT");
        public static readonly CAppTable Mtd_CustomizedResult = new CAppTable(163, "CUSTOMIZEDRESULT");
        public static readonly CAppTableIdentity IdentCol_Mtd_CustomizedResult = new CAppTableIdentity(Mtd_CustomizedResult, "idCustomizedResult");
        public static readonly CAppTable Mtd_CustomizedResultColumn = new CAppTable(164, "CUSTOMIZEDRESULTCOLUMN");
        public static readonly CAppTableIdentity IdentCol_Mtd_CustomizedResultColumn = new CAppTableIdentity(Mtd_CustomizedResultColumn, "idCustomizedResultColumn");
        public static readonly CAppTable Mtd_CasePath = new CAppTable(205, "CASEPATH");
        public static readonly CAppTableIdentity IdentCol_Mtd_CasePath = new CAppTableIdentity(Mtd_CasePath, "idCasePath");
        public static readonly CAppTable Mtd_UserField = new CAppTable(206, "USERFIELD");
        public static readonly CAppTableIdentity IdentCol_Mtd_UserField = new CAppTableIdentity(Mtd_UserField, "idUserField");
        public static readonly CAppTable Mtd_BAUserGroup = new CAppTable(207, "BAUSERGROUP");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAUserGroup = new CAppTableIdentity(Mtd_BAUserGroup, "idBAUserGroup");
        public static readonly CAppTable Mtd_BAUserGroupFilter = new CAppTable(208, "BAUSERGROUPFILTER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAUserGroupFilter = new CAppTableIdentity(Mtd_BAUserGroupFilter, "idBAUserGroupFilter");
        public static readonly CAppTable Mtd_BAUserGroupCondition = new CAppTable(209, "BAUSERGROUPCONDITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAUserGroupCondition = new CAppTableIdentity(Mtd_BAUserGroupCondition, "idBAUserGroupCondition");
        public static readonly CAppTable Mtd_BAAuthConfiguration = new CAppTable(210, "BAAUTHCONFIGURATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAAuthConfiguration = new CAppTableIdentity(Mtd_BAAuthConfiguration, "idBAAuthConfiguration");
        public static readonly CAppTable Mtd_BAAuthConfigurationGroup = new CAppTable(211, "BAAUTHCONFIGURATIONGROUP");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAAuthConfigurationGroup = new CAppTableIdentity(Mtd_BAAuthConfigurationGroup, "idBAAuthConfigurationGroup");
        public static readonly CAppTable Mtd_BAAuthConfigurationRole = new CAppTable(212, "BAAUTHCONFIGURATIONROLE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAAuthConfigurationRole = new CAppTableIdentity(Mtd_BAAuthConfigurationRole, "idBAAuthConfigurationRole");
        /// <summary>
        /// ASYNCHWORKITEM and ASYNCHWIRETRY have no identity, whereas ASYNCHWORKITEMRUNNING further
        /// down has one, stored under its own table name.
        /// </summary>
        public static readonly CAppTable Dta_AsynchWorkitem = new CAppTable(213, "ASYNCHWORKITEM");
        public static readonly CAppTable Dta_AsynchWIRetry = new CAppTable(214, "ASYNCHWIRETRY");
        public static readonly CAppTable Mtd_UserFieldAttributeType = new CAppTable(215, "USERFIELDATTRIBUTETYPE");
        public static readonly CAppTableIdentity IdentCol_Mtd_UserFieldAttributeType = new CAppTableIdentity(Mtd_UserFieldAttributeType, "idUserFieldAttributeType");
        public static readonly CAppTable Typ_BAAuthObjectType = new CAppTable(216, "BAAUTHOBJECTTYPE");
        public static readonly CAppTable Typ_BAAuthWebPage = new CAppTable(217, "BAAUTHWEBPAGE");
        public static readonly CAppTable Mtd_UserFieldParameters = new CAppTable(218, "USERFIELDPARAMETERS");
        public static readonly CAppTableIdentity IdentCol_Mtd_UserFieldParameters = new CAppTableIdentity(Mtd_UserFieldParameters, "idUserFieldParameters");
        public static readonly CAppTable Mtd_WfeScheduledRange = new CAppTable(219, "WFESCHEDULEDRANGE");
        public static readonly CAppTableIdentity IdentCol_Mtd_WfeScheduledRange = new CAppTableIdentity(Mtd_WfeScheduledRange, "idWfeScheduledRange");
        public static readonly CAppTable Mtd_WfeScheduledTimeRange = new CAppTable(220, "WFESCHEDULEDTIMERANGE");
        public static readonly CAppTableIdentity IdentCol_Mtd_WfeScheduledTimeRange = new CAppTableIdentity(Mtd_WfeScheduledTimeRange, "idWfeScheduledTimeRange");
        public static readonly CAppTable Mtd_WfeScheduledJobs = new CAppTable(221, "WFESCHEDULEDJOBS");
        public static readonly CAppTableIdentity IdentCol_Mtd_WfeScheduledJobs = new CAppTableIdentity(Mtd_WfeScheduledJobs, "idWfeScheduledJobs");
        public static readonly CAppTable Mtd_CustomJob = new CAppTable(222, "CUSTOMJOB");
        /// <summary>
        /// "idJob" is also the column of IdentCol_Dta_Job. Both register, because
        /// AllIdentityColumnsByName is keyed by table ("JOB" and "CUSTOMJOB"), not by column. The
        /// same holds for "idJobStep", "idJobSchedule" and "idJobLog" just below.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_CustomJob = new CAppTableIdentity(Mtd_CustomJob, "idJob");
        public static readonly CAppTable Dta_CustomJobData = new CAppTable(223, "CUSTOMJOBDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_CustomJobData = new CAppTableIdentity(Dta_CustomJobData, "idJobData");
        public static readonly CAppTable Mtd_CustomJobStep = new CAppTable(224, "CUSTOMJOBSTEP");
        public static readonly CAppTableIdentity IdentCol_Mtd_CustomJobStep = new CAppTableIdentity(Mtd_CustomJobStep, "idJobStep");
        public static readonly CAppTable Mtd_CustomJobSchedule = new CAppTable(225, "CUSTOMJOBSCHEDULE");
        public static readonly CAppTableIdentity IdentCol_Mtd_CustomJobSchedule = new CAppTableIdentity(Mtd_CustomJobSchedule, "idJobSchedule");
        public static readonly CAppTable Log_CustomJobLog = new CAppTable(226, "CUSTOMJOBLOG");
        public static readonly CAppTableIdentity IdentCol_Log_CustomJobLog = new CAppTableIdentity(Log_CustomJobLog, "idJobLog");
        public static readonly CAppTable Dta_BAUserGroupUser = new CAppTable(227, "BAUSERGROUPUSER");
        public static readonly CAppTableIdentity IdentCol_Dta_BAUserGroupUser = new CAppTableIdentity(Dta_BAUserGroupUser, "idBAUserGroupUser");
        public static readonly CAppTable Dta_WfCaseUser = new CAppTable(228, "WFCASEUSER");
        public static readonly CAppTable Mtd_BAImplementationJS = new CAppTable(229, "BAIMPLEMENTATIONJS");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAImplementationJS = new CAppTableIdentity(Mtd_BAImplementationJS, "idImplementationJS");
        public static readonly CAppTable Typ_BAWPfilePath = new CAppTable(230, "BAWPFILEPATH");
        public static readonly CAppTable Mtd_BAWPFileTheme = new CAppTable(231, "BAWPFILETHEME");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAWPFileTheme = new CAppTableIdentity(Mtd_BAWPFileTheme, "idFileTheme");
        public static readonly CAppTable Typ_AuthenticationType = new CAppTable(232, "AUTHENTICATIONTYPE");
        public static readonly CAppTable Typ_AuthEventSubType = new CAppTable(233, "AUTHEVENTSUBTYPE");
        public static readonly CAppTable Typ_AuthEventType = new CAppTable(234, "AUTHEVENTTYPE");
        public static readonly CAppTable Log_AuthLog = new CAppTable(235, "AUTHLOG");
        public static readonly CAppTableIdentity IdentCol_Log_AuthLog = new CAppTableIdentity(Log_AuthLog, "idAuthLog");
        public static readonly CAppTable Mtd_AuthOption = new CAppTable(236, "AUTHOPTION");
        public static readonly CAppTableIdentity IdentCol_Mtd_AuthOption = new CAppTableIdentity(Mtd_AuthOption, "idAuthOption");
        public static readonly CAppTable Dta_UserAuth = new CAppTable(237, "USERAUTH");
        public static readonly CAppTableIdentity IdentCol_Dta_UserAuth = new CAppTableIdentity(Dta_UserAuth, "idUserAuth");
        public static readonly CAppTable Dta_UserPendingRequest = new CAppTable(238, "USERPENDINGREQUEST");
        public static readonly CAppTableIdentity IdentCol_Dta_UserPendingRequest = new CAppTableIdentity(Dta_UserPendingRequest, "idUserPendingRequest");
        public static readonly CAppTable Mtd_BizSequence = new CAppTable(239, "BIZSEQUENCE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BizSequence = new CAppTableIdentity(Mtd_BizSequence, "idSequence");
        public static readonly CAppTable Dta_BizSequenceValue = new CAppTable(240, "BIZSEQUENCEVALUE");
        public static readonly CAppTableIdentity IdentCol_Dta_BizSequenceValue = new CAppTableIdentity(Dta_BizSequenceValue, "idSequenceValue");
        public static readonly CAppTable Mtd_RadicationNumber = new CAppTable(241, "RADICATIONNUMBER");
        public static readonly CAppTableIdentity IdentCol_Mtd_RadicationNumber = new CAppTableIdentity(Mtd_RadicationNumber, "idRadicationNumber");
        public static readonly CAppTable Mtd_ExceptionTransition = new CAppTable(246, "EXCEPTIONTRANSITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_ExceptionTransition = new CAppTableIdentity(Mtd_ExceptionTransition, "idExceptionTransition");
        public static readonly CAppTable Typ_TransitionType = new CAppTable(247, "TRANSITIONTYPE");
        public static readonly CAppTable Mtd_TaskPrecondition = new CAppTable(248, "TASKPRECONDITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_TaskPrecondition = new CAppTableIdentity(Mtd_TaskPrecondition, "idTaskPrecondition");
        public static readonly CAppTable Mtd_EntitySchema = new CAppTable(249, "ENTITYSCHEMA");
        public static readonly CAppTableIdentity IdentCol_Mtd_EntitySchema = new CAppTableIdentity(Mtd_EntitySchema, "idEntitySchema");
        public static readonly CAppTable Mtd_EntitySchemaXsl = new CAppTable(250, "ENTITYSCHEMAXSL");
        public static readonly CAppTableIdentity IdentCol_Mtd_EntitySchemaXsl = new CAppTableIdentity(Mtd_EntitySchemaXsl, "idEntitySchemaXsl");
        public static readonly CAppTable Typ_BAAssignationLogType = new CAppTable(251, "BAASSIGNATIONLOGTYPE");
        public static readonly CAppTable Log_BAEntityFormLog = new CAppTable(252, "BAENTITYFORMLOG");
        public static readonly CAppTableIdentity IdentCol_Log_BAEntityFormLog = new CAppTableIdentity(Log_BAEntityFormLog, "idEntityFormLog");
        public static readonly CAppTable Mtd_LDAPConf = new CAppTable(253, "LDAPCONF");
        public static readonly CAppTableIdentity IdentCol_Mtd_LDAPConf = new CAppTableIdentity(Mtd_LDAPConf, "idLDAPConf");
        public static readonly CAppTable Typ_BABusinessParam = new CAppTable(254, "BABUSINESSPARAM");
        public static readonly CAppTable Mtd_BAEnvParameter = new CAppTable(255, "BAENVPARAMETER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParameter = new CAppTableIdentity(Mtd_BAEnvParameter, "idEnvParameter");
        public static readonly CAppTable Typ_BATestAssertionType = new CAppTable(256, "BATESTASSERTIONTYPE");
        public static readonly CAppTable Mtd_BasUser = new CAppTable(257, "BASUSER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BasUser = new CAppTableIdentity(Mtd_BasUser, "idBasUser");
        public static readonly CAppTable Mtd_BATestCase = new CAppTable(258, "BATESTCASE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATestCase = new CAppTableIdentity(Mtd_BATestCase, "idTestCase");
        public static readonly CAppTable Mtd_BATestAssertion = new CAppTable(259, "BATESTASSERTION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATestAssertion = new CAppTableIdentity(Mtd_BATestAssertion, "idAssertion");
        public static readonly CAppTable Mtd_BATestAssertionDetail = new CAppTable(260, "BATESTASSERTIONDETAIL");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATestAssertionDetail = new CAppTableIdentity(Mtd_BATestAssertionDetail, "idAssertionDetail");
        public static readonly CAppTable Mtd_BaTestCaseTask = new CAppTable(261, "BATESTCASETASK");
        public static readonly CAppTableIdentity IdentCol_Mtd_BaTestCaseTask = new CAppTableIdentity(Mtd_BaTestCaseTask, "idBaTestCaseTask");
        public static readonly CAppTable Mtd_BATestCaseTaskXML = new CAppTable(262, "BATESTCASETASKXML");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATestCaseTaskXML = new CAppTableIdentity(Mtd_BATestCaseTaskXML, "idTestCaseTaskXml");
        public static readonly CAppTable Mtd_BATestPath = new CAppTable(263, "BATESTPATH");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATestPath = new CAppTableIdentity(Mtd_BATestPath, "idBATestPath");
        public static readonly CAppTable Dta_BaTestWfCase = new CAppTable(264, "BATESTWFCASE");
        public static readonly CAppTableIdentity IdentCol_Dta_BaTestWfCase = new CAppTableIdentity(Dta_BaTestWfCase, "idBaTestWfCase");
        public static readonly CAppTable Typ_FormType = new CAppTable(265, "FORMTYPE");
        public static readonly CAppTable Mtd_BAEnvironment = new CAppTable(268, "BAENVIRONMENT");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvironment = new CAppTableIdentity(Mtd_BAEnvironment, "idBAEnvironment");
        public static readonly CAppTable Mtd_System = new CAppTable(270, "SYSTEM");
        public static readonly CAppTableIdentity IdentCol_Mtd_System = new CAppTableIdentity(Mtd_System, "idSystem");
        public static readonly CAppTable Mtd_BABusinessParamValue = new CAppTable(271, "BABUSINESSPARAMVALUE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BABusinessParamValue = new CAppTableIdentity(Mtd_BABusinessParamValue, "idBABusinessParamValue");
        public static readonly CAppTable Mtd_BAEnvParameterValue = new CAppTable(273, "BAENVPARAMETERVALUE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParameterValue = new CAppTableIdentity(Mtd_BAEnvParameterValue, "idEnvParameterValue");
        public static readonly CAppTable Typ_ClassType = new CAppTable(274, "CLASSTYPE");
        public static readonly CAppTable Mtd_DWMeasure = new CAppTable(275, "DWMEASURE");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWMeasure = new CAppTableIdentity(Mtd_DWMeasure, "idMeasure");
        public static readonly CAppTable Typ_DWEvaluationType = new CAppTable(276, "DWEVALUATIONTYPE");
        public static readonly CAppTable Mtd_DWReport = new CAppTable(277, "DWREPORT");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWReport = new CAppTableIdentity(Mtd_DWReport, "idReport");
        public static readonly CAppTable Mtd_DWMeasureQualifier = new CAppTable(278, "DWMEASUREQUALIFIER");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWMeasureQualifier = new CAppTableIdentity(Mtd_DWMeasureQualifier, "idMeasureQualifier");
        public static readonly CAppTable Mtd_BAScopeDef = new CAppTable(279, "BASCOPEDEF");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAScopeDef = new CAppTableIdentity(Mtd_BAScopeDef, "idScopeDef");
        public static readonly CAppTable Mtd_BAScopeItemDef = new CAppTable(280, "BASCOPEITEMDEF");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAScopeItemDef = new CAppTableIdentity(Mtd_BAScopeItemDef, "idScopeItemDef");
        public static readonly CAppTable Dta_BAFileUpload = new CAppTable(281, "BAFILEUPLOAD");
        public static readonly CAppTable Dta_BAFileCont = new CAppTable(282, "BAFILECONT");
        public static readonly CAppTable Dta_BAWIClosed = new CAppTable(283, "BAWICLOSED");
        public static readonly CAppTable Log_BAExtendedLog = new CAppTable(284, "BAEXTENDEDLOG");
        public static readonly CAppTableIdentity IdentCol_Log_BAExtendedLog = new CAppTableIdentity(Log_BAExtendedLog, "idExtendedLog");
        public static readonly CAppTable Log_BAXPathLog = new CAppTable(285, "BAXPATHLOG");
        public static readonly CAppTableIdentity IdentCol_Log_BAXPathLog = new CAppTableIdentity(Log_BAXPathLog, "idXPathLog");
        public static readonly CAppTable Dta_BAScope = new CAppTable(286, "BASCOPE");
        public static readonly CAppTable Mtd_BAVocabulary = new CAppTable(287, "BAVOCABULARY");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAVocabulary = new CAppTableIdentity(Mtd_BAVocabulary, "idBAVocabulary");
        public static readonly CAppTable Mtd_BADefinition = new CAppTable(288, "BADEFINITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADefinition = new CAppTableIdentity(Mtd_BADefinition, "idBADefinition");
        public static readonly CAppTable Dta_BAWPQuery = new CAppTable(289, "BAWPQUERY");
        public static readonly CAppTableIdentity IdentCol_Dta_BAWPQuery = new CAppTableIdentity(Dta_BAWPQuery, "idBAWPQuery");
        public static readonly CAppTable Dta_BAWPQueryBusinessData = new CAppTable(290, "BAWPQUERYBUSINESSDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BAWPQueryBusinessData = new CAppTableIdentity(Dta_BAWPQueryBusinessData, "idBAWPQueryBusinessData");
        public static readonly CAppTable Dta_BAWPQueryProcessData = new CAppTable(291, "BAWPQUERYPROCESSDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BAWPQueryProcessData = new CAppTableIdentity(Dta_BAWPQueryProcessData, "idBAWPQueryProcessData");
        public static readonly CAppTable Dta_BAWPFolder = new CAppTable(292, "BAWPFOLDER");
        public static readonly CAppTableIdentity IdentCol_Dta_BAWPFolder = new CAppTableIdentity(Dta_BAWPFolder, "idBAWPFolder");
        public static readonly CAppTable Dta_BAWPFolderCase = new CAppTable(293, "BAWPFOLDERCASE");
        public static readonly CAppTableIdentity IdentCol_Dta_BAWPFolderCase = new CAppTableIdentity(Dta_BAWPFolderCase, "idBAWPFolderCase");
        public static readonly CAppTable Dta_DWKpi = new CAppTable(294, "DWKPI");
        public static readonly CAppTableIdentity IdentCol_Dta_DWKpi = new CAppTableIdentity(Dta_DWKpi, "idKpi");
        public static readonly CAppTable Dta_DWKpiContext = new CAppTable(295, "DWKPICONTEXT");
        public static readonly CAppTableIdentity IdentCol_Dta_DWKpiContext = new CAppTableIdentity(Dta_DWKpiContext, "idKpiContext");
        public static readonly CAppTable Mtd_BAPolicy = new CAppTable(296, "BAPOLICY");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPolicy = new CAppTableIdentity(Mtd_BAPolicy, "idBAPolicy");
        public static readonly CAppTable Mtd_BAPolicyRule = new CAppTable(297, "BAPOLICYRULE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPolicyRule = new CAppTableIdentity(Mtd_BAPolicyRule, "idBAPolicyRule");
        public static readonly CAppTable Mtd_BAPRuleCode = new CAppTable(298, "BAPRULECODE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPRuleCode = new CAppTableIdentity(Mtd_BAPRuleCode, "idBAPRuleCode");
        public static readonly CAppTable Dta_BAGACube = new CAppTable(299, "BAGACUBE");
        public static readonly CAppTableIdentity IdentCol_Dta_BAGACube = new CAppTableIdentity(Dta_BAGACube, "idCube");
        public static readonly CAppTable Dta_BAGADimension = new CAppTable(300, "BAGADIMENSION");
        public static readonly CAppTableIdentity IdentCol_Dta_BAGADimension = new CAppTableIdentity(Dta_BAGADimension, "idDimension");
        public static readonly CAppTable Dta_BAGAMeasure = new CAppTable(301, "BAGAMEASURE");
        public static readonly CAppTableIdentity IdentCol_Dta_BAGAMeasure = new CAppTableIdentity(Dta_BAGAMeasure, "idMeasure");
        public static readonly CAppTable Dta_BAGAMeasureAggregate = new CAppTable(302, "BAGAMEASUREAGGREGATE");
        public static readonly CAppTableIdentity IdentCol_Dta_BAGAMeasureAggregate = new CAppTableIdentity(Dta_BAGAMeasureAggregate, "idMeasureAggregate");
        public static readonly CAppTable Dta_BAGADimensionFilter = new CAppTable(303, "BAGADIMENSIONFILTER");
        public static readonly CAppTableIdentity IdentCol_Dta_BAGADimensionFilter = new CAppTableIdentity(Dta_BAGADimensionFilter, "idDimensionFilter");
        public static readonly CAppTable Dta_StoredQueryUser = new CAppTable(304, "STOREDQUERYUSER");
        public static readonly CAppTableIdentity IdentCol_Dta_StoredQueryUser = new CAppTableIdentity(Dta_StoredQueryUser, "idStoredQueryUser");
        public static readonly CAppTable Dta_StoredQueryGroup = new CAppTable(305, "STOREDQUERYGROUP");
        public static readonly CAppTableIdentity IdentCol_Dta_StoredQueryGroup = new CAppTableIdentity(Dta_StoredQueryGroup, "idStoredQueryGroup");
        public static readonly CAppTable Mtd_BARepConfiguration = new CAppTable(306, "BAREPCONFIGURATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BARepConfiguration = new CAppTableIdentity(Mtd_BARepConfiguration, "idReplication");
        public static readonly CAppTable Mtd_BARepSchedule = new CAppTable(307, "BAREPSCHEDULE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BARepSchedule = new CAppTableIdentity(Mtd_BARepSchedule, "idRepSchedule");
        public static readonly CAppTable Dta_BARepData = new CAppTable(308, "BAREPDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BARepData = new CAppTableIdentity(Dta_BARepData, "idRepData");
        public static readonly CAppTable Log_BARepLog = new CAppTable(309, "BAREPLOG");
        public static readonly CAppTableIdentity IdentCol_Log_BARepLog = new CAppTableIdentity(Log_BARepLog, "idRepLog");
        public static readonly CAppTable Mtd_BAWPTheme = new CAppTable(310, "BAWPTHEME");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAWPTheme = new CAppTableIdentity(Mtd_BAWPTheme, "idTheme");
        public static readonly CAppTable Mtd_BATestCaseExecution = new CAppTable(311, "BATESTCASEEXECUTION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATestCaseExecution = new CAppTableIdentity(Mtd_BATestCaseExecution, "idTestCaseExecution");
        public static readonly CAppTable Typ_BARuleCategory = new CAppTable(312, "BARULECATEGORY");
        public static readonly CAppTable Typ_BADplEnvOption = new CAppTable(313, "BADPLENVOPTION");
        public static readonly CAppTable Mtd_BADplProdBaseline = new CAppTable(314, "BADPLPRODBASELINE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplProdBaseline = new CAppTableIdentity(Mtd_BADplProdBaseline, "idProdBaseline");
        public static readonly CAppTable Dta_BADplProdBaselineData = new CAppTable(315, "BADPLPRODBASELINEDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplProdBaselineData = new CAppTableIdentity(Dta_BADplProdBaselineData, "idProdBaselineData");
        public static readonly CAppTable Mtd_BADplDevBaseline = new CAppTable(316, "BADPLDEVBASELINE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplDevBaseline = new CAppTableIdentity(Mtd_BADplDevBaseline, "idDevBaseline");
        public static readonly CAppTable Dta_BADplDevBaselineData = new CAppTable(317, "BADPLDEVBASELINEDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplDevBaselineData = new CAppTableIdentity(Dta_BADplDevBaselineData, "idDevBaselineData");
        public static readonly CAppTable Mtd_BADplProdToDevRebase = new CAppTable(318, "BADPLPRODTODEVREBASE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplProdToDevRebase = new CAppTableIdentity(Mtd_BADplProdToDevRebase, "idProdToDevRebase");
        public static readonly CAppTable Dta_BADplProdToDevRebaseData = new CAppTable(319, "BADPLPRODTODEVREBASEDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplProdToDevRebaseData = new CAppTableIdentity(Dta_BADplProdToDevRebaseData, "idProdToDevRebaseData");
        public static readonly CAppTable Mtd_BADplProdToDevMerge = new CAppTable(320, "BADPLPRODTODEVMERGE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplProdToDevMerge = new CAppTableIdentity(Mtd_BADplProdToDevMerge, "idProdToDevMerge");
        public static readonly CAppTable Dta_BADplProdToDevMergeData = new CAppTable(321, "BADPLPRODTODEVMERGEDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplProdToDevMergeData = new CAppTableIdentity(Dta_BADplProdToDevMergeData, "idProdToDevMergeData");
        public static readonly CAppTable Mtd_BADplyPackage = new CAppTable(322, "BADPLYPACKAGE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplyPackage = new CAppTableIdentity(Mtd_BADplyPackage, "idDeploymentPackage");
        public static readonly CAppTable Dta_BADplyPackageData = new CAppTable(323, "BADPLYPACKAGEDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplyPackageData = new CAppTableIdentity(Dta_BADplyPackageData, "idDeploymentPackageData");
        public static readonly CAppTable Mtd_BADplDevToProdDeliver = new CAppTable(324, "BADPLDEVTOPRODDELIVER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplDevToProdDeliver = new CAppTableIdentity(Mtd_BADplDevToProdDeliver, "idDevToProdDeliver");
        public static readonly CAppTable Dta_BADplDevToProdDeliverData = new CAppTable(325, "BADPLDEVTOPRODDELIVERDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplDevToProdDeliverData = new CAppTableIdentity(Dta_BADplDevToProdDeliverData, "idDevToProdDeliverData");
        public static readonly CAppTable Dta_BADplyDataBlobs = new CAppTable(326, "BADPLYDATABLOBS");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplyDataBlobs = new CAppTableIdentity(Dta_BADplyDataBlobs, "idDplyDataBlob");
        public static readonly CAppTable Mtd_BaDplyConfig = new CAppTable(327, "BADPLYCONFIG");
        public static readonly CAppTableIdentity IdentCol_Mtd_BaDplyConfig = new CAppTableIdentity(Mtd_BaDplyConfig, "idBaDplyConfig");
        public static readonly CAppTable Mtd_BADecisionTable = new CAppTable(328, "BADECISIONTABLE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADecisionTable = new CAppTableIdentity(Mtd_BADecisionTable, "idBADecisionTable");
        public static readonly CAppTable Dta_DWUserSemaphore = new CAppTable(329, "DWUSERSEMAPHORE");
        public static readonly CAppTableIdentity IdentCol_Dta_DWUserSemaphore = new CAppTableIdentity(Dta_DWUserSemaphore, "idUserSemaphore");
        public static readonly CAppTable Dta_WorkingTimeUserData = new CAppTable(330, "WORKINGTIMEUSERDATA");
        /// <summary>
        /// Shares "idWorkingTimeData" with WORKINGTIMEDATA. Keyed by table, the two identities stay
        /// apart, and CreateEntityAppTableIdentity("WORKINGTIMEUSERDATA", "idWorkingTimeData")
        /// returns this one.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Dta_WorkingTimeUserData = new CAppTableIdentity(Dta_WorkingTimeUserData, "idWorkingTimeData");
        public static readonly CAppTable Typ_FactLogOpType = new CAppTable(331, "FACTLOGOPTYPE");
        public static readonly CAppTable Log_FactLog = new CAppTable(332, "FACTLOG");
        public static readonly CAppTableIdentity IdentCol_Log_FactLog = new CAppTableIdentity(Log_FactLog, "idFactLog");
        public static readonly CAppTable Mtd_BAEnvParamEntityEx = new CAppTable(335, "BAENVPARAMENTITYEX");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamEntityEx = new CAppTableIdentity(Mtd_BAEnvParamEntityEx, "idEnvParamEntityEx");
        public static readonly CAppTable Mtd_BAEnvParamValueEntityEx = new CAppTable(336, "BAENVPARAMVALUEENTITYEX");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamValueEntityEx = new CAppTableIdentity(Mtd_BAEnvParamValueEntityEx, "idEnvParamValueEntityEx");
        public static readonly CAppTable Dta_SecuentialAssig = new CAppTable(337, "SECUENTIALASSIG");
        public static readonly CAppTable Log_BAPolicyChanges = new CAppTable(338, "BAPOLICYCHANGES");
        public static readonly CAppTableIdentity IdentCol_Log_BAPolicyChanges = new CAppTableIdentity(Log_BAPolicyChanges, "idBAPolicyChanges");
        public static readonly CAppTable Mtd_EntityBizKey = new CAppTable(339, "ENTITYBIZKEY");
        public static readonly CAppTableIdentity IdentCol_Mtd_EntityBizKey = new CAppTableIdentity(Mtd_EntityBizKey, "idEntityBizKey");
        public static readonly CAppTable Mtd_BAPolicyVersion = new CAppTable(340, "BAPOLICYVERSION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPolicyVersion = new CAppTableIdentity(Mtd_BAPolicyVersion, "idBAPolicyVersion");
        public static readonly CAppTable Mtd_BAErrorCode = new CAppTable(342, "BAERRORCODE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAErrorCode = new CAppTableIdentity(Mtd_BAErrorCode, "idErrorCode");
        public static readonly CAppTable Mtd_BAPool = new CAppTable(343, "BAPOOL");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPool = new CAppTableIdentity(Mtd_BAPool, "idPool");
        public static readonly CAppTable Typ_BAInterfaceType = new CAppTable(344, "BAINTERFACETYPE");
        public static readonly CAppTable Mtd_BAInterface = new CAppTable(345, "BAINTERFACE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAInterface = new CAppTableIdentity(Mtd_BAInterface, "idInterface");
        public static readonly CAppTable Mtd_BAEnvParamInt = new CAppTable(346, "BAENVPARAMINT");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamInt = new CAppTableIdentity(Mtd_BAEnvParamInt, "idEnvParamInt");
        public static readonly CAppTable Mtd_BAEnvParamValueInt = new CAppTable(347, "BAENVPARAMVALUEINT");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamValueInt = new CAppTableIdentity(Mtd_BAEnvParamValueInt, "idEnvParamValueInt");
        public static readonly CAppTable Mtd_BAInterfaceInstance = new CAppTable(348, "BAINTERFACEINSTANCE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAInterfaceInstance = new CAppTableIdentity(Mtd_BAInterfaceInstance, "idInterfaceInstance");
        public static readonly CAppTable Mtd_Provider = new CAppTable(349, "PROVIDER");
        public static readonly CAppTableIdentity IdentCol_Mtd_Provider = new CAppTableIdentity(Mtd_Provider, "idProvider");
        public static readonly CAppTable Mtd_BAEnvParamProvider = new CAppTable(350, "BAENVPARAMPROVIDER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamProvider = new CAppTableIdentity(Mtd_BAEnvParamProvider, "idEnvParamProvider");
        public static readonly CAppTable Mtd_BAEnvParamValueProvider = new CAppTable(351, "BAENVPARAMVALUEPROVIDER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamValueProvider = new CAppTableIdentity(Mtd_BAEnvParamValueProvider, "idEnvParamValueProvider");
        public static readonly CAppTable Typ_TaskSubType = new CAppTable(352, "TASKSUBTYPE");
        public static readonly CAppTable Dta_BADependenciesCache = new CAppTable(353, "BADEPENDENCIESCACHE");
        public static readonly CAppTableIdentity IdentCol_Dta_BADependenciesCache = new CAppTableIdentity(Dta_BADependenciesCache, "idDependenciesCache");
        public static readonly CAppTable Dta_BADependenciesCacheDetail = new CAppTable(354, "BADEPENDENCIESCACHEDETAIL");
        public static readonly CAppTableIdentity IdentCol_Dta_BADependenciesCacheDetail = new CAppTableIdentity(Dta_BADependenciesCacheDetail, "idDependenciesCacheDetail");
        public static readonly CAppTable Mtd_DWDimension = new CAppTable(355, "DWDIMENSION");
        /// <summary>
        /// "idDimension" is also the column for BAGADIMENSION above and GRDIMENSION below. A lookup
        /// by column alone would be ambiguous; the table-name key keeps the three apart.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_DWDimension = new CAppTableIdentity(Mtd_DWDimension, "idDimension");
        public static readonly CAppTable Mtd_DWDimensionContext = new CAppTable(356, "DWDIMENSIONCONTEXT");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWDimensionContext = new CAppTableIdentity(Mtd_DWDimensionContext, "idDimensionContext");
        public static readonly CAppTable Dta_UserOrg = new CAppTable(357, "USERORG");
        public static readonly CAppTable Dta_JobRunning = new CAppTable(360, "JOBRUNNING");
        public static readonly CAppTableIdentity IdentCol_Dta_JobRunning = new CAppTableIdentity(Dta_JobRunning, "idJobRunning");
        public static readonly CAppTable Dta_CustomJobRunning = new CAppTable(361, "CUSTOMJOBRUNNING");
        /// <summary>
        /// "idJobRunning" is also the column of JOBRUNNING above; the two identities are told apart
        /// by their table keys.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Dta_CustomJobRunning = new CAppTableIdentity(Dta_CustomJobRunning, "idJobRunning");
        public static readonly CAppTable Dta_AsynchWorkitemRunning = new CAppTable(362, "ASYNCHWORKITEMRUNNING");
        public static readonly CAppTableIdentity IdentCol_Dta_AsynchWorkitemRunning = new CAppTableIdentity(Dta_AsynchWorkitemRunning, "idAsynchWorkitemRunning");
        public static readonly CAppTable Typ_SchedRunningState = new CAppTable(363, "SCHEDRUNNINGSTATE");
        public static readonly CAppTable Mtd_BATimeZone = new CAppTable(364, "BATIMEZONE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BATimeZone = new CAppTableIdentity(Mtd_BATimeZone, "idBATimeZone");
        public static readonly CAppTable Mtd_BAVContext = new CAppTable(365, "BAVCONTEXT");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAVContext = new CAppTableIdentity(Mtd_BAVContext, "idBAVContext");
        public static readonly CAppTable Mtd_BAPrecondition = new CAppTable(366, "BAPRECONDITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPrecondition = new CAppTableIdentity(Mtd_BAPrecondition, "idBAPrecondition");
        public static readonly CAppTable Mtd_BAPRuleTable = new CAppTable(367, "BAPRULETABLE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPRuleTable = new CAppTableIdentity(Mtd_BAPRuleTable, "idBAPRuleTable");
        public static readonly CAppTable Mtd_BAPolicyItem = new CAppTable(368, "BAPOLICYITEM");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPolicyItem = new CAppTableIdentity(Mtd_BAPolicyItem, "idBAPolicyItem");
        public static readonly CAppTable Mtd_BAPolicyItemContext = new CAppTable(369, "BAPOLICYITEMCONTEXT");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPolicyItemContext = new CAppTableIdentity(Mtd_BAPolicyItemContext, "idBAPolicyItemContext");
        public static readonly CAppTable Mtd_BAPDocumentation = new CAppTable(370, "BAPDOCUMENTATION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPDocumentation = new CAppTableIdentity(Mtd_BAPDocumentation, "idBAPDocumentation");
        public static readonly CAppTable Dta_BAUsersActivity = new CAppTable(371, "BAUSERSACTIVITY");
        public static readonly CAppTable Mtd_BAEnvParamIntFlags = new CAppTable(372, "BAENVPARAMINTFLAGS");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamIntFlags = new CAppTableIdentity(Mtd_BAEnvParamIntFlags, "idEnvParamIntFlags");
        public static readonly CAppTable Mtd_DWReportMeasure = new CAppTable(373, "DWREPORTMEASURE");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWReportMeasure = new CAppTableIdentity(Mtd_DWReportMeasure, "idReportMeasure");
        public static readonly CAppTable Mtd_DWReportTab = new CAppTable(374, "DWREPORTTAB");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWReportTab = new CAppTableIdentity(Mtd_DWReportTab, "idReportTab");
        public static readonly CAppTable Mtd_DWTabSlicer = new CAppTable(375, "DWTABSLICER");
        public static readonly CAppTableIdentity IdentCol_Mtd_DWTabSlicer = new CAppTableIdentity(Mtd_DWTabSlicer, "idTabSlicer");
        public static readonly CAppTable Dta_BAUserDefaultWfClass = new CAppTable(376, "BAUSERDEFAULTWFCLASS");
        public static readonly CAppTable Mtd_BAEnvParamProviderFlags = new CAppTable(377, "BAENVPARAMPROVIDERFLAGS");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamProviderFlags = new CAppTableIdentity(Mtd_BAEnvParamProviderFlags, "idEnvParamProviderFlags");
        public static readonly CAppTable Mtd_BAEnvParamEntityExFlags = new CAppTable(378, "BAENVPARAMENTITYEXFLAGS");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAEnvParamEntityExFlags = new CAppTableIdentity(Mtd_BAEnvParamEntityExFlags, "idEnvParamEntityExFlags");
        public static readonly CAppTable Mtd_LgEntityData = new CAppTable(379, "LGENTITYDATA");
        public static readonly CAppTableIdentity IdentCol_Mtd_LgEntityData = new CAppTableIdentity(Mtd_LgEntityData, "idLgEntityData");
        public static readonly CAppTable Mtd_LgEntityMetadata = new CAppTable(380, "LGENTITYMETADATA");
        public static readonly CAppTableIdentity IdentCol_Mtd_LgEntityMetadata = new CAppTableIdentity(Mtd_LgEntityMetadata, "idLgEntityMetadata");
        public static readonly CAppTable Mtd_LgLanguage = new CAppTable(381, "LGLANGUAGE");
        public static readonly CAppTableIdentity IdentCol_Mtd_LgLanguage = new CAppTableIdentity(Mtd_LgLanguage, "idLgLanguage");
        public static readonly CAppTable Mtd_LgMdData = new CAppTable(382, "LGMDDATA");
        public static readonly CAppTableIdentity IdentCol_Mtd_LgMdData = new CAppTableIdentity(Mtd_LgMdData, "idLgMdData");
        public static readonly CAppTable Typ_LgMetadata = new CAppTable(383, "LGMETADATA");
        public static readonly CAppTable Mtd_LgResource = new CAppTable(384, "LGRESOURCE");
        public static readonly CAppTableIdentity IdentCol_Mtd_LgResource = new CAppTableIdentity(Mtd_LgResource, "idLgResource");
        public static readonly CAppTable Mtd_LgResourceData = new CAppTable(385, "LGRESOURCEDATA");
        public static readonly CAppTableIdentity IdentCol_Mtd_LgResourceData = new CAppTableIdentity(Mtd_LgResourceData, "idLgResourceData");
        public static readonly CAppTable Dta_BAReturnURL = new CAppTable(386, "BARETURNURL");
        public static readonly CAppTableIdentity IdentCol_Dta_BAReturnURL = new CAppTableIdentity(Dta_BAReturnURL, "idBAReturnURL");
        public static readonly CAppTable Typ_UserAuthHistory = new CAppTable(387, "USERAUTHHISTORY");
        /// <summary>
        /// A Typ_ table that has an identity, so nothing ties the prefix to whether an IdentCol_
        /// field exists. Its identity field name still follows the pattern of IdentCol_ plus the
        /// full table field name.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Typ_UserAuthHistory = new CAppTableIdentity(Typ_UserAuthHistory, "idUserAuthHistiory");
        public static readonly CAppTable Dta_FormMD = new CAppTable(388, "FORMMD");
        public static readonly CAppTable Dta_AsyncState = new CAppTable(389, "ASYNCSTATE");
        public static readonly CAppTable Dta_BAGeneratorTable = new CAppTable(390, "BAGENERATORTABLE");
        public static readonly CAppTableIdentity IdentCol_Dta_BAGeneratorTable = new CAppTableIdentity(Dta_BAGeneratorTable, "idBAGeneratorTable");
        public static readonly CAppTable Dta_BAScopeLog = new CAppTable(391, "BASCOPELOG");
        public static readonly CAppTable Mtd_BizLetterBinding = new CAppTable(392, "BIZLETTERBINDING");
        public static readonly CAppTableIdentity IdentCol_Mtd_BizLetterBinding = new CAppTableIdentity(Mtd_BizLetterBinding, "idBizLetterBinding");
        public static readonly CAppTable Mtd_BizLetterCondition = new CAppTable(393, "BIZLETTERCONDITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BizLetterCondition = new CAppTableIdentity(Mtd_BizLetterCondition, "idBizLetterCondition");
        public static readonly CAppTable Mtd_MessageTemplateBinding = new CAppTable(394, "MESSAGETEMPLATEBINDING");
        public static readonly CAppTableIdentity IdentCol_Mtd_MessageTemplateBinding = new CAppTableIdentity(Mtd_MessageTemplateBinding, "idMessageTemplateBinding");
        public static readonly CAppTable Mtd_MessageTemplateCondition = new CAppTable(395, "MESSAGETEMPLATECONDITION");
        public static readonly CAppTableIdentity IdentCol_Mtd_MessageTemplateCondition = new CAppTableIdentity(Mtd_MessageTemplateCondition, "idMessageTemplateCondition");
        public static readonly CAppTable Mtd_GrDimension = new CAppTable(401, "GRDIMENSION");
        public static readonly CAppTableIdentity IdentCol_Mtd_GrDimension = new CAppTableIdentity(Mtd_GrDimension, "idDimension");
        public static readonly CAppTable Dta_BATrace = new CAppTable(402, "BATRACE");
        public static readonly CAppTableIdentity IdentCol_Dta_BATrace = new CAppTableIdentity(Dta_BATrace, "idBATrace");
        public static readonly CAppTable Typ_BAScheduleObjType = new CAppTable(403, "BASCHEDULEOBJTYPE");
        public static readonly CAppTable Log_BAScheduleLog = new CAppTable(404, "BASCHEDULELOG");
        public static readonly CAppTableIdentity IdentCol_Log_BAScheduleLog = new CAppTableIdentity(Log_BAScheduleLog, "idSchedLog");
        public static readonly CAppTable Dta_BAScheduleData = new CAppTable(405, "BASCHEDULEDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BAScheduleData = new CAppTableIdentity(Dta_BAScheduleData, "idSchedData");
        public static readonly CAppTable Mtd_BASchedule = new CAppTable(406, "BASCHEDULE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BASchedule = new CAppTableIdentity(Mtd_BASchedule, "idSchedule");
        public static readonly CAppTable Dta_BAMacroWizard = new CAppTable(407, "BAMACROWIZARD");
        public static readonly CAppTableIdentity IdentCol_Dta_BAMacroWizard = new CAppTableIdentity(Dta_BAMacroWizard, "idMacroWizard");
        public static readonly CAppTable Mtd_BAInterfaceParams = new CAppTable(408, "BAINTERFACEPARAMS");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAInterfaceParams = new CAppTableIdentity(Mtd_BAInterfaceParams, "idInterfaceParams");
        public static readonly CAppTable Mtd_BAInterfaceError = new CAppTable(409, "BAINTERFACEERROR");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAInterfaceError = new CAppTableIdentity(Mtd_BAInterfaceError, "idInterfaceError");
        /// <summary>
        /// The table string contains an underscore. Keys are compared ordinally, so the underscore
        /// must be passed as written, while letter case may differ.
        /// </summary>
        public static readonly CAppTable Mtd_BAWfClass_Entity = new CAppTable(410, "BAWFCLASS_ENTITY");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAWfClass_Entity = new CAppTableIdentity(Mtd_BAWfClass_Entity, "idWfClassEntity");
        public static readonly CAppTable Mtd_BACaseNote = new CAppTable(411, "BACASENOTE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BACaseNote = new CAppTableIdentity(Mtd_BACaseNote, "idBACaseNote");
        public static readonly CAppTable Typ_GrReportSet = new CAppTable(412, "GRREPORTSET");
        public static readonly CAppTable Typ_GrDate_Offset_Type = new CAppTable(413, "GRDATE_OFFSET_TYPE");
        public static readonly CAppTable Dta_GrUserQuery = new CAppTable(414, "GRUSERQUERY");
        public static readonly CAppTableIdentity IdentCol_Dta_GrUserQuery = new CAppTableIdentity(Dta_GrUserQuery, "idQuery");
        public static readonly CAppTable Dta_GrCustomPhase = new CAppTable(415, "GRCUSTOMPHASE");
        public static readonly CAppTableIdentity IdentCol_Dta_GrCustomPhase = new CAppTableIdentity(Dta_GrCustomPhase, "idCustomPhase");
        public static readonly CAppTable Dta_GrPhaseInstance = new CAppTable(416, "GRPHASEINSTANCE");
        public static readonly CAppTableIdentity IdentCol_Dta_GrPhaseInstance = new CAppTableIdentity(Dta_GrPhaseInstance, "idPhaseInstance");
        public static readonly CAppTable Mtd_BACollabFolder = new CAppTable(417, "BACOLLABFOLDER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BACollabFolder = new CAppTableIdentity(Mtd_BACollabFolder, "idCollabFolder");
        public static readonly CAppTable Mtd_BACollabProcess = new CAppTable(418, "BACOLLABPROCESS");
        public static readonly CAppTableIdentity IdentCol_Mtd_BACollabProcess = new CAppTableIdentity(Mtd_BACollabProcess, "idCollabProcess");
        public static readonly CAppTable Mtd_BACollabDiagram = new CAppTable(419, "BACOLLABDIAGRAM");
        public static readonly CAppTableIdentity IdentCol_Mtd_BACollabDiagram = new CAppTableIdentity(Mtd_BACollabDiagram, "idCollabDiagram");
        public static readonly CAppTable Typ_BAUnicodeException = new CAppTable(420, "BAUNICODEEXCEPTION");
        public static readonly CAppTable Mtd_BAFarmNode = new CAppTable(421, "BAFARMNODE");
        /// <summary>
        /// The column is written with a capital I. CreateEntityAppTableIdentity compares columns
        /// ignoring case, so "idBAFarmNode" matches and returns this identity instead of throwing.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Mtd_BAFarmNode = new CAppTableIdentity(Mtd_BAFarmNode, "IdBAFarmNode");
        public static readonly CAppTable Mtd_BAWfClassQueryForm = new CAppTable(422, "BAWFCLASSQUERYFORM");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAWfClassQueryForm = new CAppTableIdentity(Mtd_BAWfClassQueryForm, "idBAWfClassQueryForm");
        public static readonly CAppTable Dta_BAFileUplog = new CAppTable(423, "BAFILEUPLOG");
        public static readonly CAppTableIdentity IdentCol_Dta_BAFileUplog = new CAppTableIdentity(Dta_BAFileUplog, "idBAFileUplog");
        public static readonly CAppTable Mtd_BAPresAction = new CAppTable(424, "BAPRESACTION");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAPresAction = new CAppTableIdentity(Mtd_BAPresAction, "idPresAction");
        public static readonly CAppTable Mtd_BAExtAttValue = new CAppTable(425, "BAEXTATTVALUE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAExtAttValue = new CAppTableIdentity(Mtd_BAExtAttValue, "idExtAttValue");
        public static readonly CAppTable Mtd_BAProject = new CAppTable(426, "BAPROJECT");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAProject = new CAppTableIdentity(Mtd_BAProject, "idProject");
        /// <summary>
        /// From here, ids are declared out of numeric order (444, 440, 438, 442, 443, 439, 437,
        /// 441). The lookups are keyed by name and fill no ordered structure, so declaration order
        /// matters only for the identity-after-table rule.
        /// </summary>
        public static readonly CAppTable Mtd_BAECMAttrib = new CAppTable(444, "BAECMATTRIB");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMAttrib = new CAppTableIdentity(Mtd_BAECMAttrib, "idBAECMATTRIB");
        public static readonly CAppTable Mtd_BAECMFolder = new CAppTable(440, "BAECMFOLDER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMFolder = new CAppTableIdentity(Mtd_BAECMFolder, "idBAECMFOLDER");
        public static readonly CAppTable Mtd_BAECMFolderParameter = new CAppTable(438, "BAECMFOLDERPARAMETER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMFolderParameter = new CAppTableIdentity(Mtd_BAECMFolderParameter, "idBAFolderParameter");
        public static readonly CAppTable Mtd_BAECMFolderParameterValue = new CAppTable(442, "BAECMFOLDERPARAMETERVALUE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMFolderParameterValue = new CAppTableIdentity(Mtd_BAECMFolderParameterValue, "idBAECMFOLDERPARAMETERVALUE");
        public static readonly CAppTable Mtd_BAECMMetadata = new CAppTable(443, "BAECMMETADATA");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMMetadata = new CAppTableIdentity(Mtd_BAECMMetadata, "idBAECMMETADATA");
        public static readonly CAppTable Mtd_BAECMRepository = new CAppTable(439, "BAECMREPOSITORY");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMRepository = new CAppTableIdentity(Mtd_BAECMRepository, "idBAECMREPOSITORY");
        public static readonly CAppTable Mtd_BAECMRepParameter = new CAppTable(437, "BAECMREPPARAMETER");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMRepParameter = new CAppTableIdentity(Mtd_BAECMRepParameter, "idBARepParameter");
        public static readonly CAppTable Mtd_BAECMRepParameterValue = new CAppTable(441, "BAECMREPPARAMETERVALUE");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAECMRepParameterValue = new CAppTableIdentity(Mtd_BAECMRepParameterValue, "idBAECMREPPARAMETERVALUE");
        /// <summary>
        /// Id 447 comes before 445 and 446, which are declared next; order among tables carries no
        /// meaning for the lookups.
        /// </summary>
        public static readonly CAppTable Dta_GrUserDimension = new CAppTable(447, "GRUSERDIMENSION");
        public static readonly CAppTableIdentity IdentCol_Dta_GrUserDimension = new CAppTableIdentity(Dta_GrUserDimension, "idUserDimension");
        public static readonly CAppTable Mtd_BAMultiInstanceProperty = new CAppTable(445, "BAMULTIINSTANCEPROPERTY");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAMultiInstanceProperty = new CAppTableIdentity(Mtd_BAMultiInstanceProperty, "idMultiInstanceProperty");
        public static readonly CAppTable Mtd_BAMultiInstanceGroup = new CAppTable(446, "BAMULTIINSTANCEGROUP");
        public static readonly CAppTableIdentity IdentCol_Mtd_BAMultiInstanceGroup = new CAppTableIdentity(Mtd_BAMultiInstanceGroup, "idMultiInstanceGroup");
        public static readonly CAppTable Mtd_BADplTemplateImportLog = new CAppTable(450, "BADPLTEMPLATEIMPORTLOG");
        public static readonly CAppTableIdentity IdentCol_Mtd_BADplTemplateImportLog = new CAppTableIdentity(Mtd_BADplTemplateImportLog, "idTemplateImportLog");
        public static readonly CAppTable Dta_BADplTemplateImportLogData = new CAppTable(451, "BADPLTEMPLATEIMPORTLOGDATA");
        public static readonly CAppTableIdentity IdentCol_Dta_BADplTemplateImportLogData = new CAppTableIdentity(Dta_BADplTemplateImportLogData, "idTemplateImportLogData");
        /// <summary>
        /// BACASEACCESSOPEN and BACASEACCESS both name their column "idCaseAccess". Each identity
        /// is stored under its own table, so CreateEntityAppTableIdentity("BACASEACCESS",
        /// "idCaseAccess") returns IdentCol_Dta_BACaseAccess, not the OPEN one.
        /// </summary>
        public static readonly CAppTable Dta_BACaseAccessOpen = new CAppTable(458, "BACASEACCESSOPEN");
        public static readonly CAppTableIdentity IdentCol_Dta_BACaseAccessOpen = new CAppTableIdentity(Dta_BACaseAccessOpen, "idCaseAccess");
        public static readonly CAppTable Dta_BACaseAccess = new CAppTable(459, "BACASEACCESS");
        public static readonly CAppTableIdentity IdentCol_Dta_BACaseAccess = new CAppTableIdentity(Dta_BACaseAccess, "idCaseAccess");
        public static readonly CAppTable Typ_BACaseAccessType = new CAppTable(460, "BACASEACCESSTYPE");
        /// <summary>
        /// The column "caType" sits on a Typ_ table; like "rdrType" above, nothing here requires an
        /// "id" form.
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Typ_BACaseAccessType = new CAppTableIdentity(Typ_BACaseAccessType, "caType");
        /// <summary>
        /// Last catalogue table. A new table goes in as a static readonly CAppTable field with a
        /// name unique ignoring case, optionally followed by its IdentCol_ field; the reflection
        /// scans pick both up with no registration code.
        /// </summary>
        public static readonly CAppTable Dta_GrCounter = new CAppTable(461, "GRCOUNTER");
        /// <summary>
        /// Final identity. Once the type is initialized, GetAllIdentitiesFields finds it like every
        /// other field typed exactly CAppTableIdentity, keyed under "GRCOUNTER".
        /// </summary>
        public static readonly CAppTableIdentity IdentCol_Dta_GrCounter = new CAppTableIdentity(Dta_GrCounter, "idCounter");
    }
}
