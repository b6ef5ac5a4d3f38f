/*
 * Describes a group of metadata tables as nested descriptor classes under
 * AppTables.MetadataDbSchema, each tying a table's registration data to the literal names of its
 * columns. Each descriptor derives from AppTableWithIdentity, and its internal constructor hands
 * the base an integer, an upper-case table name, a Pascal-case name, TableContentType.Metadata and
 * the name of its identity column, so only code in this assembly can create one. Its readonly
 * Columns field builds a TableColumns object whose readonly string fields hold the column names,
 * read as descriptor.Columns.IdFormClass and the like. Descriptors share no state, and each owns
 * its own TableColumns instance.
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA
{
    public partial class AppTables
    {
        public partial class MetadataDbSchema : ITableGroup
        {
            public partial class ERDiagramDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// Holds the ERDiagram column names as instance fields rather than constants, so a
                /// caller needs a TableColumns object to read them. Each value is the literal
                /// column name and is handed on verbatim, with the identity column idERDiagram
                /// listed first, as in every TableColumns class in this file.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdERDiagram = "idERDiagram";
                    /// <summary>
                    /// Carries the same string, idEnt, as the IdEnt fields of FormClassDbSchema and
                    /// UserPropertyDbSchema, so code comparing column names across these three
                    /// tables finds a match on this one.
                    /// </summary>
                    public readonly string IdEnt = "idEnt";
                    public readonly string ErdName = "erdName";
                    public readonly string ErdDisplayName = "erdDisplayName";
                    public readonly string ErdDescription = "erdDescription";
                    public readonly string ErdFile = "erdFile";
                    public readonly string GuidERDiagram = "guidERDiagram";
                    public readonly string DplyERDiagram = "dplyERDiagram";
                }
            }
			/// <summary>
			/// Describes the FORMCLASS metadata table. Like every descriptor below, the class is
			/// public, so outside code can read its Columns, but its constructor is internal, so
			/// instances can only be created inside this assembly.
			/// </summary>
			public class FormClassDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// Created once per descriptor when the field initializer runs, which happens
                /// before the base constructor is called. The field is readonly and so are the
                /// strings inside it, so the column names stay fixed for the descriptor's whole
                /// lifetime.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes the base, in order, 147, the upper-case name, the Pascal-case name, the
                /// Metadata content type and the identity column. The last argument is the same
                /// text as IdFormClass below, and the upper-case name is the Pascal one
                /// upper-cased; every constructor in this file keeps both pairings.
                /// </summary>
                internal FormClassDbSchema() : base(147, "FORMCLASS", "FormClass", TableContentType.Metadata, "idFormClass")
                {
                }
                /// <summary>
                /// FORMCLASS column names. Because TableColumns is a public nested class with an
                /// implicit public constructor, it can also be instantiated on its own, apart from
                /// any descriptor.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdFormClass = "idFormClass";
                    public readonly string FrmClsName = "frmClsName";
                    public readonly string GuidFormClass = "guidFormClass";
                    public readonly string IdEnt = "idEnt";
                    public readonly string FrmClsType = "frmClsType";
                    public readonly string IdScopeDef = "idScopeDef";
                    public readonly string IsScopeForm = "isScopeForm";
                    public readonly string DplyFormClass = "dplyFormClass";
                }
            }
			/// <summary>
			/// Describes the RENDERACTION metadata table. Its columns pair a description and an
			/// expression with a reset-appearance flag, alongside the guid and dply columns that
			/// every table here carries.
			/// </summary>
			public class RenderActionDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers RENDERACTION with 148 and idRenderAction as its identity column. That
                /// same string reappears as the IdRenderAction column of
                /// RenderActionTargetDbSchema.
                /// </summary>
                internal RenderActionDbSchema() : base(148, "RENDERACTION", "RenderAction", TableContentType.Metadata, "idRenderAction")
                {
                }
                public class TableColumns
                {
                    public readonly string IdRenderAction = "idRenderAction";
                    /// <summary>
                    /// The string idRender also appears in RenderBehaviourDbSchema and
                    /// RenderValidationDbSchema, so all three tables name this column identically.
                    /// </summary>
                    public readonly string IdRender = "idRender";
                    public readonly string RdrActDescription = "rdrActDescription";
                    public readonly string RdrActExpression = "rdrActExpression";
                    public readonly string GuidRenderAction = "guidRenderAction";
                    public readonly string RdrActResetAppearance = "rdrActResetAppearance";
                    public readonly string DplyRenderAction = "dplyRenderAction";
                }
            }
			/// <summary>
			/// Describes the RENDERACTIONTARGET metadata table. It is the only render table here
			/// that carries both an idRenderAction and an idGroup column.
			/// </summary>
			public class RenderActionTargetDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Uses 149 and identity column idRenderActionTarget, which matches the first field
                /// of the nested TableColumns.
                /// </summary>
                internal RenderActionTargetDbSchema() : base(149, "RENDERACTIONTARGET", "RenderActionTarget", TableContentType.Metadata, "idRenderActionTarget")
                {
                }
                public class TableColumns
                {
                    public readonly string IdRenderActionTarget = "idRenderActionTarget";
                    /// <summary>
                    /// Holds the same string as the identity column of RenderActionDbSchema,
                    /// idRenderAction. If the text changes in one of the two places but not the
                    /// other, the names no longer match.
                    /// </summary>
                    public readonly string IdRenderAction = "idRenderAction";
                    public readonly string RdrActTgtPath = "rdrActTgtPath";
                    public readonly string IdGroup = "idGroup";
                    public readonly string RdrActTgtCommand = "rdrActTgtCommand";
                    public readonly string GuidRenderActionTarget = "guidRenderActionTarget";
                    public readonly string DplyRenderActionTarget = "dplyRenderActionTarget";
                }
            }
			/// <summary>
			/// Describes the RENDERBEHAVIOUR metadata table. Its layout mirrors
			/// RenderActionDbSchema and adds a command column, rdrBvrCommand.
			/// </summary>
			public class RenderBehaviourDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers RENDERBEHAVIOUR with 150. The identity column string is repeated
                /// literally here and in IdRenderBehaviour below, so a rename has to touch both.
                /// </summary>
                internal RenderBehaviourDbSchema() : base(150, "RENDERBEHAVIOUR", "RenderBehaviour", TableContentType.Metadata, "idRenderBehaviour")
                {
                }
                public class TableColumns
                {
                    public readonly string IdRenderBehaviour = "idRenderBehaviour";
                    public readonly string IdRender = "idRender";
                    public readonly string RdrBvrDescription = "rdrBvrDescription";
                    public readonly string RdrBvrExpression = "rdrBvrExpression";
                    public readonly string RdrBvrCommand = "rdrBvrCommand";
                    public readonly string GuidRenderBehaviour = "guidRenderBehaviour";
                    public readonly string RdrBvrResetAppearance = "rdrBvrResetAppearance";
                    public readonly string DplyRenderBehaviour = "dplyRenderBehaviour";
                }
            }
			/// <summary>
			/// Describes the RENDERVALIDATION metadata table. Besides the shared idRender column,
			/// it has description, expression and message columns and a server-validation flag.
			/// </summary>
			public class RenderValidationDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers RENDERVALIDATION with 151 and idRenderValidation, the same text as the
                /// first column field.
                /// </summary>
                internal RenderValidationDbSchema() : base(151, "RENDERVALIDATION", "RenderValidation", TableContentType.Metadata, "idRenderValidation")
                {
                }
                public class TableColumns
                {
                    public readonly string IdRenderValidation = "idRenderValidation";
                    public readonly string IdRender = "idRender";
                    public readonly string RdrValDescription = "rdrValDescription";
                    public readonly string RdrValExpression = "rdrValExpression";
                    public readonly string RdrValMessage = "rdrValMessage";
                    public readonly string GuidRenderValidation = "guidRenderValidation";
                    public readonly string RdrIsServerValidation = "rdrIsServerValidation";
                    public readonly string DplyRenderValidation = "dplyRenderValidation";
                }
            }
			/// <summary>
			/// Describes the RULECLASS metadata table. Its four columns are the smallest set among
			/// the TableColumns classes here: the identity, a name, a guid and a dply column.
			/// </summary>
			public class RuleClassDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers RULECLASS with 152. Its identity column idRuleClass follows the
                /// id-plus-table-name pattern.
                /// </summary>
                internal RuleClassDbSchema() : base(152, "RULECLASS", "RuleClass", TableContentType.Metadata, "idRuleClass")
                {
                }
                public class TableColumns
                {
                    public readonly string IdRuleClass = "idRuleClass";
                    public readonly string RuleClsName = "ruleClsName";
                    public readonly string GuidRuleClass = "guidRuleClass";
                    public readonly string DplyRuleClass = "dplyRuleClass";
                }
            }
			/// <summary>
			/// Describes the USERPROPERTY metadata table, whose TableColumns lists nineteen names.
			/// Most of these are up-prefixed display and editing flags, plus links by name to
			/// idAttrib, idEnt, idFact and idUserPropertyType.
			/// </summary>
			public class UserPropertyDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers USERPROPERTY with 153. Its identity string idUserProperty is also used
                /// as the IdUserProperty column of BAUserGroupConditionDbSchema.
                /// </summary>
                internal UserPropertyDbSchema() : base(153, "USERPROPERTY", "UserProperty", TableContentType.Metadata, "idUserProperty")
                {
                }
                public class TableColumns
                {
                    public readonly string IdUserProperty = "idUserProperty";
                    public readonly string UserPropertyName = "userPropertyName";
                    public readonly string UserPropertyDisplayName = "userPropertyDisplayName";
                    public readonly string UserPropertyDescription = "userPropertyDescription";
                    public readonly string UserPropertyHelpText = "userPropertyHelpText";
                    /// <summary>
                    /// Spelled idAttrib here, while CustomizedResultColumnDbSchema uses
                    /// idAttribute. The two strings differ, so each lookup has to go through its
                    /// own table's TableColumns.
                    /// </summary>
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string IdEnt = "idEnt";
                    public readonly string IdFact = "idFact";
                    public readonly string IdUserPropertyType = "idUserPropertyType";
                    public readonly string UpDisplayOrder = "upDisplayOrder";
                    public readonly string UpVisible = "upVisible";
                    public readonly string UpEditable = "upEditable";
                    public readonly string UpRequired = "upRequired";
                    public readonly string UpAvailableForAssignation = "upAvailableForAssignation";
                    public readonly string GuidUserProperty = "guidUserProperty";
                    public readonly string DplyUserProperty = "dplyUserProperty";
                    public readonly string UpUserAdministrable = "upUserAdministrable";
                    public readonly string UpVisibleOnlyInDev = "upVisibleOnlyInDev";
                    public readonly string UpIsBasic = "upIsBasic";
                }
            }
			/// <summary>
			/// Describes the CUSTOMIZEDRESULT metadata table. Besides identity, guid and dply, it
			/// has two columns, custResultUseDefault and custResultIsPrirenor.
			/// </summary>
			public class CustomizedResultDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers CUSTOMIZEDRESULT with 163. Its identity string idCustomizedResult
                /// reappears in CustomizedResultColumnDbSchema.
                /// </summary>
                internal CustomizedResultDbSchema() : base(163, "CUSTOMIZEDRESULT", "CustomizedResult", TableContentType.Metadata, "idCustomizedResult")
                {
                }
                public class TableColumns
                {
                    public readonly string IdCustomizedResult = "idCustomizedResult";
                    public readonly string CustResultUseDefault = "custResultUseDefault";
                    public readonly string CustResultIsPrirenor = "custResultIsPrirenor";
                    public readonly string GuidCustomizedResult = "guidCustomizedResult";
                    public readonly string DplyCustomizedResult = "dplyCustomizedResult";
                }
            }
			/// <summary>
			/// Describes the CUSTOMIZEDRESULTCOLUMN metadata table. Each row names a customized
			/// result by idCustomizedResult and carries an order, a display name and a path.
			/// </summary>
			public class CustomizedResultColumnDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers CUSTOMIZEDRESULTCOLUMN with 164 and idCustomizedResultColumn as its
                /// identity.
                /// </summary>
                internal CustomizedResultColumnDbSchema() : base(164, "CUSTOMIZEDRESULTCOLUMN", "CustomizedResultColumn", TableContentType.Metadata, "idCustomizedResultColumn")
                {
                }
                public class TableColumns
                {
                    public readonly string IdCustomizedResultColumn = "idCustomizedResultColumn";
                    /// <summary>
                    /// Same text as the identity column of CustomizedResultDbSchema, so both
                    /// descriptors resolve to one column name.
                    /// </summary>
                    public readonly string IdCustomizedResult = "idCustomizedResult";
                    public readonly string CustResultColumnOrder = "custResultColumnOrder";
                    public readonly string CustResultColumnDisplayName = "custResultColumnDisplayName";
                    public readonly string CustResultColumnPath = "custResultColumnPath";
                    public readonly string GuidCustomizedResultColumn = "guidCustomizedResultColumn";
                    public readonly string DplyCustomizedResultColumn = "dplyCustomizedResultColumn";
                    /// <summary>
                    /// The last three names, idAttribute, idInternalColumn and idBADefinition,
                    /// follow the guid and dply columns in declaration order. Field order has no
                    /// effect on the values, since each field is read by name.
                    /// </summary>
                    public readonly string IdAttribute = "idAttribute";
                    public readonly string IdInternalColumn = "idInternalColumn";
                    public readonly string IdBADefinition = "idBADefinition";
                }
            }
			/// <summary>
			/// Describes the CASEPATH metadata table. Its name, display name and description
			/// columns start with an upper-case letter, unlike most column strings in this file.
			/// </summary>
			public class CasePathDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers CASEPATH with 205 and idCasePath as its identity column.
                /// </summary>
                internal CasePathDbSchema() : base(205, "CASEPATH", "CasePath", TableContentType.Metadata, "idCasePath")
                {
                }
                public class TableColumns
                {
                    public readonly string IdCasePath = "idCasePath";
                    /// <summary>
                    /// These strings are handed on exactly as written, capital P included. Any code
                    /// that matches column names case-sensitively must use PathName, not pathName.
                    /// </summary>
                    public readonly string PathName = "PathName";
                    public readonly string PathDisplayName = "PathDisplayName";
                    public readonly string PathDescription = "PathDescription";
                    /// <summary>
                    /// idWorkflow is the same string as ExceptionTransitionDbSchema's IdWorkflow,
                    /// so both tables name their workflow column alike.
                    /// </summary>
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string GuidCasePath = "guidCasePath";
                    public readonly string DplyCasePath = "dplyCasePath";
                }
            }
			/// <summary>
			/// Describes the USERFIELD metadata table. Its columns hold a name, a description, code
			/// text and a JSON form of the code, plus a context entity id.
			/// </summary>
			public class UserFieldDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers USERFIELD with 206. Its identity idUserField is reused by name in
                /// UserFieldAttributeTypeDbSchema and UserFieldParametersDbSchema.
                /// </summary>
                internal UserFieldDbSchema() : base(206, "USERFIELD", "UserField", TableContentType.Metadata, "idUserField")
                {
                }
                public class TableColumns
                {
                    public readonly string IdUserField = "idUserField";
                    public readonly string UserFieldName = "userFieldName";
                    public readonly string UserFieldDescription = "userFieldDescription";
                    public readonly string UserFieldCode = "userFieldCode";
                    public readonly string GuidUserField = "guidUserField";
                    /// <summary>
                    /// Named idContextEnt, which is distinct from the plain idEnt used by
                    /// FormClassDbSchema and UserPropertyDbSchema.
                    /// </summary>
                    public readonly string IdContextEnt = "idContextEnt";
                    public readonly string DplyUserField = "dplyUserField";
                    /// <summary>
                    /// A separate column from userFieldCode, so the two code forms are read and
                    /// written under different names.
                    /// </summary>
                    public readonly string UserFieldCodeJson = "userFieldCodeJson";
                }
            }
			/// <summary>
			/// Describes the BAUSERGROUP metadata table: name, description, display name, guid and
			/// dply columns around the identity.
			/// </summary>
			public class BAUserGroupDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers BAUSERGROUP with 207. Its identity idBAUserGroup is repeated as a
                /// column in both the filter and condition descriptors below.
                /// </summary>
                internal BAUserGroupDbSchema() : base(207, "BAUSERGROUP", "BAUserGroup", TableContentType.Metadata, "idBAUserGroup")
                {
                }
                public class TableColumns
                {
                    public readonly string IdBAUserGroup = "idBAUserGroup";
                    public readonly string UserGroupName = "userGroupName";
                    public readonly string UserGroupDescription = "userGroupDescription";
                    public readonly string UserGroupDisplayName = "userGroupDisplayName";
                    public readonly string GuidBAUserGroup = "guidBAUserGroup";
                    public readonly string DplyBAUserGroup = "dplyBAUserGroup";
                }
            }
			/// <summary>
			/// Describes the BAUSERGROUPFILTER metadata table. Each row names its group by
			/// idBAUserGroup and carries an include column.
			/// </summary>
			public class BAUserGroupFilterDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers BAUSERGROUPFILTER with 208 and idBAUserGroupFilter. The same string is
                /// a column in BAUserGroupConditionDbSchema.
                /// </summary>
                internal BAUserGroupFilterDbSchema() : base(208, "BAUSERGROUPFILTER", "BAUserGroupFilter", TableContentType.Metadata, "idBAUserGroupFilter")
                {
                }
                public class TableColumns
                {
                    public readonly string IdBAUserGroupFilter = "idBAUserGroupFilter";
                    /// <summary>
                    /// Matches the identity column string of BAUserGroupDbSchema.
                    /// </summary>
                    public readonly string IdBAUserGroup = "idBAUserGroup";
                    public readonly string UserGroupFilterInclude = "userGroupFilterInclude";
                    public readonly string GuidBAUserGroupFilter = "guidBAUserGroupFilter";
                    public readonly string DplyBAUserGroupFilter = "dplyBAUserGroupFilter";
                }
            }
			/// <summary>
			/// Describes the BAUSERGROUPCONDITION metadata table. A row names both its filter and
			/// its group, a user property, a rule and a key value, together with an expression and
			/// an enabled flag.
			/// </summary>
			public class BAUserGroupConditionDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers BAUSERGROUPCONDITION with 209 and idBAUserGroupCondition as its
                /// identity.
                /// </summary>
                internal BAUserGroupConditionDbSchema() : base(209, "BAUSERGROUPCONDITION", "BAUserGroupCondition", TableContentType.Metadata, "idBAUserGroupCondition")
                {
                }
                public class TableColumns
                {
                    public readonly string IdBAUserGroupCondition = "idBAUserGroupCondition";
                    /// <summary>
                    /// The same string as the identity column of UserPropertyDbSchema.
                    /// </summary>
                    public readonly string IdUserProperty = "idUserProperty";
                    public readonly string IdRule = "idRule";
                    public readonly string IdUserPropKeyValue = "idUserPropKeyValue";
                    public readonly string UgConditionExpression = "ugConditionExpression";
                    public readonly string UgConditionIdRuleValue = "ugConditionIdRuleValue";
                    /// <summary>
                    /// These two names equal the identity strings of BAUserGroupFilterDbSchema and
                    /// BAUserGroupDbSchema, so a condition row carries both names.
                    /// </summary>
                    public readonly string IdBAUserGroupFilter = "idBAUserGroupFilter";
                    public readonly string IdBAUserGroup = "idBAUserGroup";
                    public readonly string GuidBAUserGroupCondition = "guidBAUserGroupCondition";
                    public readonly string DplyBAUserGroupCondition = "dplyBAUserGroupCondition";
                    public readonly string UgConditionEnabled = "ugConditionEnabled";
                }
            }
			/// <summary>
			/// Describes the USERFIELDATTRIBUTETYPE metadata table. It pairs idUserField with
			/// idAttributeType and adds guid and dply columns.
			/// </summary>
			public class UserFieldAttributeTypeDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers USERFIELDATTRIBUTETYPE with 215 and idUserFieldAttributeType.
                /// </summary>
                internal UserFieldAttributeTypeDbSchema() : base(215, "USERFIELDATTRIBUTETYPE", "UserFieldAttributeType", TableContentType.Metadata, "idUserFieldAttributeType")
                {
                }
                public class TableColumns
                {
                    public readonly string IdUserFieldAttributeType = "idUserFieldAttributeType";
                    /// <summary>
                    /// Same string as the identity column of UserFieldDbSchema.
                    /// </summary>
                    public readonly string IdUserField = "idUserField";
                    public readonly string IdAttributeType = "idAttributeType";
                    public readonly string GuidUserFieldAttributeType = "guidUserFieldAttributeType";
                    public readonly string DplyUserFieldAttributeType = "dplyUserFieldAttributeType";
                }
            }
			/// <summary>
			/// Describes the USERFIELDPARAMETERS metadata table: one named parameter per row under
			/// an idUserField.
			/// </summary>
			public class UserFieldParametersDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers USERFIELDPARAMETERS with 218 and idUserFieldParameters, which equals
                /// IdUserFieldParameters below.
                /// </summary>
                internal UserFieldParametersDbSchema() : base(218, "USERFIELDPARAMETERS", "UserFieldParameters", TableContentType.Metadata, "idUserFieldParameters")
                {
                }
                public class TableColumns
                {
                    public readonly string IdUserFieldParameters = "idUserFieldParameters";
                    /// <summary>
                    /// Same string as the identity column of UserFieldDbSchema, as in
                    /// UserFieldAttributeTypeDbSchema.
                    /// </summary>
                    public readonly string IdUserField = "idUserField";
                    public readonly string UserFieldParamName = "userFieldParamName";
                    public readonly string GuidUserFieldParameters = "guidUserFieldParameters";
                    public readonly string DplyUserFieldParameters = "dplyUserFieldParameters";
                }
            }
			/// <summary>
			/// Describes the WFESCHEDULEDRANGE metadata table. Only a Name column sits beside the
			/// identity, guid and dply columns.
			/// </summary>
			public class WfeScheduledRangeDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers WFESCHEDULEDRANGE with 219. Its identity idWfeScheduledRange is a
                /// column of WfeScheduledTimeRangeDbSchema.
                /// </summary>
                internal WfeScheduledRangeDbSchema() : base(219, "WFESCHEDULEDRANGE", "WfeScheduledRange", TableContentType.Metadata, "idWfeScheduledRange")
                {
                }
                public class TableColumns
                {
                    public readonly string IdWfeScheduledRange = "idWfeScheduledRange";
                    /// <summary>
                    /// Capitalised Name, whereas AuthOptionDbSchema uses lower-case name. Each
                    /// table's own field must be used when a case-sensitive match matters.
                    /// </summary>
                    public readonly string Name = "Name";
                    public readonly string GuidWfeScheduledRange = "guidWfeScheduledRange";
                    public readonly string DplyWfeScheduledRange = "dplyWfeScheduledRange";
                }
            }
			/// <summary>
			/// Describes the WFESCHEDULEDTIMERANGE metadata table. Each row has StartTime and
			/// EndTime columns and names its range by idWfeScheduledRange.
			/// </summary>
			public class WfeScheduledTimeRangeDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers WFESCHEDULEDTIMERANGE with 220 and idWfeScheduledTimeRange.
                /// </summary>
                internal WfeScheduledTimeRangeDbSchema() : base(220, "WFESCHEDULEDTIMERANGE", "WfeScheduledTimeRange", TableContentType.Metadata, "idWfeScheduledTimeRange")
                {
                }
                public class TableColumns
                {
                    public readonly string IdWfeScheduledTimeRange = "idWfeScheduledTimeRange";
                    /// <summary>
                    /// Same string as the identity column of WfeScheduledRangeDbSchema.
                    /// </summary>
                    public readonly string IdWfeScheduledRange = "idWfeScheduledRange";
                    public readonly string StartTime = "StartTime";
                    public readonly string EndTime = "EndTime";
                    public readonly string GuidWfeScheduledTimeRange = "guidWfeScheduledTimeRange";
                    public readonly string DplyWfeScheduledTimeRange = "dplyWfeScheduledTimeRange";
                }
            }
			/// <summary>
			/// Describes the WFESCHEDULEDJOBS metadata table: Name and DisplayName plus seven
			/// weekday columns.
			/// </summary>
			public class WfeScheduledJobsDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers WFESCHEDULEDJOBS with 221 and idWfeScheduledJobs.
                /// </summary>
                internal WfeScheduledJobsDbSchema() : base(221, "WFESCHEDULEDJOBS", "WfeScheduledJobs", TableContentType.Metadata, "idWfeScheduledJobs")
                {
                }
                public class TableColumns
                {
                    public readonly string IdWfeScheduledJobs = "idWfeScheduledJobs";
                    public readonly string Name = "Name";
                    public readonly string DisplayName = "DisplayName";
                    /// <summary>
                    /// One column per weekday, declared Sunday through Saturday. The strings are
                    /// lower-case, while Name and DisplayName above start with a capital.
                    /// </summary>
                    public readonly string Sunday = "sunday";
                    public readonly string Monday = "monday";
                    public readonly string Tuesday = "tuesday";
                    public readonly string Wednesday = "wednesday";
                    public readonly string Thursday = "thursday";
                    public readonly string Friday = "friday";
                    public readonly string Saturday = "saturday";
                    public readonly string GuidWfeScheduledJobs = "guidWfeScheduledJobs";
                    public readonly string DplyWfeScheduledJobs = "dplyWfeScheduledJobs";
                }
            }
			/// <summary>
			/// Describes the CUSTOMJOB metadata table. Its identity, guid and dply names are built
			/// on Job, not CustomJob, so they can't be derived from the table name.
			/// </summary>
			public class CustomJobDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers CUSTOMJOB with 222. The identity argument is idJob, which matches
                /// IdJob below rather than an idCustomJob pattern.
                /// </summary>
                internal CustomJobDbSchema() : base(222, "CUSTOMJOB", "CustomJob", TableContentType.Metadata, "idJob")
                {
                }
                public class TableColumns
                {
                    /// <summary>
                    /// idJob is also the IdJob column of CustomJobStepDbSchema and
                    /// CustomJobScheduleDbSchema.
                    /// </summary>
                    public readonly string IdJob = "idJob";
                    public readonly string JobName = "jobName";
                    public readonly string JobDescription = "jobDescription";
                    public readonly string JobType = "jobType";
                    public readonly string JobCreationDate = "jobCreationDate";
                    public readonly string JobEnabled = "jobEnabled";
                    public readonly string IdSuccessRule = "idSuccessRule";
                    public readonly string IdFailureRule = "idFailureRule";
                    public readonly string GuidJob = "guidJob";
                    public readonly string DplyJob = "dplyJob";
                }
            }
			/// <summary>
			/// Describes the CUSTOMJOBSTEP metadata table. Steps carry an order, a name, a
			/// description, a rule, code, a run-as user and success and failure columns.
			/// </summary>
			public class CustomJobStepDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers CUSTOMJOBSTEP with 224. The identity is idJobStep, again named after
                /// Job rather than CustomJob.
                /// </summary>
                internal CustomJobStepDbSchema() : base(224, "CUSTOMJOBSTEP", "CustomJobStep", TableContentType.Metadata, "idJobStep")
                {
                }
                public class TableColumns
                {
                    public readonly string IdJobStep = "idJobStep";
                    /// <summary>
                    /// Same string as the identity column of CustomJobDbSchema.
                    /// </summary>
                    public readonly string IdJob = "idJob";
                    public readonly string JsOrder = "jsOrder";
                    public readonly string JsName = "jsName";
                    public readonly string JsDescription = "jsDescription";
                    public readonly string IdRule = "idRule";
                    public readonly string JsCode = "jsCode";
                    public readonly string IdRunAsUser = "idRunAsUser";
                    /// <summary>
                    /// These two names start with a capital letter, unlike the js-prefixed columns
                    /// above, and are passed on as written.
                    /// </summary>
                    public readonly string OnStepSuccess = "OnStepSuccess";
                    public readonly string OnStepFailure = "OnStepFailure";
                    public readonly string GuidJobStep = "guidJobStep";
                    public readonly string DplyJobStep = "dplyJobStep";
                }
            }
			/// <summary>
			/// Describes the CUSTOMJOBSCHEDULE metadata table. It has sch-prefixed columns for
			/// recurrence, start and end dates, type, weekly mask, monthly frequency and frequency
			/// time.
			/// </summary>
			public class CustomJobScheduleDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers CUSTOMJOBSCHEDULE with 225 and identity idJobSchedule.
                /// </summary>
                internal CustomJobScheduleDbSchema() : base(225, "CUSTOMJOBSCHEDULE", "CustomJobSchedule", TableContentType.Metadata, "idJobSchedule")
                {
                }
                public class TableColumns
                {
                    public readonly string IdJobSchedule = "idJobSchedule";
                    /// <summary>
                    /// Same string as the identity column of CustomJobDbSchema.
                    /// </summary>
                    public readonly string IdJob = "idJob";
                    public readonly string SchName = "schName";
                    public readonly string SchRecurring = "schRecurring";
                    public readonly string SchOccurs = "schOccurs";
                    public readonly string SchStartDate = "schStartDate";
                    public readonly string SchEndDate = "schEndDate";
                    public readonly string IdSchType = "idSchType";
                    public readonly string SchTypeValue = "schTypeValue";
                    public readonly string SchWeeklyMask = "schWeeklyMask";
                    public readonly string SchMonthlyFrequency = "schMonthlyFrequency";
                    public readonly string IdMonthlyWeekday = "idMonthlyWeekday";
                    public readonly string IdJobSchFrequency = "idJobSchFrequency";
                    public readonly string SchFrequencyTime = "schFrequencyTime";
                    public readonly string GuidJobSchedule = "guidJobSchedule";
                    public readonly string DplyJobSchedule = "dplyJobSchedule";
                }
            }
			/// <summary>
			/// Describes the BAIMPLEMENTATIONJS metadata table: a text column and an in-use column
			/// besides identity, guid and dply.
			/// </summary>
			public class BAImplementationJSDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers BAIMPLEMENTATIONJS with 229. The identity is idImplementationJS,
                /// without the BA prefix, while the guid and dply names below keep it.
                /// </summary>
                internal BAImplementationJSDbSchema() : base(229, "BAIMPLEMENTATIONJS", "BAImplementationJS", TableContentType.Metadata, "idImplementationJS")
                {
                }
                public class TableColumns
                {
                    public readonly string IdImplementationJS = "idImplementationJS";
                    /// <summary>
                    /// These two names start with an upper-case BA, unlike the id, guid and dply
                    /// names around them.
                    /// </summary>
                    public readonly string BAImplementationText = "BAImplementationText";
                    public readonly string BAImplementationInUse = "BAImplementationInUse";
                    public readonly string GuidBAImplementationJS = "guidBAImplementationJS";
                    public readonly string DplyBAImplementationJS = "dplyBAImplementationJS";
                }
            }
			/// <summary>
			/// Describes the BAWPFILETHEME metadata table. Each row holds file data and names a
			/// file path and a theme.
			/// </summary>
			public class BAWPFileThemeDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers BAWPFILETHEME with 231. The identity column is idFileTheme, and the
                /// guid and dply names below drop the BA prefix.
                /// </summary>
                internal BAWPFileThemeDbSchema() : base(231, "BAWPFILETHEME", "BAWPFileTheme", TableContentType.Metadata, "idFileTheme")
                {
                }
                public class TableColumns
                {
                    public readonly string IdFileTheme = "idFileTheme";
                    public readonly string FileData = "fileData";
                    public readonly string IdFilePath = "idFilePath";
                    public readonly string IdTheme = "idTheme";
                    public readonly string GuidWPFileTheme = "guidWPFileTheme";
                    public readonly string DplyWPFileTheme = "dplyWPFileTheme";
                }
            }
			/// <summary>
			/// Describes the AUTHOPTION metadata table. It holds option values with a type, combo
			/// options, an authentication type and a sub-type id.
			/// </summary>
			public class AuthOptionDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers AUTHOPTION with 236 and idAuthOption, matching IdAuthOption below.
                /// </summary>
                internal AuthOptionDbSchema() : base(236, "AUTHOPTION", "AuthOption", TableContentType.Metadata, "idAuthOption")
                {
                }
                public class TableColumns
                {
                    public readonly string IdAuthOption = "idAuthOption";
                    /// <summary>
                    /// Lower-case name, whereas WfeScheduledRangeDbSchema and
                    /// WfeScheduledJobsDbSchema use Name.
                    /// </summary>
                    public readonly string Name = "name";
                    public readonly string OptionValue = "optionValue";
                    public readonly string OptionType = "optionType";
                    public readonly string ComboOptions = "comboOptions";
                    public readonly string AuthenticationType = "authenticationType";
                    public readonly string GuidAuthOption = "guidAuthOption";
                    public readonly string DplyAuthOption = "dplyAuthOption";
                    public readonly string IdAuthSubType = "idAuthSubType";
                }
            }
			/// <summary>
			/// Describes the BIZSEQUENCE metadata table, with a sequence name, seed and increment.
			/// </summary>
			public class BizSequenceDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers BIZSEQUENCE with 239. The identity is idSequence rather than
                /// idBizSequence, and RadicationNumberDbSchema repeats that string as a column.
                /// </summary>
                internal BizSequenceDbSchema() : base(239, "BIZSEQUENCE", "BizSequence", TableContentType.Metadata, "idSequence")
                {
                }
                public class TableColumns
                {
                    public readonly string IdSequence = "idSequence";
                    public readonly string SequenceName = "sequenceName";
                    public readonly string SequenceSeed = "sequenceSeed";
                    public readonly string SequenceIncrement = "sequenceIncrement";
                    public readonly string GuidSequence = "guidSequence";
                    public readonly string DplySequence = "dplySequence";
                }
            }
			/// <summary>
			/// Describes the RADICATIONNUMBER metadata table. Level, configuration, location,
			/// prefix and suffix columns sit around a sequence id, plus rule and application ids.
			/// </summary>
			public class RadicationNumberDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers RADICATIONNUMBER with 241 and idRadicationNumber.
                /// </summary>
                internal RadicationNumberDbSchema() : base(241, "RADICATIONNUMBER", "RadicationNumber", TableContentType.Metadata, "idRadicationNumber")
                {
                }
                public class TableColumns
                {
                    public readonly string IdRadicationNumber = "idRadicationNumber";
                    public readonly string RadNumberLevel = "radNumberLevel";
                    public readonly string RadNumberConfiguration = "radNumberConfiguration";
                    public readonly string RadNumberLocation = "radNumberLocation";
                    public readonly string RadNumberPrefix = "radNumberPrefix";
                    /// <summary>
                    /// Same string as the identity column of BizSequenceDbSchema, idSequence.
                    /// </summary>
                    public readonly string IdSequence = "idSequence";
                    public readonly string RadNumberSuffix = "radNumberSuffix";
                    public readonly string IdRule = "idRule";
                    public readonly string IdApplication = "idApplication";
                    public readonly string GuidRadicationNumber = "guidRadicationNumber";
                    public readonly string DplyRadicationNumber = "dplyRadicationNumber";
                }
            }
			/// <summary>
			/// Describes the EXCEPTIONTRANSITION metadata table. Each row has a name, a display
			/// name and a description, from and to task ids, a workflow id and a default-option
			/// column.
			/// </summary>
			public class ExceptionTransitionDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers EXCEPTIONTRANSITION with 246 and idExceptionTransition.
                /// </summary>
                internal ExceptionTransitionDbSchema() : base(246, "EXCEPTIONTRANSITION", "ExceptionTransition", TableContentType.Metadata, "idExceptionTransition")
                {
                }
                public class TableColumns
                {
                    public readonly string IdExceptionTransition = "idExceptionTransition";
                    public readonly string EtName = "etName";
                    public readonly string EtDisplayName = "etDisplayName";
                    public readonly string EtDescription = "etDescription";
                    /// <summary>
                    /// Two separate task columns, so a transition names both its source and its
                    /// target task.
                    /// </summary>
                    public readonly string IdTaskFrom = "idTaskFrom";
                    public readonly string IdTaskTo = "idTaskTo";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string EtDefaultOption = "etDefaultOption";
                    public readonly string GuidExceptionTransition = "guidExceptionTransition";
                    public readonly string DplyExceptionTransition = "dplyExceptionTransition";
                }
            }
			public partial class TaskPreconditionDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// Creates this descriptor's TableColumns instance in the same way as every other
                /// descriptor in this file.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Registers TASKPRECONDITION with 248, the largest integer passed in this file,
                /// and idTaskPrecondition as its identity column.
                /// </summary>
                internal TaskPreconditionDbSchema() : base(248, "TASKPRECONDITION", "TaskPrecondition", TableContentType.Metadata, "idTaskPrecondition")
                {
                }
            }
        }
    }
}
