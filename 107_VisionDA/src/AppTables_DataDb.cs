using System;
using System.Data.SqlClient;


using Nexus = Vision.DA.AppTablesSchema;

namespace Vision.DA
{
	/// <summary>
	/// Application.Data database Strong-typed tables mapping
	/// </summary>
	public partial class AppTables
	{
		/// <summary>
		/// Application.Data Database
		/// </summary>
		public partial class DataDbSchema : Nexus.ITableGroup
		{
		
			/// <summary>
			/// BAGACUBE table definition
			/// </summary>
			public class BAGACubeDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAGACubeDbSchema"/> class.
				/// </summary>
				internal BAGACubeDbSchema()
					:base(299, 
						  "BAGACUBE", 
						  "BAGACube", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idCube"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the key column passed to the base constructor
					/// ("idCube"). Renaming one without the other would break key lookups for the
					/// table.
					/// </summary>
					public readonly string IdCube = "idCube";
					/// <summary>
					/// This is the same "idStoredQuery" name used by StoredQueryUser and
					/// StoredQueryGroup. A rename would have to be made in all three tables
					/// together.
					/// </summary>
					public readonly string IdStoredQuery = "idStoredQuery";
					public readonly string CubeName = "cubeName";
					public readonly string CubeDescription = "cubeDescription";
					public readonly string IdStoredQueryForm = "idStoredQueryForm";
				}
			}
				
			/// <summary>
			/// BAGADIMENSION table definition
			/// </summary>
			public class BAGADimensionDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAGADimensionDbSchema"/> class.
				/// </summary>
				internal BAGADimensionDbSchema()
					:base(300, 
						  "BAGADIMENSION", 
						  "BAGADimension", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDimension"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdDimension = "idDimension";
					public readonly string ColumnName = "columnName";
					/// <summary>
					/// "idCube" here uses the same string as the BAGACube key, so joins by column
					/// name rely on the two staying equal.
					/// </summary>
					public readonly string IdCube = "idCube";
				}
			}
				
			/// <summary>
			/// BAGAMEASURE table definition
			/// </summary>
			public class BAGAMeasureDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAGAMeasureDbSchema"/> class.
				/// </summary>
				internal BAGAMeasureDbSchema()
					:base(301, 
						  "BAGAMEASURE", 
						  "BAGAMeasure", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idMeasure"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdMeasure = "idMeasure";
					public readonly string ColumnName = "columnName";
					/// <summary>
					/// This is the same "idCube" name as in BAGACube and BAGADimension. All three
					/// must change together.
					/// </summary>
					public readonly string IdCube = "idCube";
				}
			}
				
			/// <summary>
			/// BAGAMEASUREAGGREGATE table definition
			/// </summary>
			public class BAGAMeasureAggregateDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAGAMeasureAggregateDbSchema"/> class.
				/// </summary>
				internal BAGAMeasureAggregateDbSchema()
					:base(302, 
						  "BAGAMEASUREAGGREGATE", 
						  "BAGAMeasureAggregate", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idMeasureAggregate"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdMeasureAggregate = "idMeasureAggregate";
					/// <summary>
					/// "idMeasure" must match the BAGAMeasure key column for aggregates to refer to
					/// their measure by name.
					/// </summary>
					public readonly string IdMeasure = "idMeasure";
					public readonly string SFunctionName = "sFunctionName";
				}
			}
				
			/// <summary>
			/// BAGADIMENSIONFILTER table definition
			/// </summary>
			public class BAGADimensionFilterDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAGADimensionFilterDbSchema"/> class.
				/// </summary>
				internal BAGADimensionFilterDbSchema()
					:base(303, 
						  "BAGADIMENSIONFILTER", 
						  "BAGADimensionFilter", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDimensionFilter"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdDimensionFilter = "idDimensionFilter";
					public readonly string Value = "value";
					/// <summary>
					/// "idDimension" matches the BAGADimension key string.
					/// </summary>
					public readonly string IdDimension = "idDimension";
				}
			}
				
			/// <summary>
			/// STOREDQUERYUSER table definition
			/// </summary>
			public class StoredQueryUserDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="StoredQueryUserDbSchema"/> class.
				/// </summary>
				internal StoredQueryUserDbSchema()
					:base(304, 
						  "STOREDQUERYUSER", 
						  "StoredQueryUser", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idStoredQueryUser"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdStoredQueryUser = "idStoredQueryUser";
					public readonly string IdStoredQuery = "idStoredQuery";
					/// <summary>
					/// "idUser" is also used by several other tables in this group with the same
					/// spelling.
					/// </summary>
					public readonly string IdUser = "idUser";
				}
			}
				
			/// <summary>
			/// STOREDQUERYGROUP table definition
			/// </summary>
			public class StoredQueryGroupDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="StoredQueryGroupDbSchema"/> class.
				/// </summary>
				internal StoredQueryGroupDbSchema()
					:base(305, 
						  "STOREDQUERYGROUP", 
						  "StoredQueryGroup", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idStoredQueryGroup"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdStoredQueryGroup = "idStoredQueryGroup";
					public readonly string IdStoredQuery = "idStoredQuery";
					/// <summary>
					/// This column carries the "BA" prefix in its name, unlike the "idUser" column
					/// in StoredQueryUser.
					/// </summary>
					public readonly string IdBAUserGroup = "idBAUserGroup";
				}
			}
			/// <summary>
			/// BAREPDATA table definition
			/// </summary>
			public class BARepDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BARepDataDbSchema"/> class.
				/// </summary>
				internal BARepDataDbSchema()
					:base(308, 
						  "BAREPDATA", 
						  "BARepData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idRepData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the key column passed to the base constructor for
					/// table 308.
					/// </summary>
					public readonly string IdRepData = "idRepData";
					public readonly string IdReplication = "idReplication";
					public readonly string RepNextRunTime = "repNextRunTime";
				}
			}
				
			/// <summary>
			/// BADPLPRODBASELINEDATA table definition
			/// </summary>
			public class BADplProdBaselineDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplProdBaselineDataDbSchema"/> class.
				/// </summary>
				internal BADplProdBaselineDataDbSchema()
					:base(315, 
						  "BADPLPRODBASELINEDATA", 
						  "BADplProdBaselineData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idProdBaselineData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key column "idProdBaselineData" must match the string passed to the base
					/// constructor. Each deployment data table pairs an identity key with a parent
					/// id and a content column.
					/// </summary>
					public readonly string IdProdBaselineData = "idProdBaselineData";
					public readonly string IdProdBaseline = "idProdBaseline";
					public readonly string PbContent = "pbContent";
				}
			}
				
			/// <summary>
			/// BADPLDEVBASELINEDATA table definition
			/// </summary>
			public class BADplDevBaselineDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplDevBaselineDataDbSchema"/> class.
				/// </summary>
				internal BADplDevBaselineDataDbSchema()
					:base(317, 
						  "BADPLDEVBASELINEDATA", 
						  "BADplDevBaselineData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDevBaselineData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idDevBaselineData" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdDevBaselineData = "idDevBaselineData";
					public readonly string IdDevBaseline = "idDevBaseline";
					public readonly string DbContent = "dbContent";
				}
			}
				
			/// <summary>
			/// BADPLPRODTODEVREBASEDATA table definition
			/// </summary>
			public class BADplProdToDevRebaseDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplProdToDevRebaseDataDbSchema"/> class.
				/// </summary>
				internal BADplProdToDevRebaseDataDbSchema()
					:base(319, 
						  "BADPLPRODTODEVREBASEDATA", 
						  "BADplProdToDevRebaseData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idProdToDevRebaseData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idProdToDevRebaseData" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdProdToDevRebaseData = "idProdToDevRebaseData";
					public readonly string IdProdToDevRebase = "idProdToDevRebase";
					public readonly string PdrContent = "pdrContent";
				}
			}
				
			/// <summary>
			/// BADPLPRODTODEVMERGEDATA table definition
			/// </summary>
			public class BADplProdToDevMergeDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplProdToDevMergeDataDbSchema"/> class.
				/// </summary>
				internal BADplProdToDevMergeDataDbSchema()
					:base(321, 
						  "BADPLPRODTODEVMERGEDATA", 
						  "BADplProdToDevMergeData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idProdToDevMergeData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idProdToDevMergeData" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdProdToDevMergeData = "idProdToDevMergeData";
					public readonly string IdProdToDevMerge = "idProdToDevMerge";
					public readonly string PdmContent = "pdmContent";
				}
			}
				
			/// <summary>
			/// BADPLYPACKAGEDATA table definition
			/// </summary>
			public class BADplyPackageDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplyPackageDataDbSchema"/> class.
				/// </summary>
				internal BADplyPackageDataDbSchema()
					:base(323, 
						  "BADPLYPACKAGEDATA", 
						  "BADplyPackageData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDeploymentPackageData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key column here is "idDeploymentPackageData", while the table name is
					/// the shorter "BADplyPackageData". The key string must match the base
					/// constructor argument, not the table name.
					/// </summary>
					public readonly string IdDeploymentPackageData = "idDeploymentPackageData";
					public readonly string IdDeploymentPackage = "idDeploymentPackage";
					public readonly string DpkContent = "dpkContent";
					/// <summary>
					/// This table is the only deployment data table in this file with a content
					/// type column next to its content column.
					/// </summary>
					public readonly string ContentType = "contentType";
				}
			}
				
			/// <summary>
			/// BADPLDEVTOPRODDELIVERDATA table definition
			/// </summary>
			public class BADplDevToProdDeliverDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplDevToProdDeliverDataDbSchema"/> class.
				/// </summary>
				internal BADplDevToProdDeliverDataDbSchema()
					:base(325, 
						  "BADPLDEVTOPRODDELIVERDATA", 
						  "BADplDevToProdDeliverData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDevToProdDeliverData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idDevToProdDeliverData" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdDevToProdDeliverData = "idDevToProdDeliverData";
					public readonly string IdDevToProdDeliver = "idDevToProdDeliver";
					public readonly string DpdContent = "dpdContent";
				}
			}
				
			/// <summary>
			/// BADPLYDATABLOBS table definition
			/// </summary>
			public class BADplyDataBlobsDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADplyDataBlobsDbSchema"/> class.
				/// </summary>
				internal BADplyDataBlobsDbSchema()
					:base(326, 
						  "BADPLYDATABLOBS", 
						  "BADplyDataBlobs", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDplyDataBlob"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key "idDplyDataBlob" is singular, while the table name is plural. Both
					/// must be kept exactly as written.
					/// </summary>
					public readonly string IdDplyDataBlob = "idDplyDataBlob";
					public readonly string BContents = "bContents";
				}
			}
				
			/// <summary>
			/// DWUSERSEMAPHORE table definition
			/// </summary>
			public class DWUserSemaphoreDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="DWUserSemaphoreDbSchema"/> class.
				/// </summary>
				internal DWUserSemaphoreDbSchema()
					:base(329, 
						  "DWUSERSEMAPHORE", 
						  "DWUserSemaphore", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idUserSemaphore"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idUserSemaphore" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdUserSemaphore = "idUserSemaphore";
					public readonly string SemName = "semName";
					public readonly string IdReport = "idReport";
					public readonly string IdMeasure = "idMeasure";
					public readonly string IdUser = "idUser";
					public readonly string IdEvaluationType = "idEvaluationType";
					public readonly string GoalValue = "goalValue";
					/// <summary>
					/// The four threshold columns are numbered 1 to 4 as separate columns. Adding a
					/// fifth would need a new column, not just a new field here.
					/// </summary>
					public readonly string EvThres1 = "evThres1";
					public readonly string EvThres2 = "evThres2";
					public readonly string EvThres3 = "evThres3";
					public readonly string EvThres4 = "evThres4";
					public readonly string RequiredContext = "requiredContext";
					public readonly string SemDisplayName = "semDisplayName";
				}
			}
				
			/// <summary>
			/// WORKINGTIMEUSERDATA table definition
			/// </summary>
			public class WorkingTimeUserDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="WorkingTimeUserDataDbSchema"/> class.
				/// </summary>
				internal WorkingTimeUserDataDbSchema()
					:base(330, 
						  "WORKINGTIMEUSERDATA", 
						  "WorkingTimeUserData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idWorkingTimeData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key column here is "idWorkingTimeData", not "idWorkingTimeUserData". It
					/// must match the base constructor argument.
					/// </summary>
					public readonly string IdWorkingTimeData = "idWorkingTimeData";
					public readonly string IdUser = "idUser";
					public readonly string WeekDay = "weekDay";
					public readonly string IsWorking = "isWorking";
					public readonly string FromDate = "fromDate";
					public readonly string ToDate = "toDate";
					/// <summary>
					/// The time ranges are stored as five numbered from and to pairs, from
					/// "fromTime1"/"toTime1" through "fromTime5"/"toTime5". This makes ten columns
					/// in all.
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
				}
			}
				
			/// <summary>
			/// SECUENTIALASSIG table definition
			/// </summary>
			public class SecuentialAssigDbSchema : Nexus.AppTableWithSinglePk
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="SecuentialAssigDbSchema"/> class.
				/// </summary>
				internal SecuentialAssigDbSchema()
					:base(337, 
						  "SECUENTIALASSIG", 
						  "SecuentialAssig", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idSecuentialAssig"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// SecuentialAssig is declared with a single primary key rather than an
					/// identity. The "idSecuentialAssig" value must be supplied by the caller
					/// rather than read back after insert.
					/// </summary>
					public readonly string IdSecuentialAssig = "idSecuentialAssig";
					public readonly string IdTask = "idTask";
					public readonly string IdLastUser = "idLastUser";
				}
			}
				
			/// <summary>
			/// BADEPENDENCIESCACHE table definition
			/// </summary>
			public class BADependenciesCacheDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADependenciesCacheDbSchema"/> class.
				/// </summary>
				internal BADependenciesCacheDbSchema()
					:base(353, 
						  "BADEPENDENCIESCACHE", 
						  "BADependenciesCache", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDependenciesCache"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idDependenciesCache" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdDependenciesCache = "idDependenciesCache";
					public readonly string IdChildTable = "idChildTable";
					public readonly string IdChildKey = "idChildKey";
					public readonly string CacheUpdated = "cacheUpdated";
					public readonly string StateReasons = "stateReasons";
					public readonly string ReferencingType = "referencingType";
				}
			}
				
			/// <summary>
			/// BADEPENDENCIESCACHEDETAIL table definition
			/// </summary>
			public class BADependenciesCacheDetailDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BADependenciesCacheDetailDbSchema"/> class.
				/// </summary>
				internal BADependenciesCacheDetailDbSchema()
					:base(354, 
						  "BADEPENDENCIESCACHEDETAIL", 
						  "BADependenciesCacheDetail", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idDependenciesCacheDetail"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdDependenciesCacheDetail = "idDependenciesCacheDetail";
					/// <summary>
					/// This is the same string as the BADependenciesCache key, so detail rows refer
					/// to their cache entry by this name.
					/// </summary>
					public readonly string IdDependenciesCache = "idDependenciesCache";
					public readonly string IdParentTable = "idParentTable";
					public readonly string IdParentKey = "idParentKey";
					public readonly string ReferencingReason = "referencingReason";
					/// <summary>
					/// "referencingType" also appears in BADependenciesCache with the same
					/// spelling.
					/// </summary>
					public readonly string ReferencingType = "referencingType";
					public readonly string DepenInfo = "depenInfo";
				}
			}
				
			/// <summary>
			/// USERORG table definition
			/// </summary>
			public class UserOrgDbSchema : Nexus.AppTable
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="UserOrgDbSchema"/> class.
				/// </summary>
				internal UserOrgDbSchema()
					:base(357, 
						  "USERORG", 
						  "UserOrg", 
						  Vision.DA.AppTablesSchema.TableContentType.Data
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// UserOrg derives from AppTable and passes no key column to the base
					/// constructor. Neither column here is declared as the key by this mapping.
					/// </summary>
					public readonly string IdOrg = "idOrg";
					public readonly string IdUser = "idUser";
				}
			}
				
			/// <summary>
			/// JOBRUNNING table definition
			/// </summary>
			public class JobRunningDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="JobRunningDbSchema"/> class.
				/// </summary>
				internal JobRunningDbSchema()
					:base(360, 
						  "JOBRUNNING", 
						  "JobRunning", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idJobRunning"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idJobRunning" key passed to the base constructor.
					/// </summary>
					public readonly string IdJobRunning = "idJobRunning";
					public readonly string IdJob = "idJob";
					public readonly string JobNextRunTime = "jobNextRunTime";
					public readonly string RunningState = "runningState";
					public readonly string JobStartRunTime = "jobStartRunTime";
				}
			}
				
			/// <summary>
			/// CUSTOMJOBRUNNING table definition
			/// </summary>
			public class CustomJobRunningDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="CustomJobRunningDbSchema"/> class.
				/// </summary>
				internal CustomJobRunningDbSchema()
					:base(361, 
						  "CUSTOMJOBRUNNING", 
						  "CustomJobRunning", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idJobRunning"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key column name "idJobRunning" and the other four column names are the
					/// same strings used by JobRunning. The two tables are told apart only by table
					/// id 361 and the table name, not by their column names.
					/// </summary>
					public readonly string IdJobRunning = "idJobRunning";
					public readonly string IdJob = "idJob";
					public readonly string JobNextRunTime = "jobNextRunTime";
					public readonly string RunningState = "runningState";
					public readonly string JobStartRunTime = "jobStartRunTime";
				}
			}
				
			/// <summary>
			/// ASYNCHWORKITEMRUNNING table definition
			/// </summary>
			public class AsynchWorkitemRunningDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="AsynchWorkitemRunningDbSchema"/> class.
				/// </summary>
				internal AsynchWorkitemRunningDbSchema()
					:base(362, 
						  "ASYNCHWORKITEMRUNNING", 
						  "AsynchWorkitemRunning", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idAsynchWorkitemRunning"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idAsynchWorkitemRunning" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdAsynchWorkitemRunning = "idAsynchWorkitemRunning";
					public readonly string IdAsynchWorkitem = "idAsynchWorkitem";
					public readonly string AwCreationDate = "awCreationDate";
					public readonly string RunningState = "runningState";
					public readonly string AwStartRunTime = "awStartRunTime";
				}
			}
				
			/// <summary>
			/// BAUSERSACTIVITY table definition
			/// </summary>
			public class BAUsersActivityDbSchema : Nexus.AppTableWithSinglePk
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAUsersActivityDbSchema"/> class.
				/// </summary>
				internal BAUsersActivityDbSchema()
					:base(371, 
						  "BAUSERSACTIVITY", 
						  "BAUsersActivity", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "entryDate"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// EntryDate is the single primary key passed to the base constructor. Any two
					/// rows that share an entry date would collide on the key.
					/// </summary>
					public readonly string EntryDate = "entryDate";
					/// <summary>
					/// The column name starts with an upper case letter, unlike most columns in
					/// this group. The property and the string are kept as written so that lookups
					/// by name match the stored column.
					/// </summary>
					public readonly string UserActivity = "UserActivity";
				}
			}
				
			/// <summary>
			/// BAUSERDEFAULTWFCLASS table definition
			/// </summary>
			public class BAUserDefaultWfClassDbSchema : Nexus.AppTable
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAUserDefaultWfClassDbSchema"/> class.
				/// </summary>
				internal BAUserDefaultWfClassDbSchema()
					:base(376, 
						  "BAUSERDEFAULTWFCLASS", 
						  "BAUserDefaultWfClass", 
						  Vision.DA.AppTablesSchema.TableContentType.Data
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This table passes no key column to the base constructor either. The three
					/// columns below are plain columns as far as this mapping is concerned.
					/// </summary>
					public readonly string IdUser = "idUser";
					public readonly string IdWfClass = "idWfClass";
					public readonly string IdOrganization = "idOrganization";
				}
			}
				
			/// <summary>
			/// BARETURNURL table definition
			/// </summary>
			public class BAReturnURLDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAReturnURLDbSchema"/> class.
				/// </summary>
				internal BAReturnURLDbSchema()
					:base(386, 
						  "BARETURNURL", 
						  "BAReturnURL", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idBAReturnURL"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdBAReturnURL = "idBAReturnURL";
					/// <summary>
					/// The column name keeps the upper case "ReturnURL" spelling. It must not be
					/// normalized to the camel case used elsewhere in this file.
					/// </summary>
					public readonly string ReturnURL = "ReturnURL";
				}
			}
				
			/// <summary>
			/// FORMMD table definition
			/// </summary>
			public class FormMDDbSchema : Nexus.AppTableWithSinglePk
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="FormMDDbSchema"/> class.
				/// </summary>
				internal FormMDDbSchema()
					:base(388, 
						  "FORMMD", 
						  "FormMD", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idFormMD"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// FormMD is a single primary key table. Callers provide "idFormMD" themselves,
					/// unlike the identity tables in this group.
					/// </summary>
					public readonly string IdFormMD = "idFormMD";
					public readonly string IdForm = "idForm";
					public readonly string IdEnt = "idEnt";
					public readonly string FormXML = "formXML";
					public readonly string FormControl = "formControl";
					public readonly string IdLgLanguage = "idLgLanguage";
				}
			}
				
			/// <summary>
			/// ASYNCSTATE table definition
			/// </summary>
			public class AsyncStateDbSchema : Nexus.AppTableWithSinglePk
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="AsyncStateDbSchema"/> class.
				/// </summary>
				internal AsyncStateDbSchema()
					:base(389, 
						  "ASYNCSTATE", 
						  "AsyncState", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "ID"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key column passed to the base constructor is "ID" in upper case, and
					/// this value must match it. The property is named Id, but the column name is
					/// written differently from the lowercase "id" used by BAScopeLog.
					/// </summary>
					public readonly string Id = "ID";
					/// <summary>
					/// AsyncState is keyed by "ID", and this State column is a plain column that is
					/// not part of the key.
					/// </summary>
					public readonly string State = "State";
					public readonly string IdWorkitem = "idWorkitem";
					public readonly string IdCase = "idCase";
				}
			}
				
			/// <summary>
			/// BAGENERATORTABLE table definition
			/// </summary>
			public class BAGeneratorTableDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAGeneratorTableDbSchema"/> class.
				/// </summary>
				internal BAGeneratorTableDbSchema()
					:base(390, 
						  "BAGENERATORTABLE", 
						  "BAGeneratorTable", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idBAGeneratorTable"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idBAGeneratorTable" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdBAGeneratorTable = "idBAGeneratorTable";
					public readonly string SequenceName = "sequenceName";
					public readonly string SequenceValue = "sequenceValue";
				}
			}
				
			/// <summary>
			/// BASCOPELOG table definition
			/// </summary>
			public class BAScopeLogDbSchema : Nexus.AppTableWithSinglePk
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAScopeLogDbSchema"/> class.
				/// </summary>
				internal BAScopeLogDbSchema()
					:base(391, 
						  "BASCOPELOG", 
						  "BAScopeLog", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "id"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This lowercase "id" is the key column passed to the base constructor, so the
					/// two strings must stay identical. This table is declared with a single
					/// primary key, not an identity, so the key value is not generated by the
					/// database through this mapping.
					/// </summary>
					public readonly string Id = "id";
					public readonly string IdScope = "idScope";
					public readonly string Disabled = "disabled";
					public readonly string HistoryLog = "historyLog";
					public readonly string Version = "version";
					public readonly string SlOrder = "slOrder";
				}
			}
				
			/// <summary>
			/// BATRACE table definition
			/// </summary>
			public class BATraceDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BATraceDbSchema"/> class.
				/// </summary>
				internal BATraceDbSchema()
					:base(402, 
						  "BATRACE", 
						  "BATrace", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idBATrace"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					public readonly string IdBATrace = "idBATrace";
					/// <summary>
					/// The column name is "BaTraceFile" with a leading capital, while the table key
					/// "idBATrace" uses a lower case prefix. Each string must be kept exactly as
					/// written.
					/// </summary>
					public readonly string BaTraceFile = "BaTraceFile";
				}
			}
				
			/// <summary>
			/// BASCHEDULEDATA table definition
			/// </summary>
			public class BAScheduleDataDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAScheduleDataDbSchema"/> class.
				/// </summary>
				internal BAScheduleDataDbSchema()
					:base(405, 
						  "BASCHEDULEDATA", 
						  "BAScheduleData", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idSchedData"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idSchedData" key passed to the base constructor.
					/// </summary>
					public readonly string IdSchedData = "idSchedData";
					public readonly string IdSchedObjectId = "idSchedObjectId";
					public readonly string IdSchedObjType = "idSchedObjType";
					public readonly string SchedNextRunTime = "schedNextRunTime";
				}
			}
				
			/// <summary>
			/// BAMACROWIZARD table definition
			/// </summary>
			public class BAMacroWizardDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAMacroWizardDbSchema"/> class.
				/// </summary>
				internal BAMacroWizardDbSchema()
					:base(407, 
						  "BAMACROWIZARD", 
						  "BAMacroWizard", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idMacroWizard"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idMacroWizard" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdMacroWizard = "idMacroWizard";
					public readonly string IdApplication = "idApplication";
					public readonly string IdWorkflow = "idWorkflow";
					public readonly string IdWizardStep = "idWizardStep";
					public readonly string IsCurrent = "isCurrent";
					public readonly string UserName = "userName";
				}
			}
			/// <summary>
			/// GRUSERQUERY table definition
			/// </summary>
			public class GrUserQueryDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="GrUserQueryDbSchema"/> class.
				/// </summary>
				internal GrUserQueryDbSchema()
					:base(414, 
						  "GRUSERQUERY", 
						  "GrUserQuery", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idQuery"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// The key column is the short "idQuery", not "idGrUserQuery". It must match
					/// the base constructor argument.
					/// </summary>
					public readonly string IdQuery = "idQuery";
					public readonly string IdUser = "idUser";
					public readonly string QryName = "qryName";
					public readonly string QryDescription = "qryDescription";
					public readonly string IdReportSet = "idReportSet";
					public readonly string IdWorkflow = "idWorkflow";
					public readonly string IdWfClass = "idWfClass";
					public readonly string IdFromOffsetType = "idFromOffsetType";
					public readonly string FromOffsetLength = "fromOffsetLength";
					public readonly string IdToOffsetType = "idToOffsetType";
					public readonly string ToOffsetLength = "toOffsetLength";
					public readonly string DimensionFilters = "dimensionFilters";
					public readonly string IdStopWatch = "idStopWatch";
					public readonly string IdCounter = "idCounter";
					public readonly string IdTask = "idTask";
				}
			}
				
			/// <summary>
			/// GRCUSTOMPHASE table definition
			/// </summary>
			public class GrCustomPhaseDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="GrCustomPhaseDbSchema"/> class.
				/// </summary>
				internal GrCustomPhaseDbSchema()
					:base(415, 
						  "GRCUSTOMPHASE", 
						  "GrCustomPhase", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idCustomPhase"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idCustomPhase" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdCustomPhase = "idCustomPhase";
					public readonly string IdUser = "idUser";
					public readonly string CphName = "cphName";
					public readonly string CphDescription = "cphDescription";
					public readonly string IdTaskFrom = "idTaskFrom";
					public readonly string IdTaskTo = "idTaskTo";
					public readonly string CphDisplayName = "cphDisplayName";
					/// <summary>
					/// The property is CphSla, but the column string is "cphSLA". Code that builds
					/// names from property names would not produce this value, so this field is the
					/// reference.
					/// </summary>
					public readonly string CphSla = "cphSLA";
				}
			}
				
			/// <summary>
			/// GRPHASEINSTANCE table definition
			/// </summary>
			public class GrPhaseInstanceDbSchema : Nexus.AppTableWithIdentity
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="GrPhaseInstanceDbSchema"/> class.
				/// </summary>
				internal GrPhaseInstanceDbSchema()
					:base(416, 
						  "GRPHASEINSTANCE", 
						  "GrPhaseInstance", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "idPhaseInstance"
					)
				{
				}
				
				/// <summary>
				/// Strong-typed class for table columns
				/// </summary>
				public class TableColumns 
				{
					/// <summary>
					/// This value must equal the "idPhaseInstance" key passed to the base
					/// constructor.
					/// </summary>
					public readonly string IdPhaseInstance = "idPhaseInstance";
					/// <summary>
					/// This is the same "idCustomPhase" string as the GrCustomPhase key.
					/// </summary>
					public readonly string IdCustomPhase = "idCustomPhase";
					public readonly string IdCase = "idCase";
					public readonly string DateFrom = "dateFrom";
					public readonly string DateTo = "dateTo";
					public readonly string DurationMinutes = "durationMinutes";
				}
			}
				
			/// <summary>
			/// BAFILEUPLOG table definition
			/// </summary>
			public partial class BAFileUplogDbSchema : Nexus.AppTableWithSinglePk
			{
				/// <summary>
				/// Table columns
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				
				/// <summary>
				/// Initializes a new instance of the <see cref="BAFileUplogDbSchema"/> class.
				/// </summary>
				internal BAFileUplogDbSchema()
					:base(423, 
						  "BAFILEUPLOG", 
						  "BAFileUplog", 
						  Vision.DA.AppTablesSchema.TableContentType.Data,
						  "IDBAFILEUPLOG"
					)
				{
				}
			}
		}
	}
}
