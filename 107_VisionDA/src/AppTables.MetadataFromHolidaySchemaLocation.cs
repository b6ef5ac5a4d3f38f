/*
 * Declares one schema class for each of a set of metadata tables, nested inside MetadataDbSchema.
 * Each class derives from AppTableWithIdentity. Its internal parameterless constructor passes the
 * base an integer, an upper-case table name, a mixed-case name, TableContentType.Metadata and the
 * name of the identity column. Column names are read through a Columns field, which holds a nested
 * TableColumns object of readonly strings, as in schema.Columns.IdLocation. Several column strings
 * recur across tables, and some equal another table's identity column. A renamed literal therefore
 * has to be changed everywhere the same string appears.
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA {
    public partial class AppTables {
        public partial class MetadataDbSchema : ITableGroup {
            /// <summary>
            /// Schema entry for HOLIDAYSCHEMALOCATION. Besides its own id, guid and dply columns,
            /// it carries idHolidaySchema and idLocation. idLocation is the same string
            /// LocationDbSchema passes as its identity column.
            /// </summary>
            public class HolidaySchemaLocationDbSchema : AppTableWithIdentity {
                /// <summary>
                /// The field initializer runs before the base constructor call, so Columns is
                /// already set while AppTableWithIdentity is constructing. Because the field is
                /// readonly, the reference cannot be swapped afterwards, and code that keeps a
                /// reference to Columns always sees the same names.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// The constructor is internal, so only code with internal access to this assembly
                /// can create the schema. The last argument, "idHolidaySchemaLocation", repeats the
                /// IdHolidaySchemaLocation value below, so the two have to change together.
                /// </summary>
                internal HolidaySchemaLocationDbSchema(): base(56, "HOLIDAYSCHEMALOCATION", "HolidaySchemaLocation", TableContentType.Metadata, "idHolidaySchemaLocation")
                {
                }

                /// <summary>
                /// Column names are readonly instance fields rather than constants, so they are
                /// reached through an instance such as Columns. For example,
                /// Columns.IdHolidaySchema yields "idHolidaySchema". Each field name is the string
                /// with its first letter upper-cased.
                /// </summary>
                public class TableColumns {
                    public readonly string IdHolidaySchema = "idHolidaySchema";
                    public readonly string IdLocation = "idLocation";
                    public readonly string GuidHolidaySchemaLocation = "guidHolidaySchemaLocation";
                    public readonly string IdHolidaySchemaLocation = "idHolidaySchemaLocation";
                    public readonly string DplyHolidaySchemaLocation = "dplyHolidaySchemaLocation";
                }
            }

            /// <summary>
            /// Schema entry for HOLIDAYSET. Its identity column is idHoliday, not a name formed
            /// from the table name. Key names should therefore come from Columns.IdHoliday rather
            /// than be built from "HolidaySet".
            /// </summary>
            public class HolidaySetDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal HolidaySetDbSchema(): base(57, "HOLIDAYSET", "HolidaySet", TableContentType.Metadata, "idHoliday")
                {
                }

                public class TableColumns {
                    public readonly string IdHoliday = "idHoliday";
                    public readonly string HolidayDate = "holidayDate";
                    public readonly string HolidayDescription = "holidayDescription";
                    /// <summary>
                    /// The same string appears as a column in HOLIDAYSCHEMALOCATION and ORG, so a
                    /// rename here must be matched in those TableColumns classes.
                    /// </summary>
                    public readonly string IdHolidaySchema = "idHolidaySchema";
                    public readonly string GuidHolidaySet = "guidHolidaySet";
                    public readonly string DplyHolidaySet = "dplyHolidaySet";
                }
            }

            /// <summary>
            /// Schema entry for LOCATION, the table whose identity column idLocation is reused as a
            /// column string by HolidaySchemaLocation and WfClassAccess.
            /// </summary>
            public class LocationDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// The integer 58 and the strings below are handed unchanged to
                /// AppTableWithIdentity. This class adds no logic of its own beyond choosing these
                /// values.
                /// </summary>
                internal LocationDbSchema(): base(58, "LOCATION", "Location", TableContentType.Metadata, "idLocation")
                {
                }

                public class TableColumns {
                    public readonly string IdLocation = "idLocation";
                    public readonly string LocName = "locName";
                    /// <summary>
                    /// idParentLocation is an id column named after this table itself. It is the
                    /// only column here, other than idLocation, that contains "Location".
                    /// </summary>
                    public readonly string IdParentLocation = "idParentLocation";
                    public readonly string GuidLocation = "guidLocation";
                    public readonly string LocDisplayName = "locDisplayName";
                    public readonly string LocDescription = "locDescription";
                    public readonly string CostLocation = "costLocation";
                    /// <summary>
                    /// The string "ancestorPath" is also a column of ORGPOSITION. Each TableColumns
                    /// holds its own field for it, so changing one does not change the other.
                    /// </summary>
                    public readonly string AncestorPath = "ancestorPath";
                    public readonly string DplyLocation = "dplyLocation";
                    /// <summary>
                    /// The same string is the identity column of WORKINGTIMESCHEMA and also appears
                    /// in ORG and WORKINGTIMEDATA.
                    /// </summary>
                    public readonly string IdWorkingTimeSchema = "idWorkingTimeSchema";
                    /// <summary>
                    /// The same string is the identity column passed by OrgDbSchema, and it also
                    /// appears in ORGPOSITION.
                    /// </summary>
                    public readonly string IdOrg = "idOrg";
                    /// <summary>
                    /// "idTimeZone" also appears in ORG. No class in this file uses it as an
                    /// identity column.
                    /// </summary>
                    public readonly string IdTimeZone = "idTimeZone";
                }
            }

            /// <summary>
            /// Schema entry for MESSAGETEMPLATE, with ten column names. One of them,
            /// idMessageTemplateBinding, is listed after the dply column rather than grouped with
            /// the other ids.
            /// </summary>
            public class MessageTemplateDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal MessageTemplateDbSchema(): base(59, "MESSAGETEMPLATE", "MessageTemplate", TableContentType.Metadata, "idMessageTemplate")
                {
                }

                public class TableColumns {
                    public readonly string IdMessageTemplate = "idMessageTemplate";
                    public readonly string IdTemplateType = "idTemplateType";
                    public readonly string TemplateSubject = "templateSubject";
                    public readonly string GuidMessageTemplate = "guidMessageTemplate";
                    public readonly string MsgTmpName = "msgTmpName";
                    public readonly string MsgTmpDisplayName = "msgTmpDisplayName";
                    public readonly string IdContextEnt = "idContextEnt";
                    public readonly string DplyMessageTemplate = "dplyMessageTemplate";
                    public readonly string IdMessageTemplateBinding = "idMessageTemplateBinding";
                    /// <summary>
                    /// The value is "templatebody", all lower-case after the first letter, unlike
                    /// the camelCase of its neighbours. Code that matches column names by exact
                    /// text has to use this spelling, which is why reading it from this field is
                    /// preferable to retyping it.
                    /// </summary>
                    public readonly string Templatebody = "templatebody";
                }
            }

            /// <summary>
            /// Schema entry for ORG. Its identity column idOrg is reused as a column string by
            /// LOCATION and ORGPOSITION.
            /// </summary>
            public class OrgDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal OrgDbSchema(): base(60, "ORG", "Org", TableContentType.Metadata, "idOrg")
                {
                }

                public class TableColumns {
                    public readonly string IdOrg = "idOrg";
                    public readonly string OrgName = "orgName";
                    public readonly string OrgCreationDate = "orgCreationDate";
                    /// <summary>
                    /// The guid and dply columns use "Organization" while the table and identity
                    /// column use "Org". These two names cannot be formed by appending the class
                    /// name to a prefix.
                    /// </summary>
                    public readonly string GuidOrganization = "guidOrganization";
                    public readonly string IdHolidaySchema = "idHolidaySchema";
                    public readonly string IdWorkingTimeSchema = "idWorkingTimeSchema";
                    public readonly string DplyOrganization = "dplyOrganization";
                    public readonly string IdTimeZone = "idTimeZone";
                }
            }

            /// <summary>
            /// Schema entry for ORGPOSITION. Its identity column is idPosition, not idOrgPosition,
            /// and the same string appears as a column of WFCLASSACCESS.
            /// </summary>
            public class OrgPositionDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal OrgPositionDbSchema(): base(61, "ORGPOSITION", "OrgPosition", TableContentType.Metadata, "idPosition")
                {
                }

                public class TableColumns {
                    public readonly string IdPosition = "idPosition";
                    public readonly string PosName = "posName";
                    /// <summary>
                    /// idParentPosition names a column of this table's own kind. This mirrors
                    /// idParentLocation in LOCATION, and both tables also have an ancestorPath
                    /// column.
                    /// </summary>
                    public readonly string IdParentPosition = "idParentPosition";
                    public readonly string GuidPosition = "guidPosition";
                    public readonly string PosDisplayName = "posDisplayName";
                    public readonly string PosDescription = "posDescription";
                    public readonly string CostPosition = "costPosition";
                    public readonly string AncestorPath = "ancestorPath";
                    public readonly string DplyPosition = "dplyPosition";
                    public readonly string IdOrg = "idOrg";
                }
            }

            /// <summary>
            /// Schema entry for QUERYFORM. All of its descriptive columns use the qf prefix, while
            /// its id, guid and dply columns use the full name QueryForm.
            /// </summary>
            public class QueryFormDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal QueryFormDbSchema(): base(62, "QUERYFORM", "QueryForm", TableContentType.Metadata, "idQueryForm")
                {
                }

                public class TableColumns {
                    public readonly string IdQueryForm = "idQueryForm";
                    public readonly string QfName = "qfName";
                    public readonly string QfDisplayName = "qfDisplayName";
                    public readonly string QfDescription = "qfDescription";
                    public readonly string QfHelpText = "qfHelpText";
                    /// <summary>
                    /// The string "idForm" also appears as a column in RENDER. Neither table in
                    /// this file passes it as an identity column.
                    /// </summary>
                    public readonly string IdForm = "idForm";
                    /// <summary>
                    /// qfAllAppsSearch is the only column of QUERYFORM not built from a descriptive
                    /// word plus the qf prefix. It is still a plain string like the others.
                    /// </summary>
                    public readonly string QfAllAppsSearch = "qfAllAppsSearch";
                    public readonly string GuidQueryForm = "guidQueryForm";
                    public readonly string DplyQueryForm = "dplyQueryForm";
                }
            }

            /// <summary>
            /// Schema entry for RENDER, which at 29 column names has the longest TableColumns of
            /// any class here. Its identity column idRender is reused as a column string by
            /// RENDEREX.
            /// </summary>
            public class RenderDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RenderDbSchema(): base(63, "RENDER", "Render", TableContentType.Metadata, "idRender")
                {
                }

                public class TableColumns {
                    public readonly string IdRender = "idRender";
                    public readonly string IdForm = "idForm";
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string IdFact = "idFact";
                    public readonly string RdrDisplayName = "rdrDisplayName";
                    public readonly string RdrDescription = "rdrDescription";
                    public readonly string RdrHelpText = "rdrHelpText";
                    public readonly string RdrDisplayOrder = "rdrDisplayOrder";
                    public readonly string RdrType = "rdrType";
                    public readonly string IdDisplayForm = "idDisplayForm";
                    public readonly string RdrRequired = "rdrRequired";
                    public readonly string RdrEditable = "rdrEditable";
                    public readonly string RdrVisible = "rdrVisible";
                    public readonly string RdrTypeDisplayField = "rdrTypeDisplayField";
                    public readonly string RdrLineBreak = "rdrLineBreak";
                    public readonly string RdrSubmitOnChange = "rdrSubmitOnChange";
                    /// <summary>
                    /// These two strings are the identity columns passed by RenderTabDbSchema and
                    /// RenderGroupDbSchema, so renaming either must also be done there.
                    /// </summary>
                    public readonly string IdRenderTab = "idRenderTab";
                    public readonly string IdRenderGroup = "idRenderGroup";
                    public readonly string IdDisplayAttrib = "idDisplayAttrib";
                    public readonly string IdOrderByAttrib = "idOrderByAttrib";
                    public readonly string FilterAttrib = "filterAttrib";
                    public readonly string GuidRender = "guidRender";
                    public readonly string RdrLabelAlign = "rdrLabelAlign";
                    public readonly string RdrValueAlign = "rdrValueAlign";
                    public readonly string IdButtonRule = "idButtonRule";
                    public readonly string IdScopeItemDef = "idScopeItemDef";
                    public readonly string DplyRender = "dplyRender";
                    /// <summary>
                    /// The value is "XPATH", entirely upper-case, while the field is named Xpath.
                    /// The field name therefore does not reveal the casing of the column it stands
                    /// for.
                    /// </summary>
                    public readonly string Xpath = "XPATH";
                    public readonly string IdButtonInterface = "idButtonInterface";
                }
            }

            /// <summary>
            /// Schema entry for RENDEREX. IdRender here is the same string as RENDER's identity
            /// column. Its own identity column, idRenderEx, is listed last in TableColumns rather
            /// than first.
            /// </summary>
            public class RenderExDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RenderExDbSchema(): base(64, "RENDEREX", "RenderEx", TableContentType.Metadata, "idRenderEx")
                {
                }

                public class TableColumns {
                    public readonly string IdRender = "idRender";
                    public readonly string RdrXML = "rdrXML";
                    /// <summary>
                    /// The guid and dply strings use a lower-case "ex" ("guidRenderex",
                    /// "dplyRenderex"), while the identity column and the table name use
                    /// "RenderEx".
                    /// </summary>
                    public readonly string GuidRenderex = "guidRenderex";
                    public readonly string DplyRenderex = "dplyRenderex";
                    public readonly string IdRenderEx = "idRenderEx";
                }
            }

            /// <summary>
            /// Schema entry for RENDERGROUP. Its identity column idRenderGroup appears as a column
            /// string in RENDER.
            /// </summary>
            public class RenderGroupDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RenderGroupDbSchema(): base(65, "RENDERGROUP", "RenderGroup", TableContentType.Metadata, "idRenderGroup")
                {
                }

                public class TableColumns {
                    public readonly string IdRenderGroup = "idRenderGroup";
                    public readonly string RdrGrpName = "rdrGrpName";
                    public readonly string RdrGrpDisplayName = "rdrGrpDisplayName";
                    public readonly string RdrGrpDescription = "rdrGrpDescription";
                    public readonly string RdrGrpHelpText = "rdrGrpHelpText";
                    public readonly string RdrGrpDisplayOrder = "rdrGrpDisplayOrder";
                    /// <summary>
                    /// The value "idRdrGrpParent" puts "Parent" last, unlike idParentLocation and
                    /// idParentPosition elsewhere in this file. Copy the exact string when writing
                    /// queries.
                    /// </summary>
                    public readonly string IdRdrGrpParent = "idRdrGrpParent";
                    public readonly string GuidRenderGroup = "guidRenderGroup";
                    public readonly string DplyRenderGroup = "dplyRenderGroup";
                }
            }

            /// <summary>
            /// Schema entry for RENDERTAB. It has the same name, display name, description, help
            /// text and display order pattern as RENDERGROUP, but no parent column.
            /// </summary>
            public class RenderTabDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RenderTabDbSchema(): base(66, "RENDERTAB", "RenderTab", TableContentType.Metadata, "idRenderTab")
                {
                }

                public class TableColumns {
                    public readonly string IdRenderTab = "idRenderTab";
                    public readonly string RdrTabName = "rdrTabName";
                    public readonly string RdrTabDisplayName = "rdrTabDisplayName";
                    public readonly string RdrTabDescription = "rdrTabDescription";
                    public readonly string RdrTabHelpText = "rdrTabHelpText";
                    public readonly string RdrTabDisplayOrder = "rdrTabDisplayOrder";
                    public readonly string GuidRenderTab = "guidRenderTab";
                    public readonly string DplyRenderTab = "dplyRenderTab";
                }
            }

            /// <summary>
            /// Schema entry for ROLE. Its identity column idRole is also a column string in
            /// WFCLASSACCESS.
            /// </summary>
            public class RoleDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RoleDbSchema(): base(67, "ROLE", "Role", TableContentType.Metadata, "idRole")
                {
                }

                public class TableColumns {
                    public readonly string IdRole = "idRole";
                    public readonly string RoleName = "roleName";
                    public readonly string GuidRole = "guidRole";
                    public readonly string RoleDisplayName = "roleDisplayName";
                    public readonly string RoleDescription = "roleDescription";
                    public readonly string DplyRole = "dplyRole";
                }
            }

            /// <summary>
            /// Schema entry for RULEFAMILY, with four columns: id, name, guid and dply.
            /// </summary>
            public class RuleFamilyDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RuleFamilyDbSchema(): base(68, "RULEFAMILY", "RuleFamily", TableContentType.Metadata, "idRuleFamily")
                {
                }

                public class TableColumns {
                    public readonly string IdRuleFamily = "idRuleFamily";
                    public readonly string RuleFamName = "ruleFamName";
                    public readonly string GuidRuleFamily = "guidRuleFamily";
                    public readonly string DplyRuleFamily = "dplyRuleFamily";
                }
            }

            /// <summary>
            /// Schema entry for SKILL. Its identity column idSkill is also a column string in
            /// WFCLASSACCESS.
            /// </summary>
            public class SkillDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal SkillDbSchema(): base(69, "SKILL", "Skill", TableContentType.Metadata, "idSkill")
                {
                }

                public class TableColumns {
                    public readonly string IdSkill = "idSkill";
                    public readonly string SkillName = "skillName";
                    public readonly string GuidSkill = "guidSkill";
                    public readonly string SkillDisplayName = "skillDisplayName";
                    public readonly string SkillDescription = "skillDescription";
                    public readonly string DplySkill = "dplySkill";
                }
            }

            /// <summary>
            /// Schema entry for WFCLASS. Its identity string "idWfClass" is repeated exactly in
            /// WFCONFIG.
            /// </summary>
            public class WfClassDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal WfClassDbSchema(): base(70, "WFCLASS", "WfClass", TableContentType.Metadata, "idWfClass")
                {
                }

                public class TableColumns {
                    public readonly string IdWfClass = "idWfClass";
                    public readonly string WfClsName = "wfClsName";
                    public readonly string WfClsDisplayName = "wfClsDisplayName";
                    public readonly string WfClsDescription = "wfClsDescription";
                    public readonly string WfClsHelpText = "wfClsHelpText";
                    public readonly string WfClsDisplayOrder = "wfClsDisplayOrder";
                    public readonly string WfClsCreationDate = "wfClsCreationDate";
                    /// <summary>
                    /// The guid and dply strings spell "WFClass" with an upper-case F, unlike the
                    /// "WfClass" used by the identity column and table name.
                    /// </summary>
                    public readonly string GuidWFClass = "guidWFClass";
                    public readonly string IdCategory = "idCategory";
                    public readonly string IdAllocPrinciple = "idAllocPrinciple";
                    /// <summary>
                    /// The value is "idwfAccessType", with a lower-case w.
                    /// </summary>
                    public readonly string IdwfAccessType = "idwfAccessType";
                    public readonly string Display = "display";
                    public readonly string IdCustomizedResult = "idCustomizedResult";
                    public readonly string IdSubProcessCustomizedResult = "idSubProcessCustomizedResult";
                    public readonly string WfClsUseParentRadNumber = "wfClsUseParentRadNumber";
                    public readonly string DplyWFClass = "dplyWFClass";
                    /// <summary>
                    /// "wfClsHelpURL" ends in upper-case URL. The field keeps the same casing as
                    /// the string.
                    /// </summary>
                    public readonly string WfClsHelpURL = "wfClsHelpURL";
                }
            }

            /// <summary>
            /// Schema entry for WFCLASSACCESS. Its identity column, as passed to the base and as
            /// listed in TableColumns, is "idwfClassAccess" with a lower-case w.
            /// </summary>
            public class WfClassAccessDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal WfClassAccessDbSchema(): base(71, "WFCLASSACCESS", "WfClassAccess", TableContentType.Metadata, "idwfClassAccess")
                {
                }

                public class TableColumns {
                    public readonly string IdwfClassAccess = "idwfClassAccess";
                    /// <summary>
                    /// The value is "idwfClass", which differs in case from the "idWfClass"
                    /// identity column of WfClassDbSchema. A comparison that is sensitive to case
                    /// treats them as different text.
                    /// </summary>
                    public readonly string IdwfClass = "idwfClass";
                    /// <summary>
                    /// These id columns reuse, character for character, the identity-column strings
                    /// of ROLE, SKILL, ORGPOSITION and LOCATION.
                    /// </summary>
                    public readonly string IdRole = "idRole";
                    public readonly string IdSkill = "idSkill";
                    public readonly string IdPosition = "idPosition";
                    public readonly string IdArea = "idArea";
                    public readonly string IdLocation = "idLocation";
                    public readonly string IdRule = "idRule";
                    public readonly string Include = "include";
                    public readonly string GuidwfClassAccess = "guidwfClassAccess";
                    public readonly string DplywfClassAccess = "dplywfClassAccess";
                }
            }

            /// <summary>
            /// Schema entry for WFCONFIG. Its idWfClass column matches WfClassDbSchema's identity
            /// string exactly, including case.
            /// </summary>
            public class WfConfigDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal WfConfigDbSchema(): base(72, "WFCONFIG", "WfConfig", TableContentType.Metadata, "idWfConfig")
                {
                }

                public class TableColumns {
                    public readonly string IdWfConfig = "idWfConfig";
                    public readonly string EnableTaskLogging = "enableTaskLogging";
                    public readonly string EnablePropertyLogging = "enablePropertyLogging";
                    public readonly string EnableAlarms = "enableAlarms";
                    public readonly string EnableNotifications = "enableNotifications";
                    public readonly string IdWfClass = "idWfClass";
                    public readonly string GuidWfConfig = "guidWfConfig";
                    public readonly string DplyWfConfig = "dplyWfConfig";
                }
            }

            /// <summary>
            /// Schema entry for WFMANAGERRULE. Its identity column is "idCaseManRule", a name not
            /// formed from the table name, so it has to be taken from Columns.IdCaseManRule or the
            /// constructor argument.
            /// </summary>
            public class WfManagerRuleDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal WfManagerRuleDbSchema(): base(73, "WFMANAGERRULE", "WfManagerRule", TableContentType.Metadata, "idCaseManRule")
                {
                }

                public class TableColumns {
                    public readonly string IdCaseManRule = "idCaseManRule";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string IdRule = "idRule";
                    public readonly string GuidWfManagerRule = "guidWfManagerRule";
                    public readonly string DplyWfManagerRule = "dplyWfManagerRule";
                }
            }

            /// <summary>
            /// Schema entry for WORKINGTIMESCHEMA. Its identity column is reused as a column string
            /// by LOCATION, ORG and WORKINGTIMEDATA.
            /// </summary>
            public class WorkingTimeSchemaDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal WorkingTimeSchemaDbSchema(): base(74, "WORKINGTIMESCHEMA", "WorkingTimeSchema", TableContentType.Metadata, "idWorkingTimeSchema")
                {
                }

                public class TableColumns {
                    public readonly string IdWorkingTimeSchema = "idWorkingTimeSchema";
                    public readonly string WtsName = "wtsName";
                    public readonly string GuidWorkingTimeSchema = "guidWorkingTimeSchema";
                    public readonly string DplyWorkingTimeSchema = "dplyWorkingTimeSchema";
                }
            }

            public class WorkingTimeDataDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// This class passes 92, not a number following the run 56 to 74 used above. The
                /// integers in this file are all distinct but are not contiguous.
                /// </summary>
                internal WorkingTimeDataDbSchema(): base(92, "WORKINGTIMEDATA", "WorkingTimeData", TableContentType.Metadata, "idWorkingTimeData")
                {
                }

                public class TableColumns {
                    public readonly string IdWorkingTimeData = "idWorkingTimeData";
                    public readonly string IdWorkingTimeSchema = "idWorkingTimeSchema";
                    public readonly string WeekDay = "weekDay";
                    public readonly string IsWorking = "isWorking";
                    public readonly string FromDate = "fromDate";
                    public readonly string ToDate = "toDate";
                    /// <summary>
                    /// The interval columns come as five fixed numbered pairs, FromTime1/ToTime1
                    /// through FromTime5/ToTime5. Code that handles a sixth pair would need new
                    /// fields here.
                    /// </summary>
                    public readonly string FromTime1 = "fromTime1";
                    public readonly string ToTime1 = "toTime1";
                    public readonly string FromTime2 = "fromTime2";
                    public readonly string ToTime2 = "toTime2";
                    public readonly string FromTime3 = "fromTime3";
                    public readonly string ToTime3 = "toTime3";
                    public readonly string FromTime4 = "fromTime4";
                    public readonly string ToTime4 = "toTime4";
                    public readonly string FromTime5 = "fromTime5";
                    public readonly string ToTime5 = "toTime5";
                    public readonly string GuidWorkingTimeData = "guidWorkingTimeData";
                    public readonly string DplyWorkingTimeData = "dplyWorkingTimeData";
                }
            }

            /// <summary>
            /// Schema entry for WORKFLOWDEPENDENCY. Besides idWorkflow, it holds a childTable
            /// column and an idChildKey column.
            /// </summary>
            public class WorkflowDependencyDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal WorkflowDependencyDbSchema(): base(125, "WORKFLOWDEPENDENCY", "WorkflowDependency", TableContentType.Metadata, "idWorkflowDependency")
                {
                }

                public class TableColumns {
                    public readonly string IdWorkflowDependency = "idWorkflowDependency";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string ChildTable = "childTable";
                    public readonly string IdChildKey = "idChildKey";
                    public readonly string GuidWorkflowDependency = "guidWorkflowDependency";
                    public readonly string DplyWorkflowDependency = "dplyWorkflowDependency";
                }
            }

            /// <summary>
            /// Schema entry for ENTITYKEY. It pairs an idEnt column with an idAttrib column under
            /// its own identity idEntityKey.
            /// </summary>
            public class EntityKeyDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal EntityKeyDbSchema(): base(131, "ENTITYKEY", "EntityKey", TableContentType.Metadata, "idEntityKey")
                {
                }

                public class TableColumns {
                    public readonly string IdEntityKey = "idEntityKey";
                    public readonly string IdEnt = "idEnt";
                    public readonly string GuidEntityKey = "guidEntityKey";
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string DplyEntityKey = "dplyEntityKey";
                }
            }

            /// <summary>
            /// Schema entry for RULEPARAM. Its idRule column is the same string found in
            /// WFCLASSACCESS, WFMANAGERRULE and ASSIGNEERULE.
            /// </summary>
            public class RuleParamDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal RuleParamDbSchema(): base(134, "RULEPARAM", "RuleParam", TableContentType.Metadata, "idRuleParam")
                {
                }

                public class TableColumns {
                    public readonly string IdRuleParam = "idRuleParam";
                    public readonly string IdRule = "idRule";
                    public readonly string RpName = "rpName";
                    public readonly string RpDescription = "rpDescription";
                    public readonly string IdParamType = "idParamType";
                    public readonly string GuidRuleParam = "guidRuleParam";
                    public readonly string DplyRuleParam = "dplyRuleParam";
                    /// <summary>
                    /// rpOrdinal is listed after the dply column. The order of fields here has no
                    /// effect on the strings themselves.
                    /// </summary>
                    public readonly string RpOrdinal = "rpOrdinal";
                }
            }

            /// <summary>
            /// Schema entry for ASSEMBLY. Its descriptive column strings begin with an upper-case
            /// letter ("AssemblyName", "AssemblyFile"), while its id, guid and dply strings start
            /// lower-case.
            /// </summary>
            public class AssemblyDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal AssemblyDbSchema(): base(135, "ASSEMBLY", "Assembly", TableContentType.Metadata, "idAssembly")
                {
                }

                public class TableColumns {
                    public readonly string IdAssembly = "idAssembly";
                    public readonly string AssemblyName = "AssemblyName";
                    public readonly string AssemblyDisplayName = "AssemblyDisplayName";
                    public readonly string AssemblyDescription = "AssemblyDescription";
                    public readonly string AssemblyFile = "AssemblyFile";
                    public readonly string GuidAssembly = "guidAssembly";
                    public readonly string AssemblyBinaryFile = "AssemblyBinaryFile";
                    public readonly string AssemblyNamespace = "AssemblyNamespace";
                    public readonly string DplyAssembly = "dplyAssembly";
                }
            }

            /// <summary>
            /// Schema entry for ASSEMBLYCLASS. Its identity column is "idClass", not one derived
            /// from the table name, and it refers to ASSEMBLY through the idAssembly string.
            /// </summary>
            public class AssemblyClassDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal AssemblyClassDbSchema(): base(136, "ASSEMBLYCLASS", "AssemblyClass", TableContentType.Metadata, "idClass")
                {
                }

                public class TableColumns {
                    public readonly string IdClass = "idClass";
                    public readonly string IdAssembly = "idAssembly";
                    public readonly string ClassName = "ClassName";
                    public readonly string ClassDisplayName = "ClassDisplayName";
                    public readonly string ClassDescription = "ClassDescription";
                    public readonly string FullClassName = "FullClassName";
                    public readonly string GuidClass = "guidClass";
                    public readonly string IdClassType = "idClassType";
                    public readonly string DplyClass = "dplyClass";
                }
            }

            /// <summary>
            /// Schema entry for ENTITYEX. It follows RENDEREX: an id column of another table, an
            /// XML column, guid and dply, with its own identity column listed last.
            /// </summary>
            public class EntityExDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal EntityExDbSchema(): base(137, "ENTITYEX", "EntityEx", TableContentType.Metadata, "idEntityEx")
                {
                }

                public class TableColumns {
                    public readonly string IdEnt = "idEnt";
                    public readonly string EntXML = "entXML";
                    public readonly string GuidEntityEx = "guidEntityEx";
                    public readonly string DplyEntityEx = "dplyEntityEx";
                    public readonly string IdEntityEx = "idEntityEx";
                }
            }

            /// <summary>
            /// Schema entry for ASSIGNEEOPERATION. The column idParentAssigneeOper shortens
            /// "Operation", so it does not match this table's identity string idAssigneeOperation.
            /// </summary>
            public class AssigneeOperationDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal AssigneeOperationDbSchema(): base(143, "ASSIGNEEOPERATION", "AssigneeOperation", TableContentType.Metadata, "idAssigneeOperation")
                {
                }

                public class TableColumns {
                    public readonly string IdAssigneeOperation = "idAssigneeOperation";
                    /// <summary>
                    /// The value is "idAssigRule", which is not the same text as
                    /// AssigneeRuleDbSchema's identity column "idAssigneeRule".
                    /// </summary>
                    public readonly string IdAssigRule = "idAssigRule";
                    public readonly string AoOperation = "aoOperation";
                    public readonly string AoInclude = "aoInclude";
                    public readonly string IdParentAssigneeOper = "idParentAssigneeOper";
                    public readonly string GuidAssigneeOperation = "guidAssigneeOperation";
                    public readonly string DplyAssigneeOperation = "dplyAssigneeOperation";
                }
            }

            /// <summary>
            /// Schema entry for ASSIGNEERULE. Its idAssigneeOperation column is the exact identity
            /// string of ASSIGNEEOPERATION.
            /// </summary>
            public class AssigneeRuleDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal AssigneeRuleDbSchema(): base(144, "ASSIGNEERULE", "AssigneeRule", TableContentType.Metadata, "idAssigneeRule")
                {
                }

                public class TableColumns {
                    public readonly string IdAssigneeRule = "idAssigneeRule";
                    public readonly string IdUserProperty = "idUserProperty";
                    public readonly string IdAssigneeOperation = "idAssigneeOperation";
                    public readonly string IdRuleOperator = "idRuleOperator";
                    public readonly string AssigneeRuleExpression = "assigneeRuleExpression";
                    public readonly string IdUserPropKeyValue = "idUserPropKeyValue";
                    public readonly string IdRule = "idRule";
                    public readonly string GuidAssigneeRule = "guidAssigneeRule";
                    public readonly string DplyAssigneeRule = "dplyAssigneeRule";
                }
            }

            /// <summary>
            /// Schema entry for COMPONENTLIBRARY. Its idAssembly column is the exact identity
            /// string of ASSEMBLY.
            /// </summary>
            public class ComponentLibraryDbSchema : AppTableWithIdentity {
                public readonly TableColumns Columns = new TableColumns();

                internal ComponentLibraryDbSchema(): base(145, "COMPONENTLIBRARY", "ComponentLibrary", TableContentType.Metadata, "idComponentLibrary")
                {
                }

                public class TableColumns {
                    public readonly string IdComponentLibrary = "idComponentLibrary";
                    public readonly string ComponentLibraryName = "componentLibraryName";
                    public readonly string ComponentLibraryDisplayName = "componentLibraryDisplayName";
                    public readonly string ComponentLibraryDescription = "componentLibraryDescription";
                    public readonly string IdAssembly = "idAssembly";
                    public readonly string GuidComponentLibrary = "guidComponentLibrary";
                    public readonly string DplyComponentLibrary = "dplyComponentLibrary";
                }
            }

            public partial class ERDiagramDbSchema : AppTableWithIdentity {
                /// <summary>
                /// Declared in a partial class, so its members may be spread over several
                /// declarations that the compiler merges. Columns is still set by a field
                /// initializer before the base constructor runs, as in every other schema here.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Passes 146, "ERDIAGRAM", "ERDiagram", TableContentType.Metadata and
                /// "idERDiagram" to AppTableWithIdentity, the same argument pattern as the other
                /// schema classes in this file.
                /// </summary>
                internal ERDiagramDbSchema(): base(146, "ERDIAGRAM", "ERDiagram", TableContentType.Metadata, "idERDiagram")
                {
                }
            }
        }
    }
}
