/*
 * Declares, inside the partial MetadataDbSchema table group, one nested schema class per table,
 * each pairing a base-class constructor call with a nested TableColumns class of read-only
 * column-name strings. Each constructor passes an integer, the table name in upper case, the same
 * name in mixed case, the content type Metadata and the key column name to its base unchanged.
 * Wherever both are declared here, that key name equals the first string in the class's own
 * TableColumns. Callers reach the names through the public Columns field, which a schema object
 * builds once as it is constructed. Because the constructors are internal, only this assembly can
 * create the schema objects.
 */
namespace Vision.DA {
    public partial class AppTables {
        
        public partial class MetadataDbSchema : Vision.DA.AppTablesSchema.ITableGroup {
            
            /// <summary>
            /// Describes the MessageTemplateBinding table with fourteen column names. Its key name
            /// "idMessageTemplateBinding" is the same string that MessageTemplateConditionDbSchema
            /// lists as its IdMessageTemplateBinding column, which is how code written against
            /// either schema can line the two tables up by name.
            /// </summary>
            public class MessageTemplateBindingDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                /// <summary>
                /// Built once for each schema object, when that object is constructed; because the
                /// field is readonly, the reference cannot be swapped later, so every read through
                /// Columns on one schema object returns the same TableColumns object.
                /// </summary>
                public readonly MessageTemplateBindingDbSchema.TableColumns Columns = new MessageTemplateBindingDbSchema.TableColumns();
                /// <summary>
                /// Passes 394, the upper-case and mixed-case table names and the key column name
                /// straight to AppTableWithIdentity. The upper-case argument is the mixed-case one
                /// upper-cased ("MessageTemplateBinding" gives "MESSAGETEMPLATEBINDING"), and the
                /// key string repeats IdMessageTemplateBinding below, so renaming the table or key
                /// means editing both spots together.
                /// </summary>
                internal MessageTemplateBindingDbSchema() 
                        : base(394, "MESSAGETEMPLATEBINDING", "MessageTemplateBinding", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idMessageTemplateBinding") {
                }
                /// <summary>
                /// Keeps the column names as readonly instance strings, not constants, so they are
                /// assigned when each TableColumns object is created and can't be changed
                /// afterwards. Editing a string here changes the name every caller receives without
                /// any compile error, while renaming a field breaks the callers' build instead.
                /// </summary>
                public class TableColumns {
                    
                    /// <summary>
                    /// Repeats the key column name given to the base constructor; keep the two
                    /// spellings identical.
                    /// </summary>
                    public readonly string IdMessageTemplateBinding = "idMessageTemplateBinding";
                    
                    public readonly string BlbName = "blbName";
                    
                    public readonly string BlbDisplayName = "blbDisplayName";
                    
                    public readonly string BlbDescription = "blbDescription";
                    
                    /// <summary>
                    /// The three XPath names below differ only by the CC and BCC infix, so a typo
                    /// can quietly turn one into a sibling name from this same list rather than
                    /// into an unknown name.
                    /// </summary>
                    public readonly string BlbXPath = "blbXPath";
                    
                    /// <summary>
                    /// The same "idWorkflow" string appears in BAPresActionDbSchema and
                    /// BAExtAttValueDbSchema.
                    /// </summary>
                    public readonly string IdWorkflow = "idWorkflow";
                    
                    /// <summary>
                    /// Every TableColumns in this group carries one guid-prefixed and one
                    /// dply-prefixed name alongside its key; here both reuse the key's stem.
                    /// </summary>
                    public readonly string GuidMessageTemplateBinding = "guidMessageTemplateBinding";
                    
                    public readonly string DplyMessageTemplateBinding = "dplyMessageTemplateBinding";
                    
                    public readonly string BlbCCXPath = "blbCCXPath";
                    
                    public readonly string BlbBCCXPath = "blbBCCXPath";
                    
                    /// <summary>
                    /// Carries no blb prefix, unlike its neighbours; callers must use the
                    /// camel-case spelling exactly as written.
                    /// </summary>
                    public readonly string SendCopyToCurAssignee = "sendCopyToCurAssignee";
                    
                    public readonly string FactMode = "factMode";
                    
                    public readonly string IdFactEntity = "idFactEntity";
                    
                    public readonly string BlbFrom = "blbFrom";
                }
            }
            
            /// <summary>
            /// Describes the MessageTemplateCondition table with six column names. Its
            /// IdMessageTemplateBinding string equals the key name of
            /// MessageTemplateBindingDbSchema, and BizLetterConditionDbSchema repeats this rule,
            /// template and binding layout with BizLetter in place of MessageTemplate.
            /// </summary>
            public class MessageTemplateConditionDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                /// <summary>
                /// Created with the schema object and fixed for its lifetime, as in the other
                /// schema classes here.
                /// </summary>
                public readonly MessageTemplateConditionDbSchema.TableColumns Columns = new MessageTemplateConditionDbSchema.TableColumns();
                /// <summary>
                /// Passes 395 and the key "idMessageTemplateCondition"; the upper-case table name
                /// is the mixed-case one upper-cased.
                /// </summary>
                internal MessageTemplateConditionDbSchema() 
                        : base(395, "MESSAGETEMPLATECONDITION", "MessageTemplateCondition", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idMessageTemplateCondition") {
                }
                /// <summary>
                /// Six names: the key, three id columns pointing by name at a rule, a template and
                /// a binding, and the guid and dply names.
                /// </summary>
                public class TableColumns {
                    
                    public readonly string IdMessageTemplateCondition = "idMessageTemplateCondition";
                    
                    /// <summary>
                    /// BizLetterConditionDbSchema uses the same "idRule" string, so code written
                    /// against either schema reads the same rule column name.
                    /// </summary>
                    public readonly string IdRule = "idRule";
                    
                    public readonly string IdMessageTemplate = "idMessageTemplate";
                    
                    /// <summary>
                    /// Equal, character for character, to the key name passed by
                    /// MessageTemplateBindingDbSchema's constructor.
                    /// </summary>
                    public readonly string IdMessageTemplateBinding = "idMessageTemplateBinding";
                    
                    public readonly string GuidMessageTemplateCondition = "guidMessageTemplateCondition";
                    
                    public readonly string DplyMessageTemplateCondition = "dplyMessageTemplateCondition";
                }
            }
            
            public partial class BizLetterConditionDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                /// <summary>
                /// Six column names that copy the MessageTemplateConditionDbSchema layout with
                /// BizLetter in place of MessageTemplate: a key, a rule id, a letter id, a binding
                /// id, and the guid and dply names.
                /// </summary>
                public class TableColumns {
                    
                    public readonly string IdBizLetterCondition = "idBizLetterCondition";
                    
                    /// <summary>
                    /// The same "idRule" string as in MessageTemplateConditionDbSchema.
                    /// </summary>
                    public readonly string IdRule = "idRule";
                    
                    public readonly string IdBizLetter = "idBizLetter";
                    
                    public readonly string IdBizLetterBinding = "idBizLetterBinding";
                    
                    public readonly string GuidBizLetterCondition = "guidBizLetterCondition";
                    
                    public readonly string DplyBizLetterCondition = "dplyBizLetterCondition";
                }
            }
            
            /// <summary>
            /// Describes the GrDimension table with ten column names. Its key name is
            /// "idDimension", which drops the Gr prefix of the table name, so key names here can't
            /// be derived by pasting "id" before the table name.
            /// </summary>
            public class GrDimensionDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                /// <summary>
                /// Holds the dimension column names for this schema object; readonly, so it always
                /// refers to the object created at construction.
                /// </summary>
                public readonly GrDimensionDbSchema.TableColumns Columns = new GrDimensionDbSchema.TableColumns();
                /// <summary>
                /// Passes 401, "GRDIMENSION", "GrDimension", Metadata and "idDimension" to the
                /// base.
                /// </summary>
                internal GrDimensionDbSchema() 
                        : base(401, "GRDIMENSION", "GrDimension", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idDimension") {
                }
                public class TableColumns {
                    
                    public readonly string IdDimension = "idDimension";
                    
                    public readonly string DimName = "dimName";
                    
                    public readonly string DimDisplayName = "dimDisplayName";
                    
                    public readonly string DimDescription = "dimDescription";
                    
                    public readonly string GuidDimension = "guidDimension";
                    
                    /// <summary>
                    /// Like every name in this list, this is a plain string; nothing in this class
                    /// records its data type.
                    /// </summary>
                    public readonly string UserDefined = "userDefined";
                    
                    public readonly string IdApplication = "idApplication";
                    
                    public readonly string SrcEntityPath = "srcEntityPath";
                    
                    public readonly string DplyDimension = "dplyDimension";
                    
                    /// <summary>
                    /// Spelled "idWfClass", as in BAWfClass_EntityDbSchema and
                    /// BAWfClassQueryFormDbSchema, whereas BACaseNoteDbSchema spells its column
                    /// "idWFClass"; a case-sensitive comparison treats the two as different names.
                    /// </summary>
                    public readonly string IdWfClass = "idWfClass";
                }
            }
            
            /// <summary>
            /// Describes the BASchedule table with fifteen column names. Apart from the key, the
            /// two idSched names and the guid and dply names, every column carries the sch prefix.
            /// </summary>
            public class BAScheduleDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAScheduleDbSchema.TableColumns Columns = new BAScheduleDbSchema.TableColumns();
                /// <summary>
                /// Passes 406 and the key "idSchedule"; the upper-case name is "BASchedule"
                /// upper-cased.
                /// </summary>
                internal BAScheduleDbSchema() 
                        : base(406, "BASCHEDULE", "BASchedule", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idSchedule") {
                }
                public class TableColumns {
                    
                    public readonly string IdSchedule = "idSchedule";
                    
                    /// <summary>
                    /// The field reads IdSchedObjectId and the string "idSchedObjectId"; only the
                    /// first letter's case differs, as with most fields in this group.
                    /// </summary>
                    public readonly string IdSchedObjectId = "idSchedObjectId";
                    
                    public readonly string IdSchedObjType = "idSchedObjType";
                    
                    /// <summary>
                    /// The sch-prefixed names that follow are lower-case "sch" plus the field name
                    /// after its Sch prefix, for example SchSubDayInterval gives
                    /// "schSubDayInterval".
                    /// </summary>
                    public readonly string SchEnabled = "schEnabled";
                    
                    public readonly string SchType = "schType";
                    
                    public readonly string SchInterval = "schInterval";
                    
                    public readonly string SchSubDayType = "schSubDayType";
                    
                    public readonly string SchSubDayInterval = "schSubDayInterval";
                    
                    public readonly string SchRelativeInterval = "schRelativeInterval";
                    
                    public readonly string SchRecurrenceFactor = "schRecurrenceFactor";
                    
                    public readonly string SchStartDate = "schStartDate";
                    
                    public readonly string SchStartTime = "schStartTime";
                    
                    public readonly string SchEndTime = "schEndTime";
                    
                    public readonly string GuidSchedule = "guidSchedule";
                    
                    public readonly string DplySchedule = "dplySchedule";
                }
            }
            
            /// <summary>
            /// Describes the BAInterfaceParams table with fourteen column names. Its key
            /// "idInterfaceParams" is the same string that BAInterfaceErrorDbSchema lists as
            /// IdInterfaceParams.
            /// </summary>
            public class BAInterfaceParamsDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAInterfaceParamsDbSchema.TableColumns Columns = new BAInterfaceParamsDbSchema.TableColumns();
                /// <summary>
                /// Passes 408 and the key "idInterfaceParams".
                /// </summary>
                internal BAInterfaceParamsDbSchema() 
                        : base(408, "BAINTERFACEPARAMS", "BAInterfaceParams", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idInterfaceParams") {
                }
                public class TableColumns {
                    
                    public readonly string IdInterfaceParams = "idInterfaceParams";
                    
                    public readonly string IdInterfaceInstance = "idInterfaceInstance";
                    
                    public readonly string ParamName = "paramName";
                    
                    /// <summary>
                    /// Begins with a capital P, unlike "paramName" just above; wherever names are
                    /// matched case-sensitively, the string must be used exactly as written.
                    /// </summary>
                    public readonly string ParamType = "ParamType";
                    
                    public readonly string EntityOutputXPath = "entityOutputXPath";
                    
                    public readonly string EntityInputXPath = "entityInputXPath";
                    
                    public readonly string IdEntitySchema = "idEntitySchema";
                    
                    /// <summary>
                    /// The Out and In suffixes are the only difference between this name and the
                    /// next one, as with the output and input XPath names above.
                    /// </summary>
                    public readonly string IdEntitySchemaXslOut = "idEntitySchemaXslOut";
                    
                    public readonly string IdEntitySchemaXslIn = "idEntitySchemaXslIn";
                    
                    /// <summary>
                    /// Also starts with a capital letter, keeping the BA prefix in upper case.
                    /// </summary>
                    public readonly string BAParamDirection = "BAParamDirection";
                    
                    /// <summary>
                    /// "defaultValue" is also used by BAECMRepParameterDbSchema and
                    /// BAECMFolderParameterDbSchema.
                    /// </summary>
                    public readonly string DefaultValue = "defaultValue";
                    
                    public readonly string InputSchema = "inputSchema";
                    
                    public readonly string GuidInterfaceParams = "guidInterfaceParams";
                    
                    public readonly string DplyInterfaceParams = "dplyInterfaceParams";
                }
            }
            
            /// <summary>
            /// Describes the BAInterfaceError table with eleven column names, one of which repeats
            /// the key name of BAInterfaceParamsDbSchema.
            /// </summary>
            public class BAInterfaceErrorDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAInterfaceErrorDbSchema.TableColumns Columns = new BAInterfaceErrorDbSchema.TableColumns();
                /// <summary>
                /// Passes 409 and the key "idInterfaceError".
                /// </summary>
                internal BAInterfaceErrorDbSchema() 
                        : base(409, "BAINTERFACEERROR", "BAInterfaceError", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idInterfaceError") {
                }
                public class TableColumns {
                    
                    public readonly string IdInterfaceError = "idInterfaceError";
                    
                    /// <summary>
                    /// Identical to the key string passed by BAInterfaceParamsDbSchema's
                    /// constructor.
                    /// </summary>
                    public readonly string IdInterfaceParams = "idInterfaceParams";
                    
                    public readonly string ErrorName = "errorName";
                    
                    public readonly string XmlXPathToCheck = "xmlXPathToCheck";
                    
                    public readonly string XmlXPathToDisplay = "xmlXPathToDisplay";
                    
                    /// <summary>
                    /// This name and the two after it start with a capital letter, unlike the
                    /// lower-case names around them; keep that casing.
                    /// </summary>
                    public readonly string BAOperator = "BAOperator";
                    
                    public readonly string ValueToCheck = "ValueToCheck";
                    
                    public readonly string BAAction = "BAAction";
                    
                    public readonly string IdTransition = "idTransition";
                    
                    public readonly string GuidInterfaceError = "guidInterfaceError";
                    
                    public readonly string DplyInterfaceError = "dplyInterfaceError";
                }
            }
            
            /// <summary>
            /// Describes the BAWfClass_Entity table with six column names. The underscore stays in
            /// both table-name arguments ("BAWFCLASS_ENTITY" and "BAWfClass_Entity") but not in the
            /// key name "idWfClassEntity".
            /// </summary>
            public class BAWfClass_EntityDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAWfClass_EntityDbSchema.TableColumns Columns = new BAWfClass_EntityDbSchema.TableColumns();
                /// <summary>
                /// Passes 410 and the key "idWfClassEntity".
                /// </summary>
                internal BAWfClass_EntityDbSchema() 
                        : base(410, "BAWFCLASS_ENTITY", "BAWfClass_Entity", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idWfClassEntity") {
                }
                public class TableColumns {
                    
                    public readonly string IdWfClassEntity = "idWfClassEntity";
                    
                    public readonly string IdWfClass = "idWfClass";
                    
                    public readonly string IdEnt = "idEnt";
                    
                    public readonly string GuidWfClassEntity = "guidWfClassEntity";
                    
                    public readonly string DplyWfClassEntity = "dplyWfClassEntity";
                    
                    /// <summary>
                    /// Uses the same "idAttrib" string as BAECMAttribDbSchema.
                    /// </summary>
                    public readonly string IdAttrib = "idAttrib";
                }
            }
            
            /// <summary>
            /// Describes the BACaseNote table with fifteen column names: descriptive names, three
            /// form ids, two rule ids, and a filter name.
            /// </summary>
            public class BACaseNoteDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BACaseNoteDbSchema.TableColumns Columns = new BACaseNoteDbSchema.TableColumns();
                /// <summary>
                /// Passes 411 and the key "idBACaseNote".
                /// </summary>
                internal BACaseNoteDbSchema() 
                        : base(411, "BACASENOTE", "BACaseNote", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBACaseNote") {
                }
                public class TableColumns {
                    
                    public readonly string IdBACaseNote = "idBACaseNote";
                    
                    public readonly string CaseNoteName = "caseNoteName";
                    
                    public readonly string CaseNoteDisplayName = "caseNoteDisplayName";
                    
                    public readonly string CaseNoteDescription = "caseNoteDescription";
                    
                    public readonly string IdApplication = "idApplication";
                    
                    /// <summary>
                    /// Spelled "idWFClass" with an upper-case F, unlike the "idWfClass" of other
                    /// tables in this group.
                    /// </summary>
                    public readonly string IdWFClass = "idWFClass";
                    
                    /// <summary>
                    /// "xPath" here, while BAECMMetadataDbSchema and BAMultiInstanceGroupDbSchema
                    /// use "xpath"; the two strings differ in case.
                    /// </summary>
                    public readonly string XPath = "xPath";
                    
                    public readonly string IdDisplayForm = "idDisplayForm";
                    
                    public readonly string IdAddForm = "idAddForm";
                    
                    public readonly string IdEditForm = "idEditForm";
                    
                    public readonly string IdAddRule = "idAddRule";
                    
                    public readonly string IdEditRule = "idEditRule";
                    
                    public readonly string GuidBACaseNote = "guidBACaseNote";
                    
                    public readonly string DplyBACaseNote = "dplyBACaseNote";
                    
                    /// <summary>
                    /// Starts with a capital F, unlike every other name in this list.
                    /// </summary>
                    public readonly string Filter = "Filter";
                }
            }
            
            /// <summary>
            /// Describes the BACollabFolder table with five column names, one of them an id named
            /// for a parent folder.
            /// </summary>
            public class BACollabFolderDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BACollabFolderDbSchema.TableColumns Columns = new BACollabFolderDbSchema.TableColumns();
                /// <summary>
                /// Passes 417 and the key "idCollabFolder".
                /// </summary>
                internal BACollabFolderDbSchema() 
                        : base(417, "BACOLLABFOLDER", "BACollabFolder", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idCollabFolder") {
                }
                public class TableColumns {
                    
                    public readonly string IdCollabFolder = "idCollabFolder";
                    
                    public readonly string GuidCollabFolder = "guidCollabFolder";
                    
                    /// <summary>
                    /// The same "folderName" string appears in BAECMFolderDbSchema, so the string
                    /// alone does not tell the two tables apart.
                    /// </summary>
                    public readonly string FolderName = "folderName";
                    
                    public readonly string IdParentFolder = "idParentFolder";
                    
                    public readonly string DplyCollabFolder = "dplyCollabFolder";
                }
            }
            
            /// <summary>
            /// Describes the BACollabProcess table with eight column names: position, collapse
            /// flag, and ids named for a diagram and a workflow.
            /// </summary>
            public class BACollabProcessDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BACollabProcessDbSchema.TableColumns Columns = new BACollabProcessDbSchema.TableColumns();
                /// <summary>
                /// Passes 418 and the key "idCollabProcess".
                /// </summary>
                internal BACollabProcessDbSchema() 
                        : base(418, "BACOLLABPROCESS", "BACollabProcess", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idCollabProcess") {
                }
                public class TableColumns {
                    
                    public readonly string IdCollabProcess = "idCollabProcess";
                    
                    public readonly string GuidCollabProcess = "guidCollabProcess";
                    
                    public readonly string XPosition = "xPosition";
                    
                    public readonly string YPosition = "yPosition";
                    
                    public readonly string IsCollapsed = "isCollapsed";
                    
                    /// <summary>
                    /// Identical to the key string of BACollabDiagramDbSchema.
                    /// </summary>
                    public readonly string IdCollabDiagram = "idCollabDiagram";
                    
                    public readonly string IdCollabWorkflow = "idCollabWorkflow";
                    
                    public readonly string DplyCollabProcess = "dplyCollabProcess";
                }
            }
            
            /// <summary>
            /// Describes the BACollabDiagram table with six column names; its key string is the one
            /// BACollabProcessDbSchema lists as IdCollabDiagram.
            /// </summary>
            public class BACollabDiagramDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BACollabDiagramDbSchema.TableColumns Columns = new BACollabDiagramDbSchema.TableColumns();
                /// <summary>
                /// Passes 419 and the key "idCollabDiagram".
                /// </summary>
                internal BACollabDiagramDbSchema() 
                        : base(419, "BACOLLABDIAGRAM", "BACollabDiagram", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idCollabDiagram") {
                }
                public class TableColumns {
                    
                    public readonly string IdCollabDiagram = "idCollabDiagram";
                    
                    public readonly string GuidCollabDiagram = "guidCollabDiagram";
                    
                    public readonly string DiagramName = "diagramName";
                    
                    public readonly string MessageAttribs = "messageAttribs";
                    
                    public readonly string IdContainingFolder = "idContainingFolder";
                    
                    public readonly string DplyCollabDiagram = "dplyCollabDiagram";
                }
            }

            /// <summary>
            /// Describes the BAWfClassQueryForm table with five column names: a key, a workflow
            /// class id and a query form id, plus guid and dply.
            /// </summary>
            public class BAWfClassQueryFormDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAWfClassQueryFormDbSchema.TableColumns Columns = new BAWfClassQueryFormDbSchema.TableColumns();
                /// <summary>
                /// Passes 422 and the key "idBAWfClassQueryForm", which keeps the BA prefix.
                /// </summary>
                internal BAWfClassQueryFormDbSchema() 
                        : base(422, "BAWFCLASSQUERYFORM", "BAWfClassQueryForm", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAWfClassQueryForm") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAWfClassQueryForm = "idBAWfClassQueryForm";
                    
                    public readonly string IdWfClass = "idWfClass";
                    
                    public readonly string IdQueryForm = "idQueryForm";
                    
                    public readonly string GuidBAWfClassQueryForm = "guidBAWfClassQueryForm";
                    
                    public readonly string DplyBAWfClassQueryForm = "dplyBAWfClassQueryForm";
                }
            }
            
            /// <summary>
            /// Describes the BAPresAction table with ten column names. The key "idPresAction" drops
            /// the BA prefix, yet the guid and dply names keep it ("guidBAPresAction"), so the
            /// three can't be built from one stem.
            /// </summary>
            public class BAPresActionDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAPresActionDbSchema.TableColumns Columns = new BAPresActionDbSchema.TableColumns();
                /// <summary>
                /// Passes 424 and the key "idPresAction".
                /// </summary>
                internal BAPresActionDbSchema() 
                        : base(424, "BAPRESACTION", "BAPresAction", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idPresAction") {
                }
                public class TableColumns {
                    
                    public readonly string IdPresAction = "idPresAction";
                    
                    public readonly string IdWorkflow = "idWorkflow";
                    
                    /// <summary>
                    /// "elementId" and "extAttId" are also columns of BAExtAttValueDbSchema.
                    /// </summary>
                    public readonly string ElementId = "elementId";
                    
                    public readonly string ExtAttId = "extAttId";
                    
                    public readonly string PresActionType = "presActionType";
                    
                    public readonly string PresActionValue = "presActionValue";
                    
                    public readonly string PresActionValueType = "presActionValueType";
                    
                    public readonly string PresActionFile = "presActionFile";
                    
                    public readonly string GuidBAPresAction = "guidBAPresAction";
                    
                    public readonly string DplyBAPresAction = "dplyBAPresAction";
                }
            }
            
            /// <summary>
            /// Describes the BAExtAttValue table with eight column names. As in
            /// BAPresActionDbSchema, the key "idExtAttValue" lacks the BA prefix that the guid and
            /// dply names carry.
            /// </summary>
            public class BAExtAttValueDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAExtAttValueDbSchema.TableColumns Columns = new BAExtAttValueDbSchema.TableColumns();
                /// <summary>
                /// Passes 425 and the key "idExtAttValue".
                /// </summary>
                internal BAExtAttValueDbSchema() 
                        : base(425, "BAEXTATTVALUE", "BAExtAttValue", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idExtAttValue") {
                }
                public class TableColumns {
                    
                    public readonly string IdExtAttValue = "idExtAttValue";
                    
                    public readonly string IdWorkflow = "idWorkflow";
                    
                    public readonly string ElementId = "elementId";
                    
                    public readonly string ExtAttId = "extAttId";
                    
                    public readonly string ExtAttValue = "extAttValue";
                    
                    public readonly string ExtAttFile = "extAttFile";
                    
                    public readonly string GuidBAExtAttValue = "guidBAExtAttValue";
                    
                    public readonly string DplyBAExtAttValue = "dplyBAExtAttValue";
                }
            }
            
            /// <summary>
            /// Describes the BAProject table with six column names, three of them prj-prefixed.
            /// </summary>
            public class BAProjectDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAProjectDbSchema.TableColumns Columns = new BAProjectDbSchema.TableColumns();
                /// <summary>
                /// Passes 426 and the key "idProject".
                /// </summary>
                internal BAProjectDbSchema() 
                        : base(426, "BAPROJECT", "BAProject", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idProject") {
                }
                public class TableColumns {
                    
                    public readonly string IdProject = "idProject";
                    
                    public readonly string GuidProject = "guidProject";
                    
                    public readonly string PrjXmlExtAttDefinition = "prjXmlExtAttDefinition";
                    
                    public readonly string PrjXmlProjectPreferences = "prjXmlProjectPreferences";
                    
                    public readonly string PrjHeaderFooterImagesZip = "prjHeaderFooterImagesZip";
                    
                    public readonly string DplyProject = "dplyProject";
                }
            }
            
            /// <summary>
            /// Describes the BAECMRepParameter table with six column names. The key is
            /// "idBARepParameter", while the guid and dply names use the stem "EcmRepParameter"
            /// with mixed-case Ecm.
            /// </summary>
            public class BAECMRepParameterDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMRepParameterDbSchema.TableColumns Columns = new BAECMRepParameterDbSchema.TableColumns();
                /// <summary>
                /// Passes 437 and the key "idBARepParameter".
                /// </summary>
                internal BAECMRepParameterDbSchema() 
                        : base(437, "BAECMREPPARAMETER", "BAECMRepParameter", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBARepParameter") {
                }
                /// <summary>
                /// Apart from the key, guid and dply names, this list matches
                /// BAECMFolderParameterDbSchema's: paramName, defaultValue and paramRequired.
                /// </summary>
                public class TableColumns {
                    
                    public readonly string IdBARepParameter = "idBARepParameter";
                    
                    public readonly string ParamName = "paramName";
                    
                    public readonly string DefaultValue = "defaultValue";
                    
                    public readonly string ParamRequired = "paramRequired";
                    
                    public readonly string GuidEcmRepParameter = "guidEcmRepParameter";
                    
                    public readonly string DplyEcmRepParameter = "dplyEcmRepParameter";
                }
            }
            
            /// <summary>
            /// Describes the BAECMFolderParameter table with six column names, mirroring
            /// BAECMRepParameterDbSchema with Folder in place of Rep.
            /// </summary>
            public class BAECMFolderParameterDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMFolderParameterDbSchema.TableColumns Columns = new BAECMFolderParameterDbSchema.TableColumns();
                /// <summary>
                /// Passes 438 and the key "idBAFolderParameter".
                /// </summary>
                internal BAECMFolderParameterDbSchema() 
                        : base(438, "BAECMFOLDERPARAMETER", "BAECMFolderParameter", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAFolderParameter") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAFolderParameter = "idBAFolderParameter";
                    
                    public readonly string ParamName = "paramName";
                    
                    public readonly string DefaultValue = "defaultValue";
                    
                    public readonly string ParamRequired = "paramRequired";
                    
                    public readonly string GuidEcmFolderParameter = "guidEcmFolderParameter";
                    
                    public readonly string DplyEcmFolderParameter = "dplyEcmFolderParameter";
                }
            }
            
            /// <summary>
            /// Describes the BAECMRepository table with seven column names; its key string
            /// reappears as IdBAECMRepository in BAECMFolderDbSchema and
            /// BAECMRepParameterValueDbSchema.
            /// </summary>
            public class BAECMRepositoryDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMRepositoryDbSchema.TableColumns Columns = new BAECMRepositoryDbSchema.TableColumns();
                /// <summary>
                /// Passes 439 and the key "idBAECMRepository".
                /// </summary>
                internal BAECMRepositoryDbSchema() 
                        : base(439, "BAECMREPOSITORY", "BAECMRepository", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAECMRepository") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAECMRepository = "idBAECMRepository";
                    
                    public readonly string IdSystem = "idSystem";
                    
                    public readonly string RepositoryName = "repositoryName";
                    
                    public readonly string RepositoryDisplayName = "repositoryDisplayName";
                    
                    public readonly string RepositoryDescription = "repositoryDescription";
                    
                    public readonly string GuidBAECMRepository = "guidBAECMRepository";
                    
                    public readonly string DplyBAECMRepository = "dplyBAECMRepository";
                }
            }
            
            /// <summary>
            /// Describes the BAECMFolder table with six column names, one of them the repository
            /// key name.
            /// </summary>
            public class BAECMFolderDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMFolderDbSchema.TableColumns Columns = new BAECMFolderDbSchema.TableColumns();
                /// <summary>
                /// Passes 440 and the key "idBAECMFolder".
                /// </summary>
                internal BAECMFolderDbSchema() 
                        : base(440, "BAECMFOLDER", "BAECMFolder", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAECMFolder") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAECMFolder = "idBAECMFolder";
                    
                    /// <summary>
                    /// Same string as BAECMRepositoryDbSchema's key.
                    /// </summary>
                    public readonly string IdBAECMRepository = "idBAECMRepository";
                    
                    public readonly string FolderName = "folderName";
                    
                    public readonly string FolderDisplayName = "folderDisplayName";
                    
                    public readonly string GuidBAECMFolder = "guidBAECMFolder";
                    
                    public readonly string DplyBAECMFolder = "dplyBAECMFolder";
                }
            }
            
            /// <summary>
            /// Describes the BAECMRepParameterValue table with seven column names. Two of them
            /// equal the key names of BAECMRepositoryDbSchema and BAECMRepParameterDbSchema, and
            /// one is named for an environment id.
            /// </summary>
            public class BAECMRepParameterValueDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMRepParameterValueDbSchema.TableColumns Columns = new BAECMRepParameterValueDbSchema.TableColumns();
                /// <summary>
                /// Passes 441 and the key "idBAECMRepParameterValue".
                /// </summary>
                internal BAECMRepParameterValueDbSchema() 
                        : base(441, "BAECMREPPARAMETERVALUE", "BAECMRepParameterValue", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAECMRepParameterValue") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAECMRepParameterValue = "idBAECMRepParameterValue";
                    
                    public readonly string IdBAECMRepository = "idBAECMRepository";
                    
                    /// <summary>
                    /// Equal to the key string of BAECMRepParameterDbSchema.
                    /// </summary>
                    public readonly string IdBARepParameter = "idBARepParameter";
                    
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    
                    public readonly string ParameterValue = "parameterValue";
                    
                    public readonly string GuidBAECMRepParameterValue = "guidBAECMRepParameterValue";
                    
                    public readonly string DplyBAECMRepParameterValue = "dplyBAECMRepParameterValue";
                }
            }
            
            /// <summary>
            /// Describes the BAECMFolderParameterValue table with seven column names, mirroring
            /// BAECMRepParameterValueDbSchema with the folder and folder-parameter key names in
            /// place of the repository ones.
            /// </summary>
            public class BAECMFolderParameterValueDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMFolderParameterValueDbSchema.TableColumns Columns = new BAECMFolderParameterValueDbSchema.TableColumns();
                /// <summary>
                /// Passes 442 and the key "idBAECMFolderParameterValue".
                /// </summary>
                internal BAECMFolderParameterValueDbSchema() 
                        : base(442, "BAECMFOLDERPARAMETERVALUE", "BAECMFolderParameterValue", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAECMFolderParameterValue") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAECMFolderParameterValue = "idBAECMFolderParameterValue";
                    
                    public readonly string IdBAECMFolder = "idBAECMFolder";
                    
                    /// <summary>
                    /// Equal to the key string of BAECMFolderParameterDbSchema.
                    /// </summary>
                    public readonly string IdBAFolderParameter = "idBAFolderParameter";
                    
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    
                    public readonly string ParameterValue = "parameterValue";
                    
                    public readonly string GuidBAECMFolderParameterValue = "guidBAECMFolderParameterValue";
                    
                    public readonly string DplyBAECMFolderParameterValue = "dplyBAECMFolderParameterValue";
                }
            }
            
            /// <summary>
            /// Describes the BAECMMetadata table with seven column names.
            /// </summary>
            public class BAECMMetadataDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMMetadataDbSchema.TableColumns Columns = new BAECMMetadataDbSchema.TableColumns();
                /// <summary>
                /// Passes 443 and the key "idBAECMMetadata".
                /// </summary>
                internal BAECMMetadataDbSchema() 
                        : base(443, "BAECMMETADATA", "BAECMMetadata", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAECMMetadata") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAECMMetadata = "idBAECMMetadata";
                    
                    public readonly string MetadataName = "metadataName";
                    
                    public readonly string MetadataId = "metadataId";
                    
                    public readonly string IdRender = "idRender";
                    
                    /// <summary>
                    /// All lower-case "xpath", unlike the "xPath" of BACaseNoteDbSchema.
                    /// </summary>
                    public readonly string Xpath = "xpath";
                    
                    public readonly string GuidBAECMMetadata = "guidBAECMMetadata";
                    
                    public readonly string DplyBAECMMetadata = "dplyBAECMMetadata";
                }
            }
            
            /// <summary>
            /// Describes the BAECMAttrib table with ten column names, one of them the BAECMFolder
            /// key name.
            /// </summary>
            public class BAECMAttribDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAECMAttribDbSchema.TableColumns Columns = new BAECMAttribDbSchema.TableColumns();
                /// <summary>
                /// Passes 444 and the key "idBAECMAttrib".
                /// </summary>
                internal BAECMAttribDbSchema() 
                        : base(444, "BAECMATTRIB", "BAECMAttrib", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBAECMAttrib") {
                }
                public class TableColumns {
                    
                    public readonly string IdBAECMAttrib = "idBAECMAttrib";
                    
                    public readonly string IdAttrib = "idAttrib";
                    
                    public readonly string IdBAECMFolder = "idBAECMFolder";
                    
                    /// <summary>
                    /// This name and the four after it are spelled with a leading capital, so they
                    /// differ from the lower-case convention used elsewhere in this group.
                    /// </summary>
                    public readonly string ECMType = "ECMType";
                    
                    public readonly string ECMTypeDisplayName = "ECMTypeDisplayName";
                    
                    public readonly string IsAsync = "IsAsync";
                    
                    public readonly string AsyncRetries = "AsyncRetries";
                    
                    public readonly string AsyncTimeout = "AsyncTimeout";
                    
                    public readonly string GuidBAECMAttrib = "guidBAECMAttrib";
                    
                    public readonly string DplyBAECMAttrib = "dplyBAECMAttrib";
                }
            }
            
            /// <summary>
            /// Describes the BAMultiInstanceProperty table with eleven column names; its key string
            /// reappears in BAMultiInstanceGroupDbSchema.
            /// </summary>
            public class BAMultiInstancePropertyDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAMultiInstancePropertyDbSchema.TableColumns Columns = new BAMultiInstancePropertyDbSchema.TableColumns();
                /// <summary>
                /// Passes 445 and the key "idMultiInstanceProperty".
                /// </summary>
                internal BAMultiInstancePropertyDbSchema() 
                        : base(445, "BAMULTIINSTANCEPROPERTY", "BAMultiInstanceProperty", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idMultiInstanceProperty") {
                }
                public class TableColumns {
                    
                    public readonly string IdMultiInstanceProperty = "idMultiInstanceProperty";
                    
                    public readonly string Sequential = "sequential";
                    
                    /// <summary>
                    /// Two loop cardinality names hold an XPath and an integer, and a third holds
                    /// their type.
                    /// </summary>
                    public readonly string LoopCardinalityXPath = "loopCardinalityXPath";
                    
                    public readonly string LoopCardinalityInt = "loopCardinalityInt";
                    
                    public readonly string LoopCardinalityType = "loopCardinalityType";
                    
                    public readonly string OrderByAttrib = "orderByAttrib";
                    
                    public readonly string OrderDirection = "orderDirection";
                    
                    public readonly string CanClearPrevious = "canClearPrevious";
                    
                    public readonly string TargetXPath = "targetXPath";
                    
                    public readonly string GuidMultiInstanceProperty = "guidMultiInstanceProperty";
                    
                    public readonly string DplyMultiInstanceProperty = "dplyMultiInstanceProperty";
                }
            }
            
            /// <summary>
            /// Describes the BAMultiInstanceGroup table with six column names.
            /// </summary>
            public class BAMultiInstanceGroupDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BAMultiInstanceGroupDbSchema.TableColumns Columns = new BAMultiInstanceGroupDbSchema.TableColumns();
                /// <summary>
                /// Passes 446 and the key "idMultiInstanceGroup".
                /// </summary>
                internal BAMultiInstanceGroupDbSchema() 
                        : base(446, "BAMULTIINSTANCEGROUP", "BAMultiInstanceGroup", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idMultiInstanceGroup") {
                }
                public class TableColumns {
                    
                    public readonly string IdMultiInstanceGroup = "idMultiInstanceGroup";
                    
                    /// <summary>
                    /// Equal to the key string of BAMultiInstancePropertyDbSchema.
                    /// </summary>
                    public readonly string IdMultiInstanceProperty = "idMultiInstanceProperty";
                    
                    /// <summary>
                    /// Capital G, unlike the lower-case names around it.
                    /// </summary>
                    public readonly string GroupOrder = "GroupOrder";
                    
                    public readonly string Xpath = "xpath";
                    
                    public readonly string GuidMultiInstanceGroup = "guidMultiInstanceGroup";
                    
                    public readonly string DplyMultiInstanceGroup = "dplyMultiInstanceGroup";
                }
            }
            
            /// <summary>
            /// Describes the BADplTemplateImportLog table with seven column names, some of them
            /// til-prefixed, and two of them ids named for baselines.
            /// </summary>
            public class BADplTemplateImportLogDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BADplTemplateImportLogDbSchema.TableColumns Columns = new BADplTemplateImportLogDbSchema.TableColumns();
                /// <summary>
                /// Passes 450 and the key "idTemplateImportLog", whose stem drops the BADpl part of
                /// the table name.
                /// </summary>
                internal BADplTemplateImportLogDbSchema() 
                        : base(450, "BADPLTEMPLATEIMPORTLOG", "BADplTemplateImportLog", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idTemplateImportLog") {
                }
                public class TableColumns {
                    
                    public readonly string IdTemplateImportLog = "idTemplateImportLog";
                    
                    public readonly string GuidTemplateImportLog = "guidTemplateImportLog";
                    
                    public readonly string TilCreationDate = "tilCreationDate";
                    
                    public readonly string IdDevBaselinePrevious = "idDevBaselinePrevious";
                    
                    public readonly string IdDevBaselineEnd = "idDevBaselineEnd";
                    
                    public readonly string TilBasicData = "tilBasicData";
                    
                    public readonly string DplyTemplateImportLog = "dplyTemplateImportLog";
                }
            }

            /// <summary>
            /// Describes the BABusinessParam table with five column names.
            /// </summary>
            public class BABusinessParamDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity {
                public readonly BABusinessParamDbSchema.TableColumns Columns = new BABusinessParamDbSchema.TableColumns();
                /// <summary>
                /// Passes 254, the only integer in this group below 394, so these integers don't
                /// follow the order in which the classes are declared.
                /// </summary>
                internal BABusinessParamDbSchema() 
                        : base(254, "BABUSINESSPARAM", "BABusinessParam", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBABusinessParam") {
                }
                public class TableColumns {
                    
                    public readonly string IdBABusinessParam = "idBABusinessParam";
                    
                    /// <summary>
                    /// This name and the next start with a capital B, unlike the key, guid and dply
                    /// names.
                    /// </summary>
                    public readonly string BusinessParamName = "BusinessParamName";
                    
                    public readonly string BusinessParamDefaultValue = "BusinessParamDefaultValue";
                    
                    public readonly string GuidBABusinessParam = "guidBABusinessParam";
                    
                    public readonly string DplyBABusinessParam = "dplyBABusinessParam";
                }
            }
            
            public partial class AuthenticationSubTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk {
                /// <summary>
                /// Built with the schema object like the other Columns fields, but this class
                /// derives from AppTableWithSinglePk rather than AppTableWithIdentity.
                /// </summary>
                public readonly AuthenticationSubTypeDbSchema.TableColumns Columns = new AuthenticationSubTypeDbSchema.TableColumns();
                /// <summary>
                /// Passes 478 and the key "idAuthenticationSubType" in the same argument order that
                /// the AppTableWithIdentity schemas use.
                /// </summary>
                internal AuthenticationSubTypeDbSchema() 
                        : base(478, "AUTHENTICATIONSUBTYPE", "AuthenticationSubType", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idAuthenticationSubType") {
                }
            }
        }
    }
}
