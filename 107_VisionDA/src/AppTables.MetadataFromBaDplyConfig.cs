/*
 * Declares, inside the metadata table group, one nested schema class per database table. Each
 * class derives from AppTablesSchema.AppTableWithIdentity and passes its base constructor a table
 * number, an upper-case table name, a mixed-case name, the Metadata content type and the name of
 * its identity column. Column names are exposed as readonly strings on a nested TableColumns
 * class, reached through each schema's readonly Columns field, so callers write
 * schema.Columns.SomeName instead of repeating literals. Constructors are internal, so only code
 * in this assembly can create these schema objects. The classes here add no state beyond these
 * fixed strings and need no call order.
 */
namespace Vision.DA
{
    #region App Table Metadata Schema

    public partial class AppTables
    {
        #region Metadata DB schema

        public partial class MetadataDbSchema : AppTablesSchema.ITableGroup
        {
            /// <summary>
            /// Schema for BADPLYCONFIG. The identity column passed to the base, idBaDplyConfig, is
            /// the same literal as the IdBaDplyConfig column below. The other classes in this file
            /// repeat this pattern, so renaming a key column means changing both strings.
            /// </summary>
            public class BaDplyConfigDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Created once per schema instance. Because the field is readonly, it cannot be
                /// swapped after construction. Its TableColumns holds only readonly strings, so
                /// every name read through it stays fixed for the life of the schema object.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// The second argument is always the upper-case form of the third (BADPLYCONFIG for
                /// BaDplyConfig), and every constructor in this file follows that rule. The first
                /// argument, 327 here, is different in each class and rises through the file with
                /// gaps, for example 351 to 355 to 364.
                /// </summary>
                internal BaDplyConfigDbSchema() : base(327, "BADPLYCONFIG", "BaDplyConfig", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBaDplyConfig") { }
                /// <summary>
                /// Nested per table, so each schema's TableColumns is a separate type. Same-named
                /// fields in different tables, such as ParamName or IdEnt, are unrelated members
                /// that happen to hold equal strings.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdBaDplyConfig = "idBaDplyConfig";
                    public readonly string BaDplyConfigFile = "baDplyConfigFile";
                    /// <summary>
                    /// Every TableColumns in this file declares one guid-prefixed and one
                    /// dply-prefixed column. The casing of their suffix can differ from the key
                    /// column: here it is guidBADplyConfig beside idBaDplyConfig. Copy each literal
                    /// as written instead of building it from a prefix and the class name.
                    /// </summary>
                    public readonly string GuidBADplyConfig = "guidBADplyConfig";
                    public readonly string DplyBADplyConfig = "dplyBADplyConfig";
                    public readonly string DcFileVersion = "dcFileVersion";
                    public readonly string DcMapType = "dcMapType";
                }
            }
            /// <summary>
            /// Definition table for entity parameters. Besides its key and guid/dply pair it holds
            /// paramName, paramDefaultValue, CommonToAllEnvsDefault, paramRequired and
            /// displayOrder. BAEnvParamIntDbSchema and BAEnvParamProviderDbSchema declare these
            /// same five non-key literals, so code that reads one family can share those names.
            /// Only the key and guid/dply names differ per family.
            /// </summary>
            public class BAEnvParamEntityExDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamEntityExDbSchema() : base(335, "BAENVPARAMENTITYEX", "BAEnvParamEntityEx", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamEntityEx") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamEntityEx = "idEnvParamEntityEx";
                    public readonly string ParamName = "paramName";
                    public readonly string ParamDefaultValue = "paramDefaultValue";
                    /// <summary>
                    /// Stored with an upper-case first letter, unlike the camel-case columns around
                    /// it, so it has to be matched exactly as written wherever name comparison is
                    /// case-sensitive.
                    /// </summary>
                    public readonly string CommonToAllEnvsDefault = "CommonToAllEnvsDefault";
                    public readonly string GuidEnvParamEntityEx = "guidEnvParamEntityEx";
                    public readonly string DplyEnvParamEntityEx = "dplyEnvParamEntityEx";
                    public readonly string ParamRequired = "paramRequired";
                    public readonly string DisplayOrder = "displayOrder";
                }
            }
            /// <summary>
            /// Value rows for entity parameters. IdEnvParamEntityEx holds the same literal as the
            /// identity column of BAEnvParamEntityExDbSchema, and idBAEnvironment, idEnt and
            /// paramValue sit beside it. The Int and Provider value tables have the same shape,
            /// with idInterface or idProvider where this one has idEnt.
            /// </summary>
            public class BAEnvParamValueEntityExDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamValueEntityExDbSchema() : base(336, "BAENVPARAMVALUEENTITYEX", "BAEnvParamValueEntityEx", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamValueEntityEx") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamValueEntityEx = "idEnvParamValueEntityEx";
                    public readonly string IdEnvParamEntityEx = "idEnvParamEntityEx";
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    public readonly string IdEnt = "idEnt";
                    public readonly string ParamValue = "paramValue";
                    public readonly string GuidBAEnvParamValueEntityEx = "guidBAEnvParamValueEntityEx";
                    public readonly string DplyBAEnvParamValueEntityEx = "dplyBAEnvParamValueEntityEx";
                }
            }
            /// <summary>
            /// Pairs an idEnt column with an idAttrib column. The literal idEnt is spelled
            /// identically in BAEnvParamValueEntityEx, DWDimension and BAEnvParamEntityExFlags, and
            /// idAttrib reappears in LgEntityMetadata.
            /// </summary>
            public class EntityBizKeyDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal EntityBizKeyDbSchema() : base(339, "ENTITYBIZKEY", "EntityBizKey", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEntityBizKey") { }
                public class TableColumns
                {
                    public readonly string IdEntityBizKey = "idEntityBizKey";
                    public readonly string IdEnt = "idEnt";
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string GuidEntityBizKey = "guidEntityBizKey";
                    public readonly string DplyEntityBizKey = "dplyEntityBizKey";
                }
            }
            /// <summary>
            /// Uses a name, display-name and description trio under the ercd prefix. BAPool and
            /// BAInterface declare the same trio under the pool and int prefixes, so the stored
            /// strings differ even though the field roles line up.
            /// </summary>
            public class BAErrorCodeDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAErrorCodeDbSchema() : base(342, "BAERRORCODE", "BAErrorCode", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idErrorCode") { }
                public class TableColumns
                {
                    public readonly string IdErrorCode = "idErrorCode";
                    public readonly string ErcdName = "ercdName";
                    public readonly string ErcdDisplayName = "ercdDisplayName";
                    public readonly string ErcdDescription = "ercdDescription";
                    public readonly string GuidErrorCode = "guidErrorCode";
                    public readonly string DplyErrorCode = "dplyErrorCode";
                }
            }
            /// <summary>
            /// Same shape as the error-code table: a pool-prefixed name, display-name and
            /// description trio plus the key and guid/dply pair.
            /// </summary>
            public class BAPoolDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAPoolDbSchema() : base(343, "BAPOOL", "BAPool", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idPool") { }
                public class TableColumns
                {
                    public readonly string IdPool = "idPool";
                    public readonly string PoolName = "poolName";
                    public readonly string PoolDisplayName = "poolDisplayName";
                    public readonly string PoolDescription = "poolDescription";
                    public readonly string GuidPool = "guidPool";
                    public readonly string DplyPool = "dplyPool";
                }
            }
            /// <summary>
            /// Its identity column, idInterface, is the literal carried by IdInterface in
            /// BAEnvParamValueInt, BAInterfaceInstance and BAEnvParamIntFlags. The table itself
            /// adds idSystem and idInterfaceType reference columns next to the int-prefixed trio.
            /// </summary>
            public class BAInterfaceDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAInterfaceDbSchema() : base(345, "BAINTERFACE", "BAInterface", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idInterface") { }
                public class TableColumns
                {
                    public readonly string IdInterface = "idInterface";
                    public readonly string IntName = "intName";
                    public readonly string IntDisplayName = "intDisplayName";
                    public readonly string IntDescription = "intDescription";
                    public readonly string IdSystem = "idSystem";
                    public readonly string IdInterfaceType = "idInterfaceType";
                    public readonly string GuidBAInterface = "guidBAInterface";
                    public readonly string DplyBAInterface = "dplyBAInterface";
                    public readonly string IntXMLAsString = "intXMLAsString";
                    public readonly string IntPropperObjs = "intPropperObjs";
                    /// <summary>
                    /// WSType and ContentType are stored with an upper-case first letter, unlike
                    /// the int-prefixed camel-case columns of the same table.
                    /// </summary>
                    public readonly string WSType = "WSType";
                    public readonly string ContentType = "ContentType";
                }
                
            }
            /// <summary>
            /// Definition table for interface parameters. It declares the same five non-key
            /// literals as BAEnvParamEntityExDbSchema, including CommonToAllEnvsDefault with its
            /// leading capital.
            /// </summary>
            public class BAEnvParamIntDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamIntDbSchema() : base(346, "BAENVPARAMINT", "BAEnvParamInt", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamInt") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamInt = "idEnvParamInt";
                    public readonly string ParamName = "paramName";
                    public readonly string ParamDefaultValue = "paramDefaultValue";
                    public readonly string CommonToAllEnvsDefault = "CommonToAllEnvsDefault";
                    public readonly string GuidEnvParamInt = "guidEnvParamInt";
                    public readonly string DplyEnvParamInt = "dplyEnvParamInt";
                    public readonly string ParamRequired = "paramRequired";
                    public readonly string DisplayOrder = "displayOrder";
                }
            }
            /// <summary>
            /// Value rows for interface parameters. IdEnvParamInt matches this family's definition
            /// key, and IdInterface matches BAInterface's identity column. The shape otherwise
            /// mirrors the entity value table, with idInterface where that table has idEnt.
            /// </summary>
            public class BAEnvParamValueIntDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamValueIntDbSchema() : base(347, "BAENVPARAMVALUEINT", "BAEnvParamValueInt", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamValueInt") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamValueInt = "idEnvParamValueInt";
                    public readonly string IdEnvParamInt = "idEnvParamInt";
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    public readonly string IdInterface = "idInterface";
                    public readonly string ParamValue = "paramValue";
                    public readonly string GuidBAEnvParamValueInt = "guidBAEnvParamValueInt";
                    public readonly string DplyBAEnvParamValueInt = "dplyBAEnvParamValueInt";
                }
            }
            /// <summary>
            /// The widest column set in this file. It references idInterface, three idEntitySchema*
            /// columns, idRuleToManageError, idTransition and idTask, and carries XPath,
            /// error-check, mapping and REST columns as plain name strings.
            /// </summary>
            public class BAInterfaceInstanceDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();


                /// <summary>
                /// Passes 348 and the key idInterfaceInstance, and follows the same upper-case and
                /// mixed-case naming rule as the other constructors.
                /// </summary>
                internal BAInterfaceInstanceDbSchema() : base(348, "BAINTERFACEINSTANCE", "BAInterfaceInstance", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idInterfaceInstance") { }
                public class TableColumns
                {
                    public readonly string IdInterfaceInstance = "idInterfaceInstance";
                    public readonly string IntInstName = "intInstName";
                    public readonly string IntInstDisplayName = "intInstDisplayName";
                    public readonly string IdInterface = "idInterface";
                    public readonly string IdEntitySchemaOutput = "idEntitySchemaOutput";
                    public readonly string IdEntitySchemaXslOutput = "idEntitySchemaXslOutput";
                    public readonly string IdEntitySchemaXslInput = "idEntitySchemaXslInput";
                    public readonly string IntInstOutputXPath = "intInstOutputXPath";
                    public readonly string IntInstInputXPath = "intInstInputXPath";
                    public readonly string IntInstSaveResponse = "intInstSaveResponse";
                    public readonly string IntInstErrorSchema = "intInstErrorSchema";
                    public readonly string IntInstErrorName = "intInstErrorName";
                    public readonly string IntInstErrorXPath = "intInstErrorXPath";
                    public readonly string IdRuleToManageError = "idRuleToManageError";
                    public readonly string GuidBAInterfaceInstance = "guidBAInterfaceInstance";
                    public readonly string DplyBAInterfaceInstance = "dplyBAInterfaceInstance";
                    public readonly string IntInstResponseSchema = "intInstResponseSchema";
                    public readonly string IntInstErrorXPathToCheck = "intInstErrorXPathToCheck";
                    public readonly string IntInstErrorXPathOp = "intInstErrorXPathOp";
                    public readonly string IntInstErroValueToCheck = "intInstErroValueToCheck";
                    /// <summary>
                    /// From BAAction on, most names are stored in PascalCase or with upper-case
                    /// runs (OutputMapping, RESTServiceURL, RESTMethod), while idTransition and
                    /// idTask stay camel case. Copy each literal instead of assuming one casing
                    /// style.
                    /// </summary>
                    public readonly string BAAction= "BAAction";
                    public readonly string IdTransition = "idTransition";
                    public readonly string IdTask = "idTask";
                    public readonly string OutputMapping = "OutputMapping";
                    public readonly string InputMapping = "InputMapping";
                    /// <summary>
                    /// The field name and the stored column name differ in case: the field is Wsdl
                    /// but the column is WSDL. Queries must use the string value, not the field
                    /// identifier.
                    /// </summary>
                    public readonly string Wsdl = "WSDL";
                    public readonly string RESTServiceURL = "RESTServiceURL";
                    public readonly string QueryParamsMapping = "QueryParamsMapping";
                    public readonly string OutputCustomTable = "OutputCustomTable";
                    public readonly string InputCustomTable = "InputCustomTable";
                    public readonly string RESTMethod = "RESTMethod";
                }
            }
            /// <summary>
            /// Provider rows carry idSrcClass, idSrcAssembly and idSrcSystem reference columns plus
            /// enableVirt and enableRep. Its ProviderName, ProviderDisplayName and
            /// ProviderDescription literals are PascalCase, unlike the camel-case name trios of
            /// BAPool or BAErrorCode.
            /// </summary>
            public class ProviderDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal ProviderDbSchema() : base(349, "PROVIDER", "Provider", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idProvider") { }
                public class TableColumns
                {
                    public readonly string IdProvider = "idProvider";
                    public readonly string ProviderName = "ProviderName";
                    public readonly string ProviderDisplayName = "ProviderDisplayName";
                    public readonly string ProviderDescription = "ProviderDescription";
                    public readonly string IdSrcClass = "idSrcClass";
                    public readonly string IdSrcAssembly = "idSrcAssembly";
                    public readonly string IdSrcSystem = "idSrcSystem";
                    public readonly string EnableVirt = "enableVirt";
                    public readonly string EnableRep =  "enableRep";
                    public readonly string GuidProvider = "guidProvider";
                    public readonly string DplyProvider = "dplyProvider";
                }
            }
            /// <summary>
            /// Definition table for provider parameters. It declares the same five non-key literals
            /// as the entity and interface definition tables, differing only in its key and
            /// guid/dply names.
            /// </summary>
            public class BAEnvParamProviderDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamProviderDbSchema() : base(350, "BAENVPARAMPROVIDER", "BAEnvParamProvider", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamProvider") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamProvider = "idEnvParamProvider";
                    public readonly string ParamName = "paramName";
                    public readonly string ParamDefaultValue = "paramDefaultValue";
                    public readonly string CommonToAllEnvsDefault = "CommonToAllEnvsDefault";
                    public readonly string GuidEnvParamProvider = "guidEnvParamProvider";
                    public readonly string DplyEnvParamProvider = "dplyEnvParamProvider";
                    public readonly string ParamRequired = "paramRequired";
                    public readonly string DisplayOrder = "displayOrder";
                }
            }
            /// <summary>
            /// Value rows for provider parameters. IdEnvParamProvider matches this family's
            /// definition key, and idProvider matches ProviderDbSchema's identity column, in the
            /// position idEnt holds in the entity value table.
            /// </summary>
            public class BAEnvParamValueProviderDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamValueProviderDbSchema() : base(351, "BAENVPARAMVALUEPROVIDER", "BAEnvParamValueProvider", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamValueProvider") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamValueProvider = "idEnvParamValueProvider";
                    public readonly string IdEnvParamProvider = "idEnvParamProvider";
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    public readonly string IdProvider = "idProvider";
                    public readonly string ParamValue = "paramValue";
                    public readonly string GuidBAEnvParamValueProvider = "guidBAEnvParamValueProvider";
                    public readonly string DplyBAEnvParamValueProvider = "dplyBAEnvParamValueProvider";
                }
            }
            /// <summary>
            /// Its identity column, idDimension, is the literal also declared by DWDimensionContext
            /// and DWReportTab. The table links to an entity through idEnt and has a userDefined
            /// column next to its dim-prefixed name, display name and description.
            /// </summary>
            public class DWDimensionDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal DWDimensionDbSchema() : base(355, "DWDIMENSION", "DWDimension", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idDimension") { }
                public class TableColumns
                {
                    public readonly string IdDimension = "idDimension";
                    public readonly string IdEnt = "idEnt";
                    public readonly string DimName = "dimName";
                    public readonly string GuidDimension = "guidDimension";
                    public readonly string UserDefined = "userDefined";
                    public readonly string DplyDimension = "dplyDimension";
                    public readonly string DimDisplayName = "dimDisplayName";
                    public readonly string DimDescription = "dimDescription";
                }
            }
            /// <summary>
            /// References a dimension by the plain idDimension literal and adds appPath and
            /// srcEntityPath as path columns.
            /// </summary>
            public class DWDimensionContextDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal DWDimensionContextDbSchema() : base(356, "DWDIMENSIONCONTEXT", "DWDimensionContext", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idDimensionContext") { }
                public class TableColumns
                {
                    public readonly string IdDimensionContext = "idDimensionContext";
                    public readonly string IdDimension = "idDimension";
                    public readonly string AppPath  = "appPath";
                    public readonly string SrcEntityPath = "srcEntityPath";
                    public readonly string GuidDimensionContext = "guidDimensionContext";
                    public readonly string DplyDimensionContext = "dplyDimensionContext";
                }
            }
            /// <summary>
            /// A short lookup shape: tzName and tzDisplayName with the key and guid/dply pair.
            /// </summary>
            public class BATimeZoneDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BATimeZoneDbSchema() : base(364, "BATIMEZONE", "BATimeZone", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBATimeZone") { }
                public class TableColumns
                {
                    public readonly string IdBATimeZone = "idBATimeZone";
                    public readonly string TzName = "tzName";
                    public readonly string TzDisplayName = "tzDisplayName";
                    public readonly string GuidBATimeZone = "guidBATimeZone";
                    public readonly string DplyBATimeZone = "dplyBATimeZone";
                }
            }
            /// <summary>
            /// Flags table for interface parameters, joining an idInterface and an idEnvParamInt
            /// column with CommonToAllEnvs. That literal is not the CommonToAllEnvsDefault used by
            /// the definition tables, so the two names cannot be used in place of each other.
            /// </summary>
            public class BAEnvParamIntFlagsDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamIntFlagsDbSchema() : base(372, "BAENVPARAMINTFLAGS", "BAEnvParamIntFlags", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamIntFlags") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamIntFlags = "idEnvParamIntFlags";
                    public readonly string IdInterface = "idInterface";
                    public readonly string IdEnvParamInt = "idEnvParamInt";
                    public readonly string CommonToAllEnvs = "CommonToAllEnvs";
                    public readonly string GuidEnvParamIntFlags = "guidEnvParamIntFlags";
                    public readonly string DplyEnvParamIntFlags = "dplyEnvParamIntFlags";
                }
            }
            /// <summary>
            /// Links idReport and idMeasure with no further data columns beyond the key and
            /// guid/dply pair.
            /// </summary>
            public class DWReportMeasureDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal DWReportMeasureDbSchema() : base(373, "DWREPORTMEASURE", "DWReportMeasure", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idReportMeasure") { }
                public class TableColumns
                {
                    public readonly string IdReportMeasure = "idReportMeasure";
                    public readonly string IdReport = "idReport";
                    public readonly string IdMeasure = "idMeasure";
                    public readonly string GuidReportMeasure = "guidReportMeasure";
                    public readonly string DplyReportMeasure = "dplyReportMeasure";
                }
            }
            /// <summary>
            /// Links idReport to a dimension using the plain idDimension literal, the same string
            /// as DWDimension's identity column.
            /// </summary>
            public class DWReportTabDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal DWReportTabDbSchema() : base(374, "DWREPORTTAB", "DWReportTab", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idReportTab") { }
                public class TableColumns
                {
                    public readonly string IdReportTab = "idReportTab";
                    public readonly string IdReport = "idReport";
                    public readonly string IdDimension = "idDimension";
                    public readonly string GuidReportTab = "guidReportTab";
                    public readonly string DplyReportTab = "dplyReportTab";
                }
            }
            /// <summary>
            /// Refers to dimensions through two differently named columns, idTabDimension and
            /// idSlicerDimension. Neither equals DWDimension's key literal, unlike DWReportTab,
            /// which uses idDimension directly.
            /// </summary>
            public class DWTabSlicerDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal DWTabSlicerDbSchema() : base(375, "DWTABSLICER", "DWTabSlicer", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idTabSlicer") { }
                public class TableColumns
                {
                    public readonly string IdTabSlicer = "idTabSlicer";
                    public readonly string IdReport = "idReport";
                    public readonly string IdTabDimension = "idTabDimension";
                    public readonly string IdSlicerDimension = "idSlicerDimension";
                    public readonly string GuidTabSlicer = "guidTabSlicer";
                    public readonly string DplyTabSlicer = "dplyTabSlicer";
                }
            }
            /// <summary>
            /// Flags table for provider parameters, with the same three-column shape as the
            /// interface flags table and idProvider in place of idInterface.
            /// </summary>
            public class BAEnvParamProviderFlagsDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamProviderFlagsDbSchema() : base(377, "BAENVPARAMPROVIDERFLAGS", "BAEnvParamProviderFlags", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamProviderFlags") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamProviderFlags = "idEnvParamProviderFlags";
                    public readonly string IdProvider = "idProvider";
                    public readonly string IdEnvParamProvider = "idEnvParamProvider";
                    public readonly string CommonToAllEnvs = "CommonToAllEnvs";
                    public readonly string GuidEnvParamProviderFlags = "guidEnvParamProviderFlags";
                    public readonly string DplyEnvParamProviderFlags = "dplyEnvParamProviderFlags";
                }
            }
            /// <summary>
            /// Flags table for entity parameters, with idEnt in the owner position. The three flags
            /// tables all store CommonToAllEnvs with this exact casing.
            /// </summary>
            public class BAEnvParamEntityExFlagsDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BAEnvParamEntityExFlagsDbSchema() : base(378, "BAENVPARAMENTITYEXFLAGS", "BAEnvParamEntityExFlags", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idEnvParamEntityExFlags") { }
                public class TableColumns
                {
                    public readonly string IdEnvParamEntityExFlags = "idEnvParamEntityExFlags";
                    public readonly string IdEnt = "idEnt";
                    public readonly string IdEnvParamEntityEx = "idEnvParamEntityEx";
                    public readonly string CommonToAllEnvs = "CommonToAllEnvs";
                    public readonly string GuidEnvParamEntityExFlags = "guidEnvParamEntityExFlags";
                    public readonly string DplyEnvParamEntityExFlags = "dplyEnvParamEntityExFlags";
                }
            }
            /// <summary>
            /// Holds a resValue keyed by idLgLanguage, idLgEntityMetadata and idSurrogateKey.
            /// idLgLanguage and idLgEntityMetadata are the identity literals of LgLanguageDbSchema
            /// and LgEntityMetadataDbSchema.
            /// </summary>
            public class LgEntityDataDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal LgEntityDataDbSchema() : base(379, "LGENTITYDATA", "LgEntityData", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idLgEntityData") { }
                public class TableColumns
                {
                    public readonly string IdLgEntityData = "idLgEntityData";
                    public readonly string IdLgLanguage = "idLgLanguage";
                    public readonly string IdLgEntityMetadata = "idLgEntityMetadata";
                    public readonly string IdSurrogateKey = "idSurrogateKey";
                    public readonly string ResValue = "resValue";
                    public readonly string GuidLgEntityData = "guidLgEntityData";
                    public readonly string DplyLgEntityData = "dplyLgEntityData";
                }
            }
            /// <summary>
            /// Apart from its key and guid/dply pair, its only column is idAttrib.
            /// </summary>
            public class LgEntityMetadataDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal LgEntityMetadataDbSchema() : base(380, "LGENTITYMETADATA", "LgEntityMetadata", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idLgEntityMetadata") { }
                public class TableColumns
                {
                    public readonly string IdLgEntityMetadata = "idLgEntityMetadata";
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string GuidLgEntityMetadata = "guidLgEntityMetadata";
                    public readonly string DplyLgEntityMetadata = "dplyLgEntityMetadata";
                }
            }
            /// <summary>
            /// Its identity literal idLgLanguage is the string held by IdLgLanguage in
            /// LgEntityData, LgMdData and LgResourceData. Beside cultureName and cultureDisplayName
            /// it stores language, country and state as separate columns.
            /// </summary>
            public class LgLanguageDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal LgLanguageDbSchema() : base(381, "LGLANGUAGE", "LgLanguage", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idLgLanguage") { }
                public class TableColumns
                {
                    public readonly string IdLgLanguage = "idLgLanguage";
                    public readonly string CultureName = "cultureName";
                    public readonly string Language = "language";
                    public readonly string Country = "country";
                    public readonly string State = "state";
                    public readonly string CultureDisplayName = "cultureDisplayName";
                    /// <summary>
                    /// Here "LG" is upper case in both the field name and the literal
                    /// (guidLGLanguage, dplyLGLanguage), while the class and key column use "Lg".
                    /// </summary>
                    public readonly string GuidLGLanguage = "guidLGLanguage";
                    public readonly string DplyLGLanguage = "dplyLGLanguage";
                }
            }
            /// <summary>
            /// Same shape as LgEntityData, but with idLgMetadata in the slot where that table has
            /// idLgEntityMetadata. The two literals differ, so code shared between the tables
            /// cannot reuse that column name.
            /// </summary>
            public class LgMdDataDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal LgMdDataDbSchema() : base(382, "LGMDDATA", "LgMdData", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idLgMdData") { }
                public class TableColumns
                {
                    public readonly string IdLgMdData = "idLgMdData";
                    public readonly string IdLgMetadata = "idLgMetadata";
                    public readonly string IdLgLanguage = "idLgLanguage";
                    public readonly string IdSurrogateKey = "idSurrogateKey";
                    public readonly string ResValue = "resValue";
                    public readonly string GuidLgMdData = "guidLgMdData";
                    public readonly string DplyLgMdData = "dplyLgMdData";
                }
            }
            /// <summary>
            /// Only a lgResourceName column besides the key and guid/dply pair. Its key,
            /// idLgResource, is referenced by LgResourceData.
            /// </summary>
            public class LgResourceDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal LgResourceDbSchema() : base(384, "LGRESOURCE", "LgResource", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idLgResource") { }
                public class TableColumns
                {
                    public readonly string IdLgResource = "idLgResource";
                    public readonly string LgResourceName = "lgResourceName";
                    public readonly string GuidLgResource = "guidLgResource";
                    public readonly string DplyLgResource = "dplyLgResource";
                }
            }
            /// <summary>
            /// Holds resValue per idLgLanguage and idLgResource. Unlike LgEntityData and LgMdData
            /// it has no idSurrogateKey column.
            /// </summary>
            public class LgResourceDataDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal LgResourceDataDbSchema() : base(385, "LGRESOURCEDATA", "LgResourceData", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idLgResourceData") { }
                public class TableColumns
                {
                    public readonly string IdLgResourceData = "idLgResourceData";
                    public readonly string IdLgLanguage = "idLgLanguage";
                    public readonly string IdLgResource = "idLgResource";
                    public readonly string ResValue = "resValue";
                    public readonly string GuidLgResourceData = "guidLgResourceData";
                    public readonly string DplyLgResourceData = "dplyLgResourceData";
                }
            }
            /// <summary>
            /// Uses a blb-prefixed name, display-name and description trio plus blbXPath. It
            /// references a workflow through idWorkflow, which sits between the guid and dply
            /// columns in declaration order.
            /// </summary>
            public class BizLetterBindingDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();
                internal BizLetterBindingDbSchema() : base(392, "BIZLETTERBINDING", "BizLetterBinding", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBizLetterBinding") { }
                public class TableColumns
                {
                    public readonly string IdBizLetterBinding = "idBizLetterBinding";
                    public readonly string BlbName = "blbName";
                    public readonly string BlbDisplayName = "blbDisplayName";
                    public readonly string BlbDescription = "blbDescription";
                    public readonly string BlbXPath = "blbXPath";
                    public readonly string GuidBizLetterBinding = "guidBizLetterBinding";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string DplyBizLetterBinding = "dplyBizLetterBinding";
                }
            }
            public partial class BizLetterConditionDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Follows the same pattern as the classes above: one readonly TableColumns
                /// instance per schema object, fixed after construction.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 393, the highest table number in this file, and the key
                /// idBizLetterCondition, again with the upper-case second argument matching the
                /// mixed-case third.
                /// </summary>
                internal BizLetterConditionDbSchema() : base(393, "BIZLETTERCONDITION", "BizLetterCondition", Vision.DA.AppTablesSchema.TableContentType.Metadata, "idBizLetterCondition") { }
            }
        }

        #endregion
    }

    #endregion
}
