namespace Vision.DA
{
    using System;
    using Vision.Settings;
    

    using TableTypes = Vision.DA.AppTablesSchema.TableContentType;

    
    public partial class AppTables
    {
        /// <summary>
        /// Table schema for constant tables groups
        /// </summary>
        public partial class ConstantDbSchema : Vision.DA.AppTablesSchema.ITableGroup
        {
            /// <summary>
            /// Table schema for table BAWPFILEPATH
            /// </summary>
            public partial class BAWPfilePathDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// bawPfilePath.idFilePath
                    /// </summary>
                    public readonly string IdFilePath = "idFilePath";
                
                    /// <summary>
                    /// bawPfilePath.FilePath
                    /// </summary>
                    public readonly string FilePath = "FilePath";
                
                    /// <summary>
                    /// bawPfilePath.FileName
                    /// </summary>
                    public readonly string FileName = "FileName";
                
                }
            }

            
            /// <summary>
            /// AUTHENTICATIONTYPE table schema
            /// </summary>
            public class AuthenticationTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal AuthenticationTypeDbSchema() : base(232, "AUTHENTICATIONTYPE", "AuthenticationType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idAuthenticationType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Id asociado con la tabla AuthenticationType
                    /// </summary>
                    public readonly string IdAuthenticationType = "idAuthenticationType";
                
                    /// <summary>
                    /// Nombre
                    /// </summary>
                    public readonly string AuthenticationTypeName = "authenticationTypeName";
                
                }
            }

            
            /// <summary>
            /// AUTHEVENTSUBTYPE table schema
            /// </summary>
            public class AuthEventSubTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal AuthEventSubTypeDbSchema() : base(233, "AUTHEVENTSUBTYPE", "AuthEventSubType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idAuthEventSubType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Llave primaria de la tabla
                    /// </summary>
                    public readonly string IdAuthEventSubType = "idAuthEventSubType";
                
                    /// <summary>
                    /// Nombre del subtipo de evento
                    /// </summary>
                    public readonly string AuthEventSubTypeName = "AuthEventSubTypeName";
                
                }
            }

            
            /// <summary>
            /// AUTHEVENTTYPE table schema
            /// </summary>
            public class AuthEventTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal AuthEventTypeDbSchema() : base(234, "AUTHEVENTTYPE", "AuthEventType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idAuthEventType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identificador registro
                    /// </summary>
                    public readonly string IdAuthEventType = "idAuthEventType";
                
                    /// <summary>
                    /// Nombre del tipo de evento
                    /// </summary>
                    public readonly string AuthEventTypeName = "AuthEventTypeName";
                
                }
            }

            
            /// <summary>
            /// TRANSITIONTYPE table schema
            /// </summary>
            public class TransitionTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal TransitionTypeDbSchema() : base(247, "TRANSITIONTYPE", "TransitionType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idTransitionType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idTransitionType
                    /// </summary>
                    public readonly string IdTransitionType = "idTransitionType";
                
                    /// <summary>
                    /// Transition Type Name
                    /// </summary>
                    public readonly string TransitionTypeName = "transitionTypeName";
                
                }
            }

            
            /// <summary>
            /// BAASSIGNATIONLOGTYPE table schema
            /// </summary>
            public class BAAssignationLogTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BAAssignationLogTypeDbSchema() : base(251, "BAASSIGNATIONLOGTYPE", "BAAssignationLogType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idAssignationLogType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idAssignationLogType
                    /// </summary>
                    public readonly string IdAssignationLogType = "idAssignationLogType";
                
                    /// <summary>
                    /// Assignation Log Type
                    /// </summary>
                    public readonly string AssigLogType = "assigLogType";
                
                }
            }

            
            /// <summary>
            /// BATESTASSERTIONTYPE table schema
            /// </summary>
            public class BATestAssertionTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestAssertionTypeDbSchema() : base(256, "BATESTASSERTIONTYPE", "BATestAssertionType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idTestAssertionType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idTestAssertionType
                    /// </summary>
                    public readonly string IdTestAssertionType = "idTestAssertionType";
                
                    /// <summary>
                    /// testAssertionType
                    /// </summary>
                    public readonly string TestAssertionType = "testAssertionType";
                
                }
            }

            
            /// <summary>
            /// FORMTYPE table schema
            /// </summary>
            public class FormTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal FormTypeDbSchema() : base(265, "FORMTYPE", "FormType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idFormType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idFormType
                    /// </summary>
                    public readonly string IdFormType = "idFormType";
                
                    /// <summary>
                    /// formTypeName
                    /// </summary>
                    public readonly string FormTypeName = "formTypeName";
                
                }
            }

            
            /// <summary>
            /// CLASSTYPE table schema
            /// </summary>
            public class ClassTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal ClassTypeDbSchema() : base(274, "CLASSTYPE", "ClassType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idClassType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idClassType
                    /// </summary>
                    public readonly string IdClassType = "idClassType";
                
                    /// <summary>
                    /// ClassTypeName
                    /// </summary>
                    public readonly string ClassTypeName = "ClassTypeName";
                
                }
            }

            
            /// <summary>
            /// DWEVALUATIONTYPE table schema
            /// </summary>
            public class DWEvaluationTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal DWEvaluationTypeDbSchema() : base(276, "DWEVALUATIONTYPE", "DWEvaluationType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idEvaluationType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idEvaluationType
                    /// </summary>
                    public readonly string IdEvaluationType = "idEvaluationType";
                
                    /// <summary>
                    /// Evaluation Type Display Name
                    /// </summary>
                    public readonly string EvTypeDisplayName = "evTypeDisplayName";
                
                }
            }

            
            /// <summary>
            /// BARULECATEGORY table schema
            /// </summary>
            public class BARuleCategoryDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BARuleCategoryDbSchema() : base(312, "BARULECATEGORY", "BARuleCategory", Vision.DA.AppTablesSchema.TableContentType.Constant, "idRuleCategory")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idRuleCategory
                    /// </summary>
                    public readonly string IdRuleCategory = "idRuleCategory";
                
                    /// <summary>
                    /// ruleCategoryName
                    /// </summary>
                    public readonly string RuleCategoryName = "ruleCategoryName";
                
                }
            }

            
            /// <summary>
            /// BADPLENVOPTION table schema
            /// </summary>
            public class BADplEnvOptionDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplEnvOptionDbSchema() : base(313, "BADPLENVOPTION", "BADplEnvOption", Vision.DA.AppTablesSchema.TableContentType.Constant, "idEnvOption")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idEnvOption
                    /// </summary>
                    public readonly string IdEnvOption = "idEnvOption";
                
                    /// <summary>
                    /// Option Name
                    /// </summary>
                    public readonly string EoName = "eoName";
                
                    /// <summary>
                    /// Option's Value an Integer
                    /// </summary>
                    public readonly string EoIntValue = "eoIntValue";
                
                    /// <summary>
                    /// Option's Value as a String
                    /// </summary>
                    public readonly string EoStrValue = "eoStrValue";
                
                    /// <summary>
                    /// Option's Value as a Date
                    /// </summary>
                    public readonly string EoDateValue = "eoDateValue";
                
                }
            }

            
            /// <summary>
            /// FACTLOGOPTYPE table schema
            /// </summary>
            public class FactLogOpTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal FactLogOpTypeDbSchema() : base(331, "FACTLOGOPTYPE", "FactLogOpType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idFactLogOpType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idFactLogOpType
                    /// </summary>
                    public readonly string IdFactLogOpType = "idFactLogOpType";
                
                    /// <summary>
                    /// factLogOpTypeName
                    /// </summary>
                    public readonly string FactLogOpTypeName = "factLogOpTypeName";
                
                }
            }

            
            /// <summary>
            /// BAINTERFACETYPE table schema
            /// </summary>
            public class BAInterfaceTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BAInterfaceTypeDbSchema() : base(344, "BAINTERFACETYPE", "BAInterfaceType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idInterfaceType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idInterfaceType
                    /// </summary>
                    public readonly string IdInterfaceType = "idInterfaceType";
                
                    /// <summary>
                    /// intTypeName
                    /// </summary>
                    public readonly string IntTypeName = "intTypeName";
                
                }
            }

            
            /// <summary>
            /// TASKSUBTYPE table schema
            /// </summary>
            public class TaskSubTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal TaskSubTypeDbSchema() : base(352, "TASKSUBTYPE", "TaskSubType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idTaskSubType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idTaskSubType
                    /// </summary>
                    public readonly string IdTaskSubType = "idTaskSubType";
                
                    /// <summary>
                    /// tstName
                    /// </summary>
                    public readonly string TstName = "tstName";
                
                }
            }

            
            /// <summary>
            /// SCHEDRUNNINGSTATE table schema
            /// </summary>
            public class SchedRunningStateDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal SchedRunningStateDbSchema() : base(363, "SCHEDRUNNINGSTATE", "SchedRunningState", Vision.DA.AppTablesSchema.TableContentType.Constant, "idSchedRunningState")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idSchedRunningState
                    /// </summary>
                    public readonly string IdSchedRunningState = "idSchedRunningState";
                
                    /// <summary>
                    /// stateName
                    /// </summary>
                    public readonly string StateName = "stateName";
                
                }
            }

            
            /// <summary>
            /// LGMETADATA table schema
            /// </summary>
            public class LgMetadataDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal LgMetadataDbSchema() : base(383, "LGMETADATA", "LgMetadata", Vision.DA.AppTablesSchema.TableContentType.Constant, "idLgMetadata")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idLgMetadata
                    /// </summary>
                    public readonly string IdLgMetadata = "idLgMetadata";
                
                    /// <summary>
                    /// fieldName
                    /// </summary>
                    public readonly string FieldName = "fieldName";
                
                    /// <summary>
                    /// idPrirenorTable
                    /// </summary>
                    public readonly string IdPrirenorTable = "idPrirenorTable";
                
                    /// <summary>
                    /// nameMetadata
                    /// </summary>
                    public readonly string NameMetadata = "nameMetadata";
                
                }
            }

            
            /// <summary>
            /// USERAUTHHISTORY table schema
            /// </summary>
            public class UserAuthHistoryDbSchema : Vision.DA.AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal UserAuthHistoryDbSchema() : base(387, "USERAUTHHISTORY", "UserAuthHistory", Vision.DA.AppTablesSchema.TableContentType.Constant, "idUserAuthHistiory")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idUserAuthHistiory
                    /// </summary>
                    public readonly string IdUserAuthHistiory = "idUserAuthHistiory";
                
                    /// <summary>
                    /// userName
                    /// </summary>
                    public readonly string UserName = "userName";
                
                    /// <summary>
                    /// passwordOrder
                    /// </summary>
                    public readonly string PasswordOrder = "passwordOrder";
                
                    /// <summary>
                    /// password
                    /// </summary>
                    public readonly string Password = "password";
                
                }
            }

            
            /// <summary>
            /// BASCHEDULEOBJTYPE table schema
            /// </summary>
            public class BAScheduleObjTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BAScheduleObjTypeDbSchema() : base(403, "BASCHEDULEOBJTYPE", "BAScheduleObjType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idSchedObjType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idSchedObjType
                    /// </summary>
                    public readonly string IdSchedObjType = "idSchedObjType";
                
                    /// <summary>
                    /// schedObjTypeName
                    /// </summary>
                    public readonly string SchedObjTypeName = "schedObjTypeName";
                
                    /// <summary>
                    /// idPrireNorTables
                    /// </summary>
                    public readonly string IdPrireNorTables = "idPrireNorTables";
                
                }
            }

            
            /// <summary>
            /// GRREPORTSET table schema
            /// </summary>
            public class GrReportSetDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal GrReportSetDbSchema() : base(412, "GRREPORTSET", "GrReportSet", Vision.DA.AppTablesSchema.TableContentType.Constant, "idReportSet")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idReportSet
                    /// </summary>
                    public readonly string IdReportSet = "idReportSet";
                
                    /// <summary>
                    /// rsName
                    /// </summary>
                    public readonly string RsName = "rsName";
                
                }
            }

            
            /// <summary>
            /// GRDATE_OFFSET_TYPE table schema
            /// </summary>
            public class GrDate_Offset_TypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal GrDate_Offset_TypeDbSchema() : base(413, "GRDATE_OFFSET_TYPE", "GrDate_Offset_Type", Vision.DA.AppTablesSchema.TableContentType.Constant, "idDateOffsetType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idDateOffsetType
                    /// </summary>
                    public readonly string IdDateOffsetType = "idDateOffsetType";
                
                    /// <summary>
                    /// rtName
                    /// </summary>
                    public readonly string RtName = "rtName";
                
                }
            }

            
            /// <summary>
            /// BAUNICODEEXCEPTION table schema
            /// </summary>
            public class BAUnicodeExceptionDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BAUnicodeExceptionDbSchema() : base(420, "BAUNICODEEXCEPTION", "BAUnicodeException", Vision.DA.AppTablesSchema.TableContentType.Constant, "idUnicodeException")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idUnicodeException
                    /// </summary>
                    public readonly string IdUnicodeException = "idUnicodeException";
                
                    /// <summary>
                    /// tableName
                    /// </summary>
                    public readonly string TableName = "tableName";
                
                    /// <summary>
                    /// columnName
                    /// </summary>
                    public readonly string ColumnName = "columnName";
                
                    /// <summary>
                    /// fixedDataType
                    /// </summary>
                    public readonly string FixedDataType = "fixedDataType";
                
                }
            }

            
            /// <summary>
            /// BACASEACCESSTYPE table schema
            /// </summary>
            public class BACaseAccessTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BACaseAccessTypeDbSchema() : base(460, "BACASEACCESSTYPE", "BACaseAccessType", Vision.DA.AppTablesSchema.TableContentType.Constant, "caType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// caType
                    /// </summary>
                    public readonly string CaType = "caType";
                
                    /// <summary>
                    /// caTypeName
                    /// </summary>
                    public readonly string CaTypeName = "caTypeName";
                
                }
            }

            
            /// <summary>
            /// BABIZAGITABLELOGTYPE table schema
            /// </summary>
            public class BAPrirenorTableLogTypeDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal BAPrirenorTableLogTypeDbSchema() : base(463, "BABIZAGITABLELOGTYPE", "BAPrirenorTableLogType", Vision.DA.AppTablesSchema.TableContentType.Constant, "idPrirenorTableLogType")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idPrirenorTableLogType
                    /// </summary>
                    public readonly string IdPrirenorTableLogType = "idPrirenorTableLogType";
                
                    /// <summary>
                    /// idPrirenorTables
                    /// </summary>
                    public readonly string IdPrirenorTables = "idPrirenorTables";
                
                    /// <summary>
                    /// fieldName
                    /// </summary>
                    public readonly string FieldName = "fieldName";
                
                }
            }

            
            /// <summary>
            /// COMMENTCATEGORY table schema
            /// </summary>
            public class CommentCategoryDbSchema : Vision.DA.AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Table columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
            
                /// <summary>
                /// Constructor
                /// </summary>
                internal CommentCategoryDbSchema() : base(471, "COMMENTCATEGORY", "CommentCategory", Vision.DA.AppTablesSchema.TableContentType.Constant, "idCommentCategory")
                {
                }
            
                /// <summary>
                /// Contains all table columns
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// idCommentCategory
                    /// </summary>
                    public readonly string IdCommentCategory = "idCommentCategory";
                
                    /// <summary>
                    /// categoryName
                    /// </summary>
                    public readonly string CategoryName = "categoryName";
                
                }
            }

        }

        /// <summary>
        /// Table schema for Metadata tables groups
        /// </summary>
        public partial class MetadataDbSchema : Vision.DA.AppTablesSchema.ITableGroup
        {
            /// <summary>
            /// Table content type - Metadata
            /// </summary>
            public Vision.DA.AppTablesSchema.TableContentType ContentType
            {
                // The getter holds no state and takes no input, so every instance of this group
                // reports the same content kind, and the value cannot vary with configuration or
                // construction order. It is the group marker that separates metadata tables from
                // the constant lookup tables above.
                get
                {
                    // The tables in the constant group pass TableContentType.Constant to their
                    // base constructors, while this group states its kind here instead. Any table
                    // meant to belong to this group should carry Metadata as well, so that a check
                    // of the table's kind and a check of its group give the same answer.
                    return Vision.DA.AppTablesSchema.TableContentType.Metadata;
                }
            }
        }
    }
}
