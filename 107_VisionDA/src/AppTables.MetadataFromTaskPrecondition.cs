/*
 * Describes, as partial classes nested inside AppTables.MetadataDbSchema, a set of table
 * descriptors derived from AppTableWithIdentity. Each descriptor's internal constructor passes the
 * base a numeric argument, an upper-case table name, a mixed-case table name,
 * TableContentType.Metadata and the name of the identity column. Most descriptors also expose a
 * readonly Columns field holding a TableColumns object, whose readonly strings give the exact
 * column names so callers can write Columns.IdSystem instead of a literal. No code here runs
 * logic: all values are fixed once a descriptor is built. The only links between parts are
 * textual: the identity name given to a base constructor comes back as the first column string,
 * and several column strings repeat another table's identity name.
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA
{
    /// <summary>
    /// Facilitates the access to dataBase tables
    /// </summary>
    public partial class AppTables
    {
        #region Subclasses

        /// <summary>
        /// Schema of specific group of tables
        /// </summary>
        public partial class MetadataDbSchema : ITableGroup
        {
            #region Subclasses
            /// <summary>
            /// Schema of TaskPrecondition Table
            /// </summary>
            public partial class TaskPreconditionDbSchema : AppTableWithIdentity
            {
                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Column names of the TaskPrecondition table, in the same shape as the other
                    /// column sets: the identity column first, then the columns that hold other
                    /// ids, then a guid-prefixed and a dply-prefixed column. The fields are
                    /// readonly instance fields, not const. They can only be read through a
                    /// TableColumns instance, and because they are not compile-time constants they
                    /// cannot serve as switch case labels, attribute arguments or default parameter
                    /// values.
                    /// </summary>
                    public readonly string IdTaskPrecondition = "idTaskPrecondition";
                    /// <summary>
                    /// The text "idTask" also appears as IdTask in BATestAssertionDetail,
                    /// BaTestCaseTask and BATestPath. Each copy is a separate literal, so renaming
                    /// the column means editing all four.
                    /// </summary>
                    public readonly string IdTask = "idTask";
                    public readonly string IdRule = "idRule";
                    public readonly string GuidTaskPrecondition = "guidTaskPrecondition";
                    public readonly string DplyTaskPrecondition = "dplyTaskPrecondition";
                }

                #endregion
            }
            /// <summary>
            /// Schema of EntitySchema Table
            /// </summary>
            public partial class EntitySchemaDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal EntitySchemaDbSchema() : base(249, "ENTITYSCHEMA", "EntitySchema", TableContentType.Metadata, "idEntitySchema") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The first string matches the identity column name that EntitySchemaDbSchema
                    /// passes to its base constructor. The two are independent literals, so a
                    /// rename that touches only one leaves Columns.IdEntitySchema and the base's
                    /// identity name out of step. The Columns initializer builds a new TableColumns
                    /// for each EntitySchemaDbSchema instance, and readonly stops both the field
                    /// and these strings from being reassigned after construction.
                    /// </summary>
                    public readonly string IdEntitySchema = "idEntitySchema";
                    /// <summary>
                    /// Same text as IdEnt in BAScopeItemDef's columns. The two fields are separate,
                    /// so changing one leaves the other as it is.
                    /// </summary>
                    public readonly string IdEnt = "idEnt";
                    public readonly string EntSchName = "entSchName";
                    public readonly string EntSchDescription = "entSchDescription";
                    public readonly string EntSchXml = "entSchXml";
                    public readonly string EntSchDefault = "entSchDefault";
                    public readonly string GuidEntitySchema = "guidEntitySchema";
                    public readonly string DplyEntitySchema = "dplyEntitySchema";
                }

                #endregion
            }
            /// <summary>
            /// Schema of EntitySchemaXsl Table
            /// </summary>
            public partial class EntitySchemaXslDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal EntitySchemaXslDbSchema() : base(250, "ENTITYSCHEMAXSL", "EntitySchemaXsl", TableContentType.Metadata, "idEntitySchemaXsl") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string. It equals the last argument of the
                    /// EntitySchemaXslDbSchema base constructor call, which also passes the numeric
                    /// argument 250 and TableContentType.Metadata, as the EntitySchema descriptor
                    /// does with 249.
                    /// </summary>
                    public readonly string IdEntitySchemaXsl = "idEntitySchemaXsl";
                    /// <summary>
                    /// Holds the same text as EntitySchemaDbSchema's identity column and its
                    /// IdEntitySchema field. Renaming that identity column does not update this
                    /// copy.
                    /// </summary>
                    public readonly string IdEntitySchema = "idEntitySchema";
                    public readonly string XslName = "xslName";
                    public readonly string XslDescription = "xslDescription";
                    public readonly string XslFile = "xslFile";
                    public readonly string XslDirection = "xslDirection";
                    public readonly string GuidEntitySchemaXsl = "guidEntitySchemaXsl";
                    public readonly string DplyEntitySchemaXsl = "dplyEntitySchemaXsl";
                }

                #endregion
            }
            /// <summary>
            /// Schema of LDAPConf Table
            /// </summary>
            public partial class LDAPConfDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal LDAPConfDbSchema() : base(253, "LDAPCONF", "LDAPConf", TableContentType.Metadata, "idLDAPConf") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string. It is repeated as the last argument to the
                    /// LDAPConfDbSchema base constructor, so both places must change together. The
                    /// strings keep the capitalised "LDAP" in the identity, guid and dply names,
                    /// while the three middle columns begin with a lower-case "ldap".
                    /// </summary>
                    public readonly string IdLDAPConf = "idLDAPConf";
                    public readonly string LdapConfType = "ldapConfType";
                    public readonly string LdapConfKey = "ldapConfKey";
                    public readonly string LdapConfValue = "ldapConfValue";
                    public readonly string GuidLDAPConf = "guidLDAPConf";
                    public readonly string DplyLDAPConf = "dplyLDAPConf";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BAEnvParameter Table
            /// </summary>
            public partial class BAEnvParameterDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BAEnvParameterDbSchema() : base(255, "BAENVPARAMETER", "BAEnvParameter", TableContentType.Metadata, "idEnvParameter") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity name "idEnvParameter" drops the "BA" that the table name
                    /// "BAEnvParameter" carries. It cannot be derived from the table name by a
                    /// simple rule, so it has to be copied exactly, as the base constructor call
                    /// does. BAEnvParameterValueDbSchema's IdEnvParameter repeats it.
                    /// </summary>
                    public readonly string IdEnvParameter = "idEnvParameter";
                    public readonly string ParamName = "paramName";
                    public readonly string ParamDefaultValue = "paramDefaultValue";
                    public readonly string ParamDescription = "paramDescription";
                    /// <summary>
                    /// This string starts with a capital letter, unlike the camelCase names around
                    /// it. Callers receive the value exactly as written, so changing its case
                    /// changes the column name they use.
                    /// </summary>
                    public readonly string CommonToAllEnvironments = "CommonToAllEnvironments";
                    public readonly string GuidEnvParameter = "guidEnvParameter";
                    public readonly string DplyEnvParameter = "dplyEnvParameter";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BasUser Table
            /// </summary>
            public partial class BasUserDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BasUserDbSchema() : base(257, "BASUSER", "BasUser", TableContentType.Metadata, "idBasUser") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string, matching the base constructor argument of
                    /// BasUserDbSchema. BATestCaseDbSchema's columns repeat the same "idBasUser"
                    /// text in their IdBasUser field.
                    /// </summary>
                    public readonly string IdBasUser = "idBasUser";
                    public readonly string FullName = "fullName";
                    public readonly string UserName = "userName";
                    public readonly string Domain = "domain";
                    public readonly string GuidBasUser = "guidBasUser";
                    public readonly string DplyBasUser = "dplyBasUser";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BATestCase Table
            /// </summary>
            public partial class BATestCaseDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestCaseDbSchema() : base(258, "BATESTCASE", "BATestCase", TableContentType.Metadata, "idTestCase") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity name is "idTestCase", with no "BA" prefix, although the table
                    /// names are "BATESTCASE" and "BATestCase". The same literal appears in the
                    /// column sets of BATestAssertion, BaTestCaseTask, BATestCaseTaskXML,
                    /// BATestPath and BATestCaseExecution, so a rename has to reach all six places
                    /// plus the base constructor argument.
                    /// </summary>
                    public readonly string IdTestCase = "idTestCase";
                    public readonly string TstCsName = "tstCsName";
                    public readonly string TstCsDisplayName = "tstCsDisplayName";
                    public readonly string TstCsDescription = "tstCsDescription";
                    public readonly string TstIdWorkFlow = "tstIdWorkFlow";
                    /// <summary>
                    /// Repeats BasUserDbSchema's identity column text. The two fields are separate
                    /// literals.
                    /// </summary>
                    public readonly string IdBasUser = "idBasUser";
                    public readonly string IdBaTestCaseType = "idBaTestCaseType";
                    public readonly string TstCreationCaseDate = "tstCreationCaseDate";
                    public readonly string TstLastExecutionDate = "tstLastExecutionDate";
                    public readonly string TstIsFinal = "tstIsFinal";
                    public readonly string GuidTestCase = "guidTestCase";
                    public readonly string DplyTestCase = "dplyTestCase";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BATestAssertion Table
            /// </summary>
            public partial class BATestAssertionDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestAssertionDbSchema() : base(259, "BATESTASSERTION", "BATestAssertion", TableContentType.Metadata, "idAssertion") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity name "idAssertion", also passed to the BATestAssertionDbSchema base
                    /// constructor. BATestAssertionDetailDbSchema's IdAssertion field repeats the
                    /// same text.
                    /// </summary>
                    public readonly string IdAssertion = "idAssertion";
                    public readonly string AssertionName = "assertionName";
                    public readonly string AssertionDisplayName = "assertionDisplayName";
                    public readonly string AssertionDescription = "assertionDescription";
                    /// <summary>
                    /// Same text as BATestCaseDbSchema's identity column.
                    /// </summary>
                    public readonly string IdTestCase = "idTestCase";
                    public readonly string IdTestAssertionType = "idTestAssertionType";
                    public readonly string IsOrdered = "isOrdered";
                    public readonly string GuidAssertion = "guidAssertion";
                    public readonly string DplyAssertion = "dplyAssertion";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BATestAssertionDetail Table
            /// </summary>
            public partial class BATestAssertionDetailDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestAssertionDetailDbSchema() : base(260, "BATESTASSERTIONDETAIL", "BATestAssertionDetail", TableContentType.Metadata, "idAssertionDetail") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string. It equals the last argument to the
                    /// BATestAssertionDetailDbSchema base constructor, which uses the numeric
                    /// argument 260.
                    /// </summary>
                    public readonly string IdAssertionDetail = "idAssertionDetail";
                    /// <summary>
                    /// Holds the identity column name of BATestAssertionDbSchema.
                    /// </summary>
                    public readonly string IdAssertion = "idAssertion";
                    public readonly string IdTask = "idTask";
                    /// <summary>
                    /// "Expression" and "AssertionOrder" start with capitals, unlike most names in
                    /// this group. The strings are returned exactly as written, so keep their
                    /// casing when editing.
                    /// </summary>
                    public readonly string Expression = "Expression";
                    public readonly string AssertionOrder = "AssertionOrder";
                    public readonly string GuidAssertionDetail = "guidAssertionDetail";
                    public readonly string DplyAssertionDetail = "dplyAssertionDetail";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BaTestCaseTask Table
            /// </summary>
            public partial class BaTestCaseTaskDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BaTestCaseTaskDbSchema() : base(261, "BATESTCASETASK", "BaTestCaseTask", TableContentType.Metadata, "idBaTestCaseTask") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The mixed-case table name passed to this descriptor's base is
                    /// "BaTestCaseTask", with "Ba" rather than the "BA" used by the other BATest
                    /// descriptors. The class name follows the same spelling. Only the identity
                    /// string below has to match the base constructor argument.
                    /// </summary>
                    public readonly string IdBaTestCaseTask = "idBaTestCaseTask";
                    public readonly string IdTestCase = "idTestCase";
                    public readonly string IdTask = "idTask";
                    /// <summary>
                    /// Same text as XmlEntityInfo in BATestCaseTaskXMLDbSchema's columns. The two
                    /// are independent literals.
                    /// </summary>
                    public readonly string XmlEntityInfo = "xmlEntityInfo";
                    public readonly string GuidBaTestCaseTask = "guidBaTestCaseTask";
                    public readonly string DplyBaTestCaseTask = "dplyBaTestCaseTask";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BaTestCaseTaskXML Table
            /// </summary>
            public partial class BATestCaseTaskXMLDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestCaseTaskXMLDbSchema() : base(262, "BATESTCASETASKXML", "BATestCaseTaskXML", TableContentType.Metadata, "idTestCaseTaskXml") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity string ends in lower-case "Xml", while the table names end in
                    /// "XML". The base constructor repeats this exact spelling.
                    /// </summary>
                    public readonly string IdTestCaseTaskXml = "idTestCaseTaskXml";
                    public readonly string IdTestCase = "idTestCase";
                    public readonly string GuidTestCaseTaskXml = "guidTestCaseTaskXml";
                    public readonly string DplyTestCaseTaskXml = "dplyTestCaseTaskXml";
                    /// <summary>
                    /// This column comes after the dply column, unlike the other sets here. Callers
                    /// reach fields by name, so their order inside TableColumns makes no difference
                    /// to them.
                    /// </summary>
                    public readonly string XmlEntityInfo = "xmlEntityInfo";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BaTestPath Table
            /// </summary>
            public partial class BATestPathDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestPathDbSchema() : base(263, "BATESTPATH", "BATestPath", TableContentType.Metadata, "idBATestPath") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string, matching the last argument to the BATestPathDbSchema
                    /// base constructor. The next two fields repeat the identity names "idTestCase"
                    /// and "idTask".
                    /// </summary>
                    public readonly string IdBATestPath = "idBATestPath";
                    public readonly string IdTestCase = "idTestCase";
                    public readonly string IdTask = "idTask";
                    public readonly string GuidBATestPath = "guidBATestPath";
                    public readonly string DplyBATestPath = "dplyBATestPath";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BaEnvironment Table
            /// </summary>
            public partial class BAEnvironmentDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BAEnvironmentDbSchema() : base(268, "BAENVIRONMENT", "BAEnvironment", TableContentType.Metadata, "idBAEnvironment") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BAEnvironment. BAEnvParameterValueDbSchema's
                    /// IdBAEnvironment repeats it, and the base constructor of
                    /// BAEnvironmentDbSchema receives the same literal.
                    /// </summary>
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    public readonly string EnvName = "envName";
                    public readonly string IdEnvType = "idEnvType";
                    public readonly string IsCurrentEnv = "isCurrentEnv";
                    public readonly string ConnString = "connString";
                    public readonly string GuidBAEnvironment = "guidBAEnvironment";
                    public readonly string DplyBAEnvironment = "dplyBAEnvironment";
                }

                #endregion
            }

            /// <summary>
            /// Schema of System Table
            /// </summary>
            public partial class SystemDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal SystemDbSchema() : base(270, "SYSTEM", "System", TableContentType.Metadata, "idSystem") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of System. It matches the base constructor argument,
                    /// which uses the numeric argument 270.
                    /// </summary>
                    public readonly string IdSystem = "idSystem";
                    /// <summary>
                    /// SystemName, SystemDisplayName and SystemDescription start with capitals,
                    /// unlike the camelCase identity, guid and dply names of this table. The
                    /// strings are used verbatim.
                    /// </summary>
                    public readonly string SystemName = "SystemName";
                    public readonly string SystemDisplayName = "SystemDisplayName";
                    public readonly string SystemDescription = "SystemDescription";
                    public readonly string GuidSystem = "guidSystem";
                    public readonly string DplySystem = "dplySystem";
                    public readonly string EnableInt = "enableInt";
                    public readonly string EnableVirt = "enableVirt";
                }

                #endregion
            }
            /// <summary>
            /// Schema of BABusinessParamValue Table
            /// </summary>
            public partial class BABusinessParamValueDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BABusinessParamValueDbSchema() : base(271, "BABUSINESSPARAMVALUE", "BABusinessParamValue", TableContentType.Metadata, "idBABusinessParamValue") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string, repeated as the last argument to the
                    /// BABusinessParamValueDbSchema base constructor.
                    /// </summary>
                    public readonly string IdBABusinessParamValue = "idBABusinessParamValue";
                    public readonly string IdBABusinessParam = "idBABusinessParam";
                    /// <summary>
                    /// The column name is capitalised, while its neighbours start in lower case.
                    /// Keep the exact text.
                    /// </summary>
                    public readonly string BusinessParamValue = "BusinessParamValue";
                    public readonly string GuidBABusinessParamValue = "guidBABusinessParamValue";
                    public readonly string DplyBABusinessParamValue = "dplyBABusinessParamValue";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BAEnvParameterValue Table
            /// </summary>
            public partial class BAEnvParameterValueDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BAEnvParameterValueDbSchema() : base(273, "BAENVPARAMETERVALUE", "BAEnvParameterValue", TableContentType.Metadata, "idEnvParameterValue") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity name "idEnvParameterValue" lacks the "BA" prefix, while the
                    /// guid and dply names below include "BAEnvParameterValue". No name in this set
                    /// can be built from another by a fixed pattern.
                    /// </summary>
                    public readonly string IdEnvParameterValue = "idEnvParameterValue";
                    /// <summary>
                    /// Same text as BAEnvParameterDbSchema's identity column.
                    /// </summary>
                    public readonly string IdEnvParameter = "idEnvParameter";
                    /// <summary>
                    /// Same text as BAEnvironmentDbSchema's identity column.
                    /// </summary>
                    public readonly string IdBAEnvironment = "idBAEnvironment";
                    public readonly string ParamValue = "paramValue";
                    public readonly string GuidBAEnvParameterValue = "guidBAEnvParameterValue";
                    public readonly string DplyBAEnvParameterValue = "dplyBAEnvParameterValue";
                }

                #endregion
            }
            /// <summary>
            /// Schema of DWMeasure Table
            /// </summary>
            public partial class DWMeasureDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal DWMeasureDbSchema() : base(275, "DWMEASURE", "DWMeasure", TableContentType.Metadata, "idMeasure") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of DWMeasure, matching its base constructor argument.
                    /// DWMeasureQualifierDbSchema's IdMeasure repeats it.
                    /// </summary>
                    public readonly string IdMeasure = "idMeasure";
                    public readonly string MeasDisplayName = "measDisplayName";
                    public readonly string MeasOlapName = "measOlapName";
                    public readonly string IdMeasureFormat = "idMeasureFormat";
                    public readonly string GuidMeasure = "guidMeasure";
                    /// <summary>
                    /// The same "userDefined" text is also a field of DWReportDbSchema's columns.
                    /// Each field belongs to its own column set.
                    /// </summary>
                    public readonly string UserDefined = "userDefined";
                    public readonly string DplyMeasure = "dplyMeasure";
                }

                #endregion
            }
            /// <summary>
            /// Schema of DWReport Table
            /// </summary>
            public partial class DWReportDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal DWReportDbSchema() : base(277, "DWREPORT", "DWReport", TableContentType.Metadata, "idReport") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of DWReport, matching its base constructor argument.
                    /// DWMeasureQualifierDbSchema's IdReport repeats it.
                    /// </summary>
                    public readonly string IdReport = "idReport";
                    /// <summary>
                    /// "repDisplayName" also appears as RepDisplayName in
                    /// BARepConfigurationDbSchema's columns. The two are separate literals in
                    /// different column sets.
                    /// </summary>
                    public readonly string RepDisplayName = "repDisplayName";
                    public readonly string GuidReport = "guidReport";
                    public readonly string UserDefined = "userDefined";
                    public readonly string DplyReport = "dplyReport";
                    public readonly string Cube = "cube";
                }

                #endregion
            }
            /// <summary>
            /// Schema of DWMeasureQualifier Table
            /// </summary>
            public partial class DWMeasureQualifierDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal DWMeasureQualifierDbSchema() : base(278, "DWMEASUREQUALIFIER", "DWMeasureQualifier", TableContentType.Metadata, "idMeasureQualifier") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string, also passed to the DWMeasureQualifierDbSchema base
                    /// constructor. The next two fields repeat the identity names of DWReport and
                    /// DWMeasure.
                    /// </summary>
                    public readonly string IdMeasureQualifier = "idMeasureQualifier";
                    public readonly string IdReport = "idReport";
                    public readonly string IdMeasure = "idMeasure";
                    public readonly string IdEvaluationType = "idEvaluationType";
                    public readonly string GoalValue = "goalValue";
                    /// <summary>
                    /// EvThres1 to EvThres4 are four fields with distinct strings that differ only
                    /// in their final digit.
                    /// </summary>
                    public readonly string EvThres1 = "evThres1";
                    public readonly string EvThres2 = "evThres2";
                    public readonly string EvThres3 = "evThres3";
                    public readonly string EvThres4 = "evThres4";
                    public readonly string GuidMeasureQualifier = "guidMeasureQualifier";
                    public readonly string DplyMeasureQualifier = "dplyMeasureQualifier";
                    public readonly string RequiredContext = "requiredContext";
                    public readonly string SemName = "semName";
                    public readonly string SemDisplayName = "semDisplayName";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BAScopeDef Table
            /// </summary>
            public partial class BAScopeDefDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BAScopeDefDbSchema() : base(279, "BASCOPEDEF", "BAScopeDef", TableContentType.Metadata, "idScopeDef") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BAScopeDef, matching its base constructor
                    /// argument. BAScopeItemDefDbSchema's IdScopeDef repeats it.
                    /// </summary>
                    public readonly string IdScopeDef = "idScopeDef";
                    public readonly string SdScopeDefName = "sdScopeDefName";
                    public readonly string GuidScopeDef = "guidScopeDef";
                    public readonly string DplyScopeDef = "dplyScopeDef";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BAScopeItemDef Table
            /// </summary>
            public partial class BAScopeItemDefDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BAScopeItemDefDbSchema() : base(280, "BASCOPEITEMDEF", "BAScopeItemDef", TableContentType.Metadata, "idScopeItemDef") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BAScopeItemDef, matching its base constructor
                    /// argument.
                    /// </summary>
                    public readonly string IdScopeItemDef = "idScopeItemDef";
                    public readonly string SidName = "sidName";
                    public readonly string SidItemType = "sidItemType";
                    public readonly string SidDataType = "sidDataType";
                    /// <summary>
                    /// Same text as IdEnt in EntitySchemaDbSchema's columns.
                    /// </summary>
                    public readonly string IdEnt = "idEnt";
                    /// <summary>
                    /// Same text as BAScopeDefDbSchema's identity column.
                    /// </summary>
                    public readonly string IdScopeDef = "idScopeDef";
                    public readonly string SidDisplayName = "sidDisplayName";
                    public readonly string SidDescription = "sidDescription";
                    public readonly string SidHelpText = "sidHelpText";
                    public readonly string SidDisplayType = "sidDisplayType";
                    public readonly string GuidScopeItemDef = "guidScopeItemDef";
                    public readonly string DplyScopeItemDef = "dplyScopeItemDef";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BaRepConfiguration Table
            /// </summary>
            public partial class BARepConfigurationDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BARepConfigurationDbSchema() : base(306, "BAREPCONFIGURATION", "BARepConfiguration", TableContentType.Metadata, "idReplication") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity name "idReplication" shares no stem with the table name
                    /// "BARepConfiguration", so it cannot be inferred from the table name.
                    /// BARepScheduleDbSchema's IdReplication repeats it.
                    /// </summary>
                    public readonly string IdReplication = "idReplication";
                    public readonly string RepName = "repName";
                    public readonly string RepDisplayName = "repDisplayName";
                    public readonly string RepDescription = "repDescription";
                    public readonly string RepEnable = "repEnable";
                    public readonly string IdSrcSystem = "idSrcSystem";
                    public readonly string IdSrcClass = "idSrcClass";
                    public readonly string GuidReplication = "guidReplication";
                    public readonly string DplyReplication = "dplyReplication";
                    /// <summary>
                    /// Added after the dply column. As with the other fields, callers reach it by
                    /// name, so its position has no effect.
                    /// </summary>
                    public readonly string IdSrcProvider = "idSrcProvider";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BaRepSchedule Table
            /// </summary>
            public partial class BARepScheduleDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BARepScheduleDbSchema() : base(307, "BAREPSCHEDULE", "BARepSchedule", TableContentType.Metadata, "idRepSchedule") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BARepSchedule, matching its base constructor
                    /// argument.
                    /// </summary>
                    public readonly string IdRepSchedule = "idRepSchedule";
                    /// <summary>
                    /// Same text as BARepConfigurationDbSchema's identity column.
                    /// </summary>
                    public readonly string IdReplication = "idReplication";
                    public readonly string RepType = "repType";
                    public readonly string RepInterval = "repInterval";
                    public readonly string RepSubDayType = "repSubDayType";
                    public readonly string RepSubDayInterval = "repSubDayInterval";
                    public readonly string RepRelativeInterval = "repRelativeInterval";
                    public readonly string RepRecurrenceFactor = "repRecurrenceFactor";
                    public readonly string RepStartDate = "repStartDate";
                    public readonly string RepStartTime = "repStartTime";
                    public readonly string RepEndTime = "repEndTime";
                    public readonly string GuidRepSchedule = "guidRepSchedule";
                    public readonly string DplyRepSchedule = "dplyRepSchedule";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BaWPTheme Table
            /// </summary>
            public partial class BAWPThemeDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BAWPThemeDbSchema() : base(310, "BAWPTHEME", "BAWPTheme", TableContentType.Metadata, "idTheme") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity name "idTheme" differs in stem from the table name "BAWPTheme",
                    /// while the guid and dply names below keep "BAWPTheme". The base constructor
                    /// receives the "idTheme" form.
                    /// </summary>
                    public readonly string IdTheme = "idTheme";
                    public readonly string ThemeName = "themeName";
                    public readonly string DefaultTheme = "defaultTheme";
                    public readonly string ThemeMainColor = "themeMainColor";
                    public readonly string AssistantId = "assistantId";
                    public readonly string AssistantColor = "assistantColor";
                    public readonly string DisplayLabels = "displayLabels";
                    public readonly string UseMessageBox = "useMessageBox";
                    public readonly string ErrorColor = "errorColor";
                    public readonly string GuidBAWPTheme = "guidBAWPTheme";
                    public readonly string DplyBAWPTheme = "dplyBAWPTheme";
                    public readonly string WizardHelp = "wizardHelp";
                    public readonly string RequiredRenderFormat = "requiredRenderFormat";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BaTestCaseExecution Table
            /// </summary>
            public partial class BATestCaseExecutionDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BATestCaseExecutionDbSchema() : base(311, "BATESTCASEEXECUTION", "BATestCaseExecution", TableContentType.Metadata, "idTestCaseExecution") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BATestCaseExecution, matching its base constructor
                    /// argument.
                    /// </summary>
                    public readonly string IdTestCaseExecution = "idTestCaseExecution";
                    /// <summary>
                    /// Same text as BATestCaseDbSchema's identity column.
                    /// </summary>
                    public readonly string IdTestCase = "idTestCase";
                    public readonly string TsCsExXMLData = "tsCsExXMLData";
                    public readonly string GuidTestCaseExecution = "guidTestCaseExecution";
                    public readonly string DplyTestCaseExecution = "dplyTestCaseExecution";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BADplProdBaseline Table
            /// </summary>
            public partial class BADplProdBaselineDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplProdBaselineDbSchema() : base(314, "BADPLPRODBASELINE", "BADplProdBaseline", TableContentType.Metadata, "idProdBaseline") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BADplProdBaseline, matching its base constructor
                    /// argument. Here the guid column comes second rather than near the end, which
                    /// has no effect on callers that use the field names.
                    /// </summary>
                    public readonly string IdProdBaseline = "idProdBaseline";
                    public readonly string GuidProdBaseline = "guidProdBaseline";
                    public readonly string PbName = "pbName";
                    public readonly string PbVersion = "pbVersion";
                    public readonly string PbCreationDate = "pbCreationDate";
                    public readonly string PbBasicData = "pbBasicData";
                    public readonly string DplyProdBaseline = "dplyProdBaseline";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BADplDevBaseline Table
            /// </summary>
            public partial class BADplDevBaselineDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplDevBaselineDbSchema() : base(316, "BADPLDEVBASELINE", "BADplDevBaseline", TableContentType.Metadata, "idDevBaseline") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BADplDevBaseline, matching its base constructor
                    /// argument. The remaining fields mirror the production baseline set, with a
                    /// "db" prefix in place of "pb".
                    /// </summary>
                    public readonly string IdDevBaseline = "idDevBaseline";
                    public readonly string GuidDevBaseline = "guidDevBaseline";
                    public readonly string DbName = "dbName";
                    public readonly string DbVersion = "dbVersion";
                    public readonly string DbCreationDate = "dbCreationDate";
                    public readonly string DbBasicData = "dbBasicData";
                    public readonly string DplyDevBaseline = "dplyDevBaseline";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BADplProdToDevRebase Table
            /// </summary>
            public partial class BADplProdToDevRebaseDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplProdToDevRebaseDbSchema()
                    : base(318, "BADPLPRODTODEVREBASE", "BADplProdToDevRebase", TableContentType.Metadata, "idProdToDevRebase")
                { 
                }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BADplProdToDevRebase. This descriptor's
                    /// constructor spreads its base call over several lines but passes the same
                    /// five kinds of argument as the others. BADplProdToDevMergeDbSchema's
                    /// IdProdToDevRebase repeats this name.
                    /// </summary>
                    public readonly string IdProdToDevRebase = "idProdToDevRebase";
                    public readonly string GuidProdToDevRebase = "guidProdToDevRebase";
                    public readonly string PdrName = "pdrName";
                    public readonly string PdrCreationDate = "pdrCreationDate";
                    public readonly string PdrBasicData = "pdrBasicData";
                    public readonly string DplyProdToDevRebase = "dplyProdToDevRebase";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BADplProdToDevMerge Table
            /// </summary>
            public partial class BADplProdToDevMergeDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplProdToDevMergeDbSchema()
                    : base(320, "BADPLPRODTODEVMERGE", "BADplProdToDevMerge", TableContentType.Metadata, "idProdToDevMerge")
                { 
                }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BADplProdToDevMerge, matching its base constructor
                    /// argument.
                    /// </summary>
                    public readonly string IdProdToDevMerge = "idProdToDevMerge";
                    public readonly string GuidProdToDevMerge = "guidProdToDevMerge";
                    /// <summary>
                    /// Same text as BADplProdToDevRebaseDbSchema's identity column.
                    /// </summary>
                    public readonly string IdProdToDevRebase = "idProdToDevRebase";
                    public readonly string PdmName = "pdmName";
                    public readonly string PdmCreationDate = "pdmCreationDate";
                    public readonly string PdmBasicData = "pdmBasicData";
                    public readonly string DplyProdToDevMerge = "dplyProdToDevMerge";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BADplyPackage Table
            /// </summary>
            public partial class BADplyPackageDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplyPackageDbSchema() : base(322, "BADPLYPACKAGE", "BADplyPackage", TableContentType.Metadata, "idDeploymentPackage") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// The identity name "idDeploymentPackage" differs from the table name
                    /// "BADplyPackage", so it must be copied rather than derived.
                    /// BADplDevToProdDeliverDbSchema's IdDeploymentPackage repeats it.
                    /// </summary>
                    public readonly string IdDeploymentPackage = "idDeploymentPackage";
                    public readonly string GuidDeploymentPackage = "guidDeploymentPackage";
                    public readonly string DpkName = "dpkName";
                    public readonly string DpkCreationDate = "dpkCreationDate";
                    public readonly string DpkOptions = "dpkOptions";
                    public readonly string DplyDeploymentPackage = "dplyDeploymentPackage";
                }

                #endregion
            }

            /// <summary>
            /// Schema of BADplDevToProdDeliver Table
            /// </summary>
            public partial class BADplDevToProdDeliverDbSchema : AppTableWithIdentity
            {
                #region Constructors

                /// <summary>
                /// Constructor
                /// </summary>
                internal BADplDevToProdDeliverDbSchema() : base(324, "BADPLDEVTOPRODDELIVER", "BADplDevToProdDeliver", TableContentType.Metadata, "idDevToProdDeliver") { }

            #endregion

                #region Public properties

                /// <summary>
                /// Gets the columns
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                #endregion

                #region Subclasses

                /// <summary>
                /// Columns of the table
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Identity column string of BADplDevToProdDeliver, matching its base
                    /// constructor argument. That call uses the numeric argument 324, the largest
                    /// in this group.
                    /// </summary>
                    public readonly string IdDevToProdDeliver = "idDevToProdDeliver";
                    public readonly string GuidDevToProdDeliver = "guidDevToProdDeliver";
                    /// <summary>
                    /// Same text as BADplyPackageDbSchema's identity column.
                    /// </summary>
                    public readonly string IdDeploymentPackage = "idDeploymentPackage";
                    public readonly string DpdName = "dpdName";
                    public readonly string DpdDeliverDate = "dpdDeliverDate";
                    public readonly string DpdBasicData = "dpdBasicData";
                    public readonly string DplyDevToProdDeliver = "dplyDevToProdDeliver";
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
