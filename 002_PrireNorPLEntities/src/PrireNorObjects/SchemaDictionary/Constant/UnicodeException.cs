/*
 * Defines a fixed list of table columns, each one a row of the constant table BAUnicodeException.
 * Each row records the column's table, its column name, a fixed data type of VARCHAR or NVARCHAR,
 * a combined full name and a matching UnicodeExceptionDefinition value. Instances come only from
 * the private constructor and exist as public static readonly fields created once during type
 * initialization, so callers reuse these exact objects. The Constants property gathers all of them
 * into one dictionary keyed by Id, built on first access under a lock and returned unchanged
 * afterwards. Read-only properties expose the stored values, and column attributes tie them to the
 * table's columns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
  /// <summary>
  /// Class that represent all Unicode Exception.
  /// </summary>
  [Table("BAUnicodeException", TableContentType.Constant)]
  public class UnicodeException
  {
    /// <summary>
    /// Lookup from Id to instance, built lazily. It stays null until the first read of Constants,
    /// is then set once and never replaced, so every caller of Constants receives the same
    /// dictionary object.
    /// </summary>
    private static CDictionary<int, UnicodeException> _constants = null;
    /// <summary>
    /// Lock object used only by the Constants getter; because it is private, no code outside this
    /// class can lock on it.
    /// </summary>
    private static readonly object _constantsSyncRoot = new object();
    /// <summary>
    /// Backing values for the read-only properties below. They are assigned only in the private
    /// constructor, so each instance keeps the values it was created with.
    /// </summary>
    private int _id;
    private string _tableName;
    private string _columnName;
    private string _fixedDataType;
    private string _fullName;
    /// <summary>
    /// Definition value paired with the row; every instance passes the UnicodeExceptionDefinition
    /// member whose name equals its own field name.
    /// </summary>
    private UnicodeExceptionDefinition _type;

    /// <summary>
    /// Returns every instance declared in the Instances region, keyed by its Id; for example, the
    /// entry under key 53 is FORM_frmJS. The dictionary is filled in the same order as the field
    /// declarations.
    /// </summary>
    public static PrireNor.Commons.Collections.CDictionary<int, UnicodeException> Constants
    {
      get
      {
      // Every call takes the lock, even after the dictionary exists. The null check and all Add
      // calls run while the lock is held, so a second thread waiting here finds _constants already
      // set and skips the build instead of filling it twice.
      lock ( _constantsSyncRoot )
      {
      // Null only on the first call; on later calls this block is skipped and the filled
      // dictionary is returned.
      if ( _constants == null )
        {
          // The field is assigned the empty dictionary before it is filled. Other threads cannot
          // observe it empty, because they reach it only through this getter and wait on the lock
          // above.
          _constants = new CDictionary<int,UnicodeException>();
          // Each line adds one static instance under its own Id, so every instance needs an Id no
          // other instance uses. The static readonly fields are set by type initialization before
          // this getter can read them, so none of the values added here is null. A new instance
          // declared below must also be added here, or Constants will not contain it.
          _constants.Add( ATTRIB_attribName.Id, ATTRIB_attribName );
          _constants.Add( ATTRIB_attribSrc.Id, ATTRIB_attribSrc );
          _constants.Add( AUTHLOG_userName.Id, AUTHLOG_userName );
          _constants.Add( BABIZAGITABLES_guidColumnName.Id, BABIZAGITABLES_guidColumnName );
          _constants.Add( BABIZAGITABLES_tableName.Id, BABIZAGITABLES_tableName );
          _constants.Add( BABUSINESSPARAM_BusinessParamName.Id, BABUSINESSPARAM_BusinessParamName );
          _constants.Add( BADEFINITION_definitionName.Id, BADEFINITION_definitionName );
          _constants.Add( BADPLDEVBASELINE_dbName.Id, BADPLDEVBASELINE_dbName );
          _constants.Add( BADPLDEVTOPRODDELIVER_dpdName.Id, BADPLDEVTOPRODDELIVER_dpdName );
          _constants.Add( BADPLENVOPTION_eoName.Id, BADPLENVOPTION_eoName );
          _constants.Add( BADPLPRODBASELINE_pbName.Id, BADPLPRODBASELINE_pbName );
          _constants.Add( BADPLPRODTODEVMERGE_pdmName.Id, BADPLPRODTODEVMERGE_pdmName );
          _constants.Add( BADPLPRODTODEVREBASE_pdrName.Id, BADPLPRODTODEVREBASE_pdrName );
          _constants.Add( BADPLYPACKAGE_dpkName.Id, BADPLYPACKAGE_dpkName );
          _constants.Add( BAENTITYFORMLOG_entFrmLogKey.Id, BAENTITYFORMLOG_entFrmLogKey );
          _constants.Add( BAENTITYFORMLOG_entFrmLogValue.Id, BAENTITYFORMLOG_entFrmLogValue );
          _constants.Add( BAENVIRONMENT_envName.Id, BAENVIRONMENT_envName );
          _constants.Add( BAENVPARAMENTITYEX_paramName.Id, BAENVPARAMENTITYEX_paramName );
          _constants.Add( BAENVPARAMETER_paramName.Id, BAENVPARAMETER_paramName );
          _constants.Add( BAENVPARAMINT_paramName.Id, BAENVPARAMINT_paramName );
          _constants.Add( BAENVPARAMPROVIDER_paramName.Id, BAENVPARAMPROVIDER_paramName );
          _constants.Add( BAENVPARAMVALUEENTITYEX_paramValue.Id, BAENVPARAMVALUEENTITYEX_paramValue );
          _constants.Add( BAENVPARAMVALUEINT_paramValue.Id, BAENVPARAMVALUEINT_paramValue );
          _constants.Add( BAERRORCODE_ercdName.Id, BAERRORCODE_ercdName );
          _constants.Add( BAGENERATORTABLE_sequenceName.Id, BAGENERATORTABLE_sequenceName );
          _constants.Add( BAIMPLEMENTATIONJS_BAImplementationText.Id, BAIMPLEMENTATIONJS_BAImplementationText );
          _constants.Add( BAINTERFACEPARAMS_paramName.Id, BAINTERFACEPARAMS_paramName );          
          _constants.Add( BAMACROWIZARD_userName.Id, BAMACROWIZARD_userName);
          _constants.Add( BAPOLICY_policyName.Id, BAPOLICY_policyName);
          _constants.Add( BASTRONGDEPENDREL_tablePrimaryKey.Id, BASTRONGDEPENDREL_tablePrimaryKey);
          _constants.Add( BASTRONGDEPENDREL_tableForeignKey.Id, BASTRONGDEPENDREL_tableForeignKey);
          _constants.Add( BASTRONGDEPENDREL_nameForeignKey.Id, BASTRONGDEPENDREL_nameForeignKey);
          _constants.Add( BASTRONGDEPENDREL_namePrimaryKey.Id, BASTRONGDEPENDREL_namePrimaryKey);
          _constants.Add( BASTRONGDEPENDREL_columnForeignKey.Id, BASTRONGDEPENDREL_columnForeignKey);
          _constants.Add( BASTRONGDEPENDREL_columnPrimaryKey.Id, BASTRONGDEPENDREL_columnPrimaryKey);
          _constants.Add( BASUSER_userName.Id, BASUSER_userName);
          _constants.Add( BIZAGIINFO_BAInfo.Id, BIZAGIINFO_BAInfo);
          _constants.Add( BIZAGIINFO_BAValue.Id, BIZAGIINFO_BAValue);
          _constants.Add( BIZAGILOGTYPE_prireNorLogTypeName.Id, BIZAGILOGTYPE_prireNorLogTypeName);
          _constants.Add( BIZRULE_ruleFormula.Id, BIZRULE_ruleFormula);
          _constants.Add( BIZSEQUENCE_sequenceName.Id, BIZSEQUENCE_sequenceName);
          _constants.Add( ENTITY_entName.Id, ENTITY_entName);
          _constants.Add( ENTITY_entSrc.Id, ENTITY_entSrc);
          _constants.Add( FORM_frmJS.Id, FORM_frmJS);
          _constants.Add( LOCATION_ancestorPath.Id, LOCATION_ancestorPath);
          _constants.Add( ORGPOSITION_ancestorPath.Id, ORGPOSITION_ancestorPath);
          _constants.Add( USERAUTHHISTORY_userName.Id, USERAUTHHISTORY_userName);
          _constants.Add( USERFIELD_userFieldCode.Id, USERFIELD_userFieldCode);
          _constants.Add( WFCASE_ancestorPath.Id, WFCASE_ancestorPath);
          _constants.Add( WFCASECL_ancestorPath.Id, WFCASECL_ancestorPath);
          _constants.Add( WFUSER_userName.Id, WFUSER_userName);
          _constants.Add( RENDERTYPE_rdrTypeName.Id, RENDERTYPE_rdrTypeName);

          // The blank line mirrors the grouping of the field declarations. The group that follows
          // starts with the only entries whose fixed data type is NVARCHAR, Ids 65 to 71.
          _constants.Add( LGRESOURCEDATA_resValue.Id, LGRESOURCEDATA_resValue);
          _constants.Add( BABUSINESSPARAM_BusinessParamDefaultValue.Id, BABUSINESSPARAM_BusinessParamDefaultValue);
          _constants.Add( LGENTITYDATA_resValue.Id, LGENTITYDATA_resValue);
          _constants.Add( BAENVPARAMETERVALUE_paramValue.Id, BAENVPARAMETERVALUE_paramValue);
          _constants.Add( BAENVPARAMETER_paramDefaultValue.Id, BAENVPARAMETER_paramDefaultValue);
          _constants.Add( LGMDDATA_resValue.Id, LGMDDATA_resValue);
          _constants.Add( BABUSINESSPARAMVALUE_BusinessParamValue.Id, BABUSINESSPARAMVALUE_BusinessParamValue);
          // These three rows describe the tableName, columnName and fixedDataType columns, the
          // same column names this class maps through its own attributes.
          _constants.Add( BAUNICODEEXCEPTION_tableName.Id,BAUNICODEEXCEPTION_tableName );
          _constants.Add( BAUNICODEEXCEPTION_columnName.Id, BAUNICODEEXCEPTION_columnName );
          _constants.Add( BAUNICODEEXCEPTION_fixedDataType.Id, BAUNICODEEXCEPTION_fixedDataType );
        }
      }
        // Returned after the lock is released. By then the dictionary is fully filled and the
        // field is never reassigned, so every call returns that same object.
        return _constants;
      }
    }

    /// <summary>
    /// Private, so the instances in the Instances region are the only ones that exist. Values are
    /// stored as given, with no checks for null strings or repeated Ids.
    /// </summary>
    private UnicodeException( int idUnicodeException, string tableName, string columnName, string fixedDataType, string fullName, UnicodeExceptionDefinition type )
    {
      // The id parameter becomes Id, which Constants uses as the dictionary key; the other
      // parameters map one to one onto the remaining fields.
      _id = idUnicodeException;
      _tableName = tableName;
      _columnName = columnName;
      _fixedDataType = fixedDataType;
      _fullName = fullName;
      _type = type;      
    }

    /// <summary>
    /// Row key and the key under which Constants stores the instance. Ids run from 1 to 74 with
    /// gaps: no instance uses 18, 22 or 23, for example, and the dictionary holds only the Ids that
    /// are declared.
    /// </summary>
    [ColumnAttribute( "idUnicodeException", CanBeNull = false )]
    public int Id
    {
      get { return _id; }
    }

    /// <summary>
    /// Table name, written in upper case in every instance, for example LGRESOURCEDATA. Several
    /// instances share a table, such as the six BASTRONGDEPENDREL columns with Ids 38 to 43.
    /// </summary>
    [ColumnAttribute( "tableName", CanBeNull = false )]
    public string TableName
    {
      get { return _tableName; }
    }
    /// <summary>
    /// Column within TableName. The same column name can appear under different tables, as
    /// paramName does for BAENVPARAMENTITYEX, BAENVPARAMETER, BAENVPARAMINT, BAENVPARAMPROVIDER and
    /// BAINTERFACEPARAMS, so only the pair of TableName and ColumnName tells rows apart.
    /// </summary>
    [ColumnAttribute( "columnName", CanBeNull = false )]
    public string ColumnName
    {
      get { return _columnName; }
    }

    /// <summary>
    /// In the declared instances this is either VARCHAR or NVARCHAR: Ids 1 to 64 and 72 to 74 use
    /// VARCHAR, and Ids 65 to 71 use NVARCHAR.
    /// </summary>
    [ColumnAttribute( "fixedDataType", CanBeNull = false )]
    public string FixedDataType
    {
      get { return _fixedDataType; }
    }
    /// <summary>
    /// Unlike the other mapped columns, this attribute does not set CanBeNull to false. In every
    /// instance the value is TableName, an underscore and ColumnName, for example LGMDDATA_resValue
    /// for Id 70, which is also the name of the static field holding it.
    /// </summary>
    [ColumnAttribute( "fullName" )]
    public string FullName
    {
      get { return _fullName; }
    }

    /// <summary>
    /// Carries no column attribute, unlike the properties above. It links the row to the
    /// UnicodeExceptionDefinition member of the same name.
    /// </summary>
    public UnicodeExceptionDefinition Type
    {
      get { return _type; }
    }

    #region Instances
    /// <summary>
    /// Each field below is one row, built once during type initialization. Arguments follow
    /// constructor order: Id, table, column, fixed data type, full name and definition value.
    /// </summary>
    public static readonly UnicodeException ATTRIB_attribName = new UnicodeException( 1, "ATTRIB","attribName", "VARCHAR","ATTRIB_attribName", UnicodeExceptionDefinition.ATTRIB_attribName );
    public static readonly UnicodeException ATTRIB_attribSrc = new UnicodeException( 2, "ATTRIB", "attribSrc", "VARCHAR", "ATTRIB_attribSrc", UnicodeExceptionDefinition.ATTRIB_attribSrc );
    public static readonly UnicodeException AUTHLOG_userName = new UnicodeException( 3, "AUTHLOG", "userName", "VARCHAR", "AUTHLOG_userName", UnicodeExceptionDefinition.AUTHLOG_userName );
    public static readonly UnicodeException BABIZAGITABLES_guidColumnName = new UnicodeException( 4, "BABIZAGITABLES", "guidColumnName", "VARCHAR", "BABIZAGITABLES_guidColumnName", UnicodeExceptionDefinition.BABIZAGITABLES_guidColumnName );
    public static readonly UnicodeException BABIZAGITABLES_tableName = new UnicodeException( 5, "BABIZAGITABLES", "tableName", "VARCHAR", "BABIZAGITABLES_tableName", UnicodeExceptionDefinition.BABIZAGITABLES_tableName );
    public static readonly UnicodeException BABUSINESSPARAM_BusinessParamName = new UnicodeException( 6, "BABUSINESSPARAM", "BusinessParamName", "VARCHAR", "BABUSINESSPARAM_BusinessParamName", UnicodeExceptionDefinition.BABUSINESSPARAM_BusinessParamName );
    public static readonly UnicodeException BADEFINITION_definitionName = new UnicodeException( 7, "BADEFINITION", "definitionName", "VARCHAR", "BADEFINITION_definitionName", UnicodeExceptionDefinition.BADEFINITION_definitionName );
    public static readonly UnicodeException BADPLDEVBASELINE_dbName = new UnicodeException( 8, "BADPLDEVBASELINE", "dbName", "VARCHAR", "BADPLDEVBASELINE_dbName", UnicodeExceptionDefinition.BADPLDEVBASELINE_dbName );
    public static readonly UnicodeException BADPLDEVTOPRODDELIVER_dpdName = new UnicodeException( 9, "BADPLDEVTOPRODDELIVER", "dpdName", "VARCHAR", "BADPLDEVTOPRODDELIVER_dpdName", UnicodeExceptionDefinition.BADPLDEVTOPRODDELIVER_dpdName );
    public static readonly UnicodeException BADPLENVOPTION_eoName = new UnicodeException( 10, "BADPLENVOPTION", "eoName", "VARCHAR", "BADPLENVOPTION_eoName", UnicodeExceptionDefinition.BADPLENVOPTION_eoName );
    public static readonly UnicodeException BADPLPRODBASELINE_pbName = new UnicodeException( 11, "BADPLPRODBASELINE", "pbName", "VARCHAR", "BADPLPRODBASELINE_pbName", UnicodeExceptionDefinition.BADPLPRODBASELINE_pbName );
    public static readonly UnicodeException BADPLPRODTODEVMERGE_pdmName = new UnicodeException( 12, "BADPLPRODTODEVMERGE", "pdmName", "VARCHAR", "BADPLPRODTODEVMERGE_pdmName", UnicodeExceptionDefinition.BADPLPRODTODEVMERGE_pdmName );
    public static readonly UnicodeException BADPLPRODTODEVREBASE_pdrName = new UnicodeException( 13, "BADPLPRODTODEVREBASE", "pdrName", "VARCHAR", "BADPLPRODTODEVREBASE_pdrName", UnicodeExceptionDefinition.BADPLPRODTODEVREBASE_pdrName );
    public static readonly UnicodeException BADPLYPACKAGE_dpkName = new UnicodeException( 14, "BADPLYPACKAGE", "dpkName", "VARCHAR", "BADPLYPACKAGE_dpkName", UnicodeExceptionDefinition.BADPLYPACKAGE_dpkName );
    public static readonly UnicodeException BAENTITYFORMLOG_entFrmLogKey = new UnicodeException( 15, "BAENTITYFORMLOG", "entFrmLogKey", "VARCHAR", "BAENTITYFORMLOG_entFrmLogKey", UnicodeExceptionDefinition.BAENTITYFORMLOG_entFrmLogKey );
    public static readonly UnicodeException BAENTITYFORMLOG_entFrmLogValue = new UnicodeException( 16, "BAENTITYFORMLOG", "entFrmLogValue", "VARCHAR", "BAENTITYFORMLOG_entFrmLogValue", UnicodeExceptionDefinition.BAENTITYFORMLOG_entFrmLogValue );
    public static readonly UnicodeException BAENVIRONMENT_envName = new UnicodeException( 17, "BAENVIRONMENT", "envName", "VARCHAR", "BAENVIRONMENT_envName", UnicodeExceptionDefinition.BAENVIRONMENT_envName );
    public static readonly UnicodeException BAENVPARAMENTITYEX_paramName = new UnicodeException( 19, "BAENVPARAMENTITYEX", "paramName", "VARCHAR", "BAENVPARAMENTITYEX_paramName", UnicodeExceptionDefinition.BAENVPARAMENTITYEX_paramName );
    public static readonly UnicodeException BAENVPARAMETER_paramName = new UnicodeException( 20, "BAENVPARAMETER", "paramName", "VARCHAR", "BAENVPARAMETER_paramName", UnicodeExceptionDefinition.BAENVPARAMETER_paramName );
    public static readonly UnicodeException BAENVPARAMINT_paramName = new UnicodeException( 21, "BAENVPARAMINT", "paramName", "VARCHAR", "BAENVPARAMINT_paramName", UnicodeExceptionDefinition.BAENVPARAMINT_paramName );
    public static readonly UnicodeException BAENVPARAMPROVIDER_paramName = new UnicodeException( 24, "BAENVPARAMPROVIDER", "paramName", "VARCHAR", "BAENVPARAMPROVIDER_paramName", UnicodeExceptionDefinition.BAENVPARAMPROVIDER_paramName );
    public static readonly UnicodeException BAENVPARAMVALUEENTITYEX_paramValue = new UnicodeException( 25, "BAENVPARAMVALUEENTITYEX", "paramValue", "VARCHAR", "BAENVPARAMVALUEENTITYEX_paramValue", UnicodeExceptionDefinition.BAENVPARAMVALUEENTITYEX_paramValue );
    public static readonly UnicodeException BAENVPARAMVALUEINT_paramValue = new UnicodeException( 26, "BAENVPARAMVALUEINT", "paramValue", "VARCHAR", "BAENVPARAMVALUEINT_paramValue", UnicodeExceptionDefinition.BAENVPARAMVALUEINT_paramValue );
    public static readonly UnicodeException BAERRORCODE_ercdName = new UnicodeException( 30, "BAERRORCODE", "ercdName", "VARCHAR", "BAERRORCODE_ercdName", UnicodeExceptionDefinition.BAERRORCODE_ercdName );
    public static readonly UnicodeException BAGENERATORTABLE_sequenceName = new UnicodeException( 32, "BAGENERATORTABLE", "sequenceName", "VARCHAR", "BAGENERATORTABLE_sequenceName", UnicodeExceptionDefinition.BAGENERATORTABLE_sequenceName );
    public static readonly UnicodeException BAIMPLEMENTATIONJS_BAImplementationText = new UnicodeException( 33, "BAIMPLEMENTATIONJS", "BAImplementationText", "VARCHAR", "BAIMPLEMENTATIONJS_BAImplementationText", UnicodeExceptionDefinition.BAIMPLEMENTATIONJS_BAImplementationText );
    public static readonly UnicodeException BAINTERFACEPARAMS_paramName = new UnicodeException( 34, "BAINTERFACEPARAMS", "paramName", "VARCHAR", "BAINTERFACEPARAMS_paramName", UnicodeExceptionDefinition.BAINTERFACEPARAMS_paramName );
    public static readonly UnicodeException BAMACROWIZARD_userName = new UnicodeException(35, "BAMACROWIZARD", "userName", "VARCHAR", "BAMACROWIZARD_userName", UnicodeExceptionDefinition.BAMACROWIZARD_userName);
    public static readonly UnicodeException BAPOLICY_policyName = new UnicodeException(36, "BAPOLICY", "policyName", "VARCHAR", "BAPOLICY_policyName", UnicodeExceptionDefinition.BAPOLICY_policyName);
    public static readonly UnicodeException BASTRONGDEPENDREL_tablePrimaryKey = new UnicodeException(38, "BASTRONGDEPENDREL", "tablePrimaryKey", "VARCHAR", "BASTRONGDEPENDREL_tablePrimaryKey", UnicodeExceptionDefinition.BASTRONGDEPENDREL_tablePrimaryKey);
    public static readonly UnicodeException BASTRONGDEPENDREL_tableForeignKey = new UnicodeException(39, "BASTRONGDEPENDREL", "tableForeignKey", "VARCHAR", "BASTRONGDEPENDREL_tableForeignKey", UnicodeExceptionDefinition.BASTRONGDEPENDREL_tableForeignKey);
    public static readonly UnicodeException BASTRONGDEPENDREL_nameForeignKey = new UnicodeException(40, "BASTRONGDEPENDREL", "nameForeignKey", "VARCHAR", "BASTRONGDEPENDREL_nameForeignKey", UnicodeExceptionDefinition.BASTRONGDEPENDREL_nameForeignKey);
    public static readonly UnicodeException BASTRONGDEPENDREL_namePrimaryKey = new UnicodeException(41, "BASTRONGDEPENDREL", "namePrimaryKey", "VARCHAR", "BASTRONGDEPENDREL_namePrimaryKey", UnicodeExceptionDefinition.BASTRONGDEPENDREL_namePrimaryKey);
    public static readonly UnicodeException BASTRONGDEPENDREL_columnForeignKey = new UnicodeException(42, "BASTRONGDEPENDREL", "columnForeignKey", "VARCHAR", "BASTRONGDEPENDREL_columnForeignKey", UnicodeExceptionDefinition.BASTRONGDEPENDREL_columnForeignKey);
    public static readonly UnicodeException BASTRONGDEPENDREL_columnPrimaryKey = new UnicodeException(43, "BASTRONGDEPENDREL", "columnPrimaryKey", "VARCHAR", "BASTRONGDEPENDREL_columnPrimaryKey", UnicodeExceptionDefinition.BASTRONGDEPENDREL_columnPrimaryKey);   
    public static readonly UnicodeException BASUSER_userName = new UnicodeException(44, "BASUSER", "userName", "VARCHAR", "BASUSER_userName", UnicodeExceptionDefinition.BASUSER_userName);
    public static readonly UnicodeException BIZAGIINFO_BAInfo = new UnicodeException(45, "BIZAGIINFO", "BAInfo", "VARCHAR", "BIZAGIINFO_BAInfo", UnicodeExceptionDefinition.BIZAGIINFO_BAInfo);
    public static readonly UnicodeException BIZAGIINFO_BAValue = new UnicodeException(46, "BIZAGIINFO", "BAValue", "VARCHAR", "BIZAGIINFO_BAValue", UnicodeExceptionDefinition.BIZAGIINFO_BAValue);
    public static readonly UnicodeException BIZAGILOGTYPE_prireNorLogTypeName = new UnicodeException(47, "BIZAGILOGTYPE", "prireNorLogTypeName", "VARCHAR", "BIZAGILOGTYPE_prireNorLogTypeName", UnicodeExceptionDefinition.BIZAGILOGTYPE_prireNorLogTypeName);
    public static readonly UnicodeException BIZRULE_ruleFormula = new UnicodeException(48, "BIZRULE", "ruleFormula", "VARCHAR", "BIZRULE_ruleFormula", UnicodeExceptionDefinition.BIZRULE_ruleFormula);
    public static readonly UnicodeException BIZSEQUENCE_sequenceName = new UnicodeException(49, "BIZSEQUENCE", "sequenceName", "VARCHAR", "BIZSEQUENCE_sequenceName", UnicodeExceptionDefinition.BIZSEQUENCE_sequenceName);   
    public static readonly UnicodeException ENTITY_entName = new UnicodeException(51, "ENTITY", "entName", "VARCHAR", "ENTITY_entName", UnicodeExceptionDefinition.ENTITY_entName);
    public static readonly UnicodeException ENTITY_entSrc = new UnicodeException(52, "ENTITY", "entSrc", "VARCHAR", "ENTITY_entSrc", UnicodeExceptionDefinition.ENTITY_entSrc);
    public static readonly UnicodeException FORM_frmJS = new UnicodeException(53, "FORM", "frmJS", "VARCHAR", "FORM_frmJS", UnicodeExceptionDefinition.FORM_frmJS);
    public static readonly UnicodeException LOCATION_ancestorPath = new UnicodeException(55, "LOCATION", "ancestorPath", "VARCHAR", "LOCATION_ancestorPath", UnicodeExceptionDefinition.LOCATION_ancestorPath);
    public static readonly UnicodeException ORGPOSITION_ancestorPath = new UnicodeException(56, "ORGPOSITION", "ancestorPath", "VARCHAR", "ORGPOSITION_ancestorPath", UnicodeExceptionDefinition.ORGPOSITION_ancestorPath);
    public static readonly UnicodeException USERAUTHHISTORY_userName = new UnicodeException(57, "USERAUTHHISTORY", "userName", "VARCHAR", "USERAUTHHISTORY_userName", UnicodeExceptionDefinition.USERAUTHHISTORY_userName);
    public static readonly UnicodeException USERFIELD_userFieldCode = new UnicodeException(58, "USERFIELD", "userFieldCode", "VARCHAR", "USERFIELD_userFieldCode", UnicodeExceptionDefinition.USERFIELD_userFieldCode);
    public static readonly UnicodeException WFCASE_ancestorPath = new UnicodeException(60, "WFCASE", "ancestorPath", "VARCHAR", "WFCASE_ancestorPath", UnicodeExceptionDefinition.WFCASE_ancestorPath);
    public static readonly UnicodeException WFCASECL_ancestorPath = new UnicodeException(62, "WFCASECL", "ancestorPath", "VARCHAR", "WFCASECL_ancestorPath", UnicodeExceptionDefinition.WFCASECL_ancestorPath);
    public static readonly UnicodeException WFUSER_userName = new UnicodeException(63, "WFUSER", "userName", "VARCHAR", "WFUSER_userName", UnicodeExceptionDefinition.WFUSER_userName);
    public static readonly UnicodeException RENDERTYPE_rdrTypeName = new UnicodeException(64, "RENDERTYPE", "rdrTypeName", "VARCHAR", "RENDERTYPE_rdrTypeName", UnicodeExceptionDefinition.RENDERTYPE_rdrTypeName);

    /// <summary>
    /// Worked example: Constants entry 65 is this field, with TableName LGRESOURCEDATA, ColumnName
    /// resValue, FixedDataType NVARCHAR and FullName LGRESOURCEDATA_resValue. The following rows up
    /// to Id 71 also use NVARCHAR, for resource values, parameter values and default values.
    /// </summary>
    public static readonly UnicodeException LGRESOURCEDATA_resValue = new UnicodeException(65, "LGRESOURCEDATA", "resValue", "NVARCHAR", "LGRESOURCEDATA_resValue", UnicodeExceptionDefinition.LGRESOURCEDATA_resValue);
    public static readonly UnicodeException BABUSINESSPARAM_BusinessParamDefaultValue = new UnicodeException(66, "BABUSINESSPARAM", "BusinessParamDefaultValue", "NVARCHAR", "BABUSINESSPARAM_BusinessParamDefaultValue", UnicodeExceptionDefinition.BABUSINESSPARAM_BusinessParamDefaultValue);
    public static readonly UnicodeException LGENTITYDATA_resValue = new UnicodeException(67, "LGENTITYDATA", "resValue", "NVARCHAR", "LGENTITYDATA_resValue", UnicodeExceptionDefinition.LGENTITYDATA_resValue);
    public static readonly UnicodeException BAENVPARAMETERVALUE_paramValue = new UnicodeException(68, "BAENVPARAMETERVALUE", "paramValue", "NVARCHAR", "BAENVPARAMETERVALUE_paramValue", UnicodeExceptionDefinition.BAENVPARAMETERVALUE_paramValue);
    public static readonly UnicodeException BAENVPARAMETER_paramDefaultValue = new UnicodeException(69, "BAENVPARAMETER", "paramDefaultValue", "NVARCHAR", "BAENVPARAMETER_paramDefaultValue", UnicodeExceptionDefinition.BAENVPARAMETER_paramDefaultValue);
    public static readonly UnicodeException LGMDDATA_resValue = new UnicodeException(70,"LGMDDATA", "resValue", "NVARCHAR", "LGMDDATA_resValue", UnicodeExceptionDefinition.LGMDDATA_resValue);
    public static readonly UnicodeException BABUSINESSPARAMVALUE_BusinessParamValue = new UnicodeException(71,"BABUSINESSPARAMVALUE", "BusinessParamValue", "NVARCHAR", "BABUSINESSPARAMVALUE_BusinessParamValue", UnicodeExceptionDefinition.BABUSINESSPARAMVALUE_BusinessParamValue);
    /// <summary>
    /// Ids 72 to 74 return to VARCHAR. These three rows have TableName BAUNICODEEXCEPTION, so the
    /// table lists some of its own columns.
    /// </summary>
    public static readonly UnicodeException BAUNICODEEXCEPTION_tableName = new UnicodeException( 72, "BAUNICODEEXCEPTION", "tableName", "VARCHAR", "BAUNICODEEXCEPTION_tableName", UnicodeExceptionDefinition.BAUNICODEEXCEPTION_tableName );
    public static readonly UnicodeException BAUNICODEEXCEPTION_columnName = new UnicodeException( 73, "BAUNICODEEXCEPTION", "columnName", "VARCHAR", "BAUNICODEEXCEPTION_columnName", UnicodeExceptionDefinition.BAUNICODEEXCEPTION_columnName );
    public static readonly UnicodeException BAUNICODEEXCEPTION_fixedDataType = new UnicodeException( 74, "BAUNICODEEXCEPTION", "fixedDataType", "VARCHAR", "BAUNICODEEXCEPTION_fixedDataType", UnicodeExceptionDefinition.BAUNICODEEXCEPTION_fixedDataType );
    #endregion
  }
}
