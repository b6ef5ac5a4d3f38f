using System;
using System.Data;
using Prirenor.DA.Defs;
using Prirenor.DA;
using Prirenor.UtilCommon;
using Prirenor.MD.Deployment;
using PrireNor.Defs;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using Prirenor.MD.Services;
using PrireNor.EntityManager.MD.Migrator;
using Prirenor.Metadata.ECM;
using System.Linq;
using Prirenor.Injection;
using PrireNor.ContentManager;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager
{
	/// <summary>
	/// Business logic interface for entity attribute metadata.
	/// </summary>
	public class CAttributeMD : IMetadataAttribute, IDisposable
	{
		#region Private Attributes

		protected CEntityMD m_oEntityMD;
		bool m_bDisposed;

		#endregion Private Attributes
		#region Private Methods

		private bool UpdateAdvanced()
		{
			// Saves the external-source settings separately from the main metadata update and then
			// moves the external-source baseline forward.
			m_oAttributeDA.UpdateAttributeAdvancedMetadata(m_idAttrib, m_sExternalSource, m_bExcludeFromExternalSource, m_bAutoFillFromExternalSource);

			_oldExternalSource = m_sExternalSource;

			return true;
		}

		/// <summary>
		/// Initializes data fields from a data row read using the corresponding Data Access object.
		/// </summary>
		/// <param name="drAttributeMD">
		/// Data row read using the corresponding Data Access object.
		/// </param>
		private void SetFieldsFromDataRow(DataRow drAttributeMD)
		{
			m_idAttrib = Convert.ToInt32(drAttributeMD["idAttrib"]);
			m_idContentType = drAttributeMD["idContentType"] != DBNull.Value ? Guid.Parse(drAttributeMD["idContentType"].ToString()) : (Guid?)null;
			m_sName = (string)drAttributeMD["attribName"];
			m_sDisplayName = (string)drAttributeMD["attribDisplayName"];
			m_sDescription = UtilCommons.NullToString(drAttributeMD["attribDescription"], "");
			m_sHelpText = UtilCommons.NullToString(drAttributeMD["attribHelpText"], "");
			m_sSource = (string)drAttributeMD["attribSrc"];
			m_idEntity = Convert.ToInt32(drAttributeMD["idEnt"]);
			m_idEntRelated = (UtilCommons.IsNull(drAttributeMD["idEntRelated"])) ? -1 : Convert.ToInt32(drAttributeMD["idEntRelated"]);
			m_iDisplayOrder = (UtilCommons.IsNull(drAttributeMD["AttribDisplayOrder"])) ? -1 : Convert.ToInt32(drAttributeMD["AttribDisplayOrder"]);
			this._mtdState = (MetadataState)Convert.ToInt32(drAttributeMD["dplyAttrib"]);

			var attributeType = UtilCommons.NullToEnum(typeof(EAttributeType), drAttributeMD["attribAttributeType"], null);
			_attributeType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(attributeType == null ? EAttributeType.None : (EAttributeType)attributeType);

			// An explicit attribSize wins. When it is null, the physical column length is used.
			// Non-sizable types always end up with 0.
			m_iMaxLength = !UtilCommons.IsNull(drAttributeMD["attribSize"]) ? UtilCommons.NullToInt(drAttributeMD["attribSize"], 0) : UtilCommons.NullToInt(drAttributeMD["CHARACTER_MAXIMUM_LENGTH"], 0);
			if (!_attributeType.IsSizable)
				m_iMaxLength = 0;

			m_sExternalSource = UtilCommons.NullToString(drAttributeMD["attribExtSrc"], "");
			m_bExcludeFromExternalSource = Convert.ToInt32(drAttributeMD["attribExclExtSrc"]) == 1;
			m_bAutoFillFromExternalSource = Convert.ToInt32(drAttributeMD["attribAutoExtSrc"]) == 1;


			// The database default expression is parsed into a value of the attribute's data type.
			// A null expression becomes DBNull, not null.
			m_oDefaultValue = (UtilCommons.IsNull(drAttributeMD["COLUMN_DEFAULT"]))
				? DBNull.Value
				: CEMUtil.GetDefaultValueFromExpression(drAttributeMD["COLUMN_DEFAULT"].ToString(), _attributeType.DataType);

			// These snapshots are the "old" side that InternalUpdate compares against and rolls
			// back to.
			_oldAttributeType = _attributeType;
			m_sOldSource = m_sSource;
			m_iOldMaxLength = m_iMaxLength;
			m_oOldDefaultValue = m_oDefaultValue;
			_oldExternalSource = m_sExternalSource;
			_guidAttrib = Guid.Parse(drAttributeMD["guidAttrib"].ToString());
			_numericPrecision = Convert.ToInt16(UtilCommons.NullToInt(drAttributeMD["NUMERIC_PRECISION"], 0));
			_numericScale = Convert.ToInt16(UtilCommons.NullToInt(drAttributeMD["NUMERIC_SCALE"], 0));
			_automapped = Convert.ToBoolean(drAttributeMD["automapped"]);
		}

		/// <summary>
		/// Initializes default values for all members.
		/// </summary>
		private void InitializeMembers()
		{
			m_sName = m_sDisplayName = m_sDescription = m_sHelpText = m_sSource = m_sExternalSource = string.Empty;
			m_oDefaultValue = DBNull.Value;
			// New attributes start out as String until a type is assigned.
			_attributeType = ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(EAttributeType.NVarChar);
			m_idEntRelated = -1;
			m_bExcludeFromExternalSource = false;
			m_bAutoFillFromExternalSource = false;
			m_iDisplayOrder = -1;
			m_bChanged = false;
			m_oAttributeDA = new PrireNor.EntityManager.DA.CAttributeDA();
		}

		private bool ChangeAttribType(CEntityMD oEnt, string attrSource, EDataType attrType, int attrLength)
		{
			// The column name is quoted here. ChangeAttribSource receives raw names.
			m_oAttributeDA.ChangeAttribType(oEnt.Source, CDAUtil.DefaultDP.GetQuotedName(attrSource), attrType, attrLength);

			// Master entities keep a closed-items copy of the table, which must receive the same
			// type, source and default changes.
			if (oEnt.Type == Prirenor.Interfaces.Entities.EntityType.Master)
				m_oAttributeDA.ChangeAttribType(
					CEMUtil.GetClosedItemsTable(oEnt.Source, oEnt.Type),
					CDAUtil.DefaultDP.GetQuotedName(attrSource),
					attrType,
					attrLength);

			return true;
		}
		private bool ChangeAttribSource(CEntityMD oEnt, string attrOldSource, string attrNewSource)
		{
			m_oAttributeDA.ChangeAttribSource(oEnt.Source, attrOldSource, attrNewSource);

			if (oEnt.Type == Prirenor.Interfaces.Entities.EntityType.Master)
			{
				m_oAttributeDA.ChangeAttribSource(CEMUtil.GetClosedItemsTable(oEnt.Source, oEnt.Type), attrOldSource, attrNewSource);
			}

			// With a uniqueidentifier surrogate key, the key table carries key columns too, so
			// those are renamed as well.
			if (oEnt.SurrogateKeyType == EntityKeyType.Guid && oEnt.IsKeyAttribute(this))
				m_oAttributeDA.ChangeAttribSource(oEnt.EntityKeySource, attrOldSource, attrNewSource);

			return true;
		}
		private bool ChangeAttribDefault(CEntityMD oEnt, object attrOldDefault, object attrNewDefault)
		{
			m_oAttributeDA.ChangeAttribDefaultValue(
				oEnt.Source,
				QuotedSource,
				attrOldDefault,
				attrNewDefault);

			if (oEnt.Type == Prirenor.Interfaces.Entities.EntityType.Master)
				m_oAttributeDA.ChangeAttribDefaultValue(
					CEMUtil.GetClosedItemsTable(oEnt.Source, oEnt.Type),
					QuotedSource,
					attrOldDefault,
					attrNewDefault);

			return true;
		}

		private bool InternalUpdate(CEntityMD oEnt)
		{
			var tableName = oEnt.Source;

			// A type or length change first drops the column's old default, then alters the column
			// under its old name, because the rename only happens further down.
			if (_oldAttributeType != _attributeType || m_iOldMaxLength != m_iMaxLength)
			{
				if (!UtilCommons.IsNull(m_oOldDefaultValue))
				{
					this.m_oAttributeDA.ChangeAttribDefaultValue(
						tableName,
						m_sOldSource,
						m_oOldDefaultValue,
						DBNull.Value);
					// When the default is meant to stay the same, the current value is kept, so
					// the default-change check below applies it again to the altered column.

					// The old default is now recorded as absent, so a later rollback or default
					// change does not try to drop it a second time.
					m_oOldDefaultValue = DBNull.Value;
				}

				// This alters the column while it still has its old name.
				// ChangeAttributeTypeAndConvertData reads m_sOldSource for that reason.
				ChangeAttributeTypeAndConvertData(oEnt, this, _oldAttributeType, _attributeType);
			}

			// Each later step undoes the earlier database changes in reverse order if it fails
			// (source, then type), and then rethrows the original exception.
			if (m_sOldSource != m_sSource)
			{
				try
				{
					ChangeAttribSource(oEnt, m_sOldSource, m_sSource);
				}
				catch
				{
					RollbackAttributeType(oEnt);
					throw;
				}
			}

			// True when exactly one of the two defaults is null, or when both are set and they
			// differ. A change from null to null never reaches the database.
			if (!UtilCommons.IsNull(m_oOldDefaultValue) !=
				!UtilCommons.IsNull(m_oDefaultValue) ||
				(!UtilCommons.IsNull(m_oOldDefaultValue) && !m_oOldDefaultValue.Equals(m_oDefaultValue)))
			{
				try
				{
					ChangeAttribDefault(oEnt, m_oOldDefaultValue, m_oDefaultValue);
				}
				catch
				{
					if (m_sOldSource != m_sSource)
					{
						ChangeAttribSource(oEnt, m_sSource, m_sOldSource);
					}
					RollbackAttributeType(oEnt);
					throw;
				}
			}

			try
			{
				// The metadata row is written only after every column change has succeeded. If the
				// write fails, the catch block restores the default, the column name and the type,
				// in that order.
				m_oAttributeDA.UpdateAttributeMetadata(m_idAttrib, this, m_oDefaultValue.ToString());
				
			}
			catch
			{
				if (!UtilCommons.IsNull(m_oOldDefaultValue) != !UtilCommons.IsNull(m_oDefaultValue) ||
					(!UtilCommons.IsNull(m_oOldDefaultValue) && !m_oOldDefaultValue.Equals(m_oDefaultValue)))
				{
					ChangeAttribDefault(oEnt, m_oDefaultValue, m_oOldDefaultValue);
				}
				if (m_sOldSource != m_sSource)
				{
					ChangeAttribSource(oEnt, m_sSource, m_sOldSource);
				}
				RollbackAttributeType(oEnt);
				throw;
			}

			// A successful save makes the current values the new baseline, so the next Update only
			// applies what has changed since this one.
			_oldAttributeType = _attributeType;
			m_sOldSource = m_sSource;
			m_iOldMaxLength = m_iMaxLength;
			m_oOldDefaultValue = m_oDefaultValue;
			m_bChanged = false;

			return true;
		}

		/// <summary>
		/// Unencrypted to unencrypted is a plain column alter. If either side is encrypted, the
		/// stored data must be converted, so a conversion command runs instead of the alter.
		/// </summary>
		private static void ChangeAttributeTypeAndConvertData(CEntityMD oEnt, CAttributeMD attribute, IAttributeTypeMD oldAttributeType, IAttributeTypeMD newAttributeType)
		{
			if (!oldAttributeType.IsEncrypted && !newAttributeType.IsEncrypted)
			{
				attribute.ChangeAttribType(
					oEnt,
					attribute.m_sOldSource,
					((IInternalAttributeTypeMD)newAttributeType).DBDataType,
					newAttributeType.CalculateMaxLengthBytes(attribute.m_iMaxLength));
			}
			else
			{
				var command = new DA.LocalConvertAttributeDataCommand(
					new DA.DatabaseServices(),
					Prirenor.DA.CConfiguration.DefaultConfiguration,
					oEnt,
					new[] {attribute});
				command.Execute();
			}
		}
		/// <summary>
		/// Restores the old type and length under the old column name. Callers restore the name
		/// before calling this.
		/// </summary>
		private void RollbackAttributeType(CEntityMD oEnt)
		{
			if (_oldAttributeType != _attributeType || m_iOldMaxLength != m_iMaxLength)
			{
				ChangeAttribType(oEnt, m_sOldSource,
					((IInternalAttributeTypeMD)_oldAttributeType).DBDataType,
					_oldAttributeType.CalculateMaxLengthBytes(m_iOldMaxLength));
			}
		}
		#endregion Private Methods
		#region Constructor

		/// <summary>
		/// Entity MD interface default constructor for internal use.
		/// </summary>
		internal CAttributeMD()
		{
		}

		/// <summary>
		/// Entity MD interface constructor for new entities
		/// </summary>
		/// <param name="oContainingEntity">Attribute's containing entity</param>
		/// <remarks>For internal use only</remarks>
		internal CAttributeMD(CEntityMD oContainingEntity)
		{
			this.InitializeMembers();
			m_oEntityMD = oContainingEntity;
			m_bIsNew = true;
		}

		/// <summary>
		/// Entity MD interface constructor.
		/// </summary>
		/// <param name="drAttributeMD">
		/// Entity attribute data row.
		/// </param>
		/// <param name="oContainingEntity">
		/// Entity containing this attribute.
		/// </param>
		/// <remarks>For internal use only</remarks>
		internal CAttributeMD(DataRow drAttributeMD, CEntityMD oContainingEntity)
		{
			this.InitializeMembers();
			SetFieldsFromDataRow(drAttributeMD);
			m_oEntityMD = oContainingEntity;
		}

		#endregion Constructor
		#region IDisposable

		public void Dispose()
		{
			if (!m_bDisposed)
			{
				// Disposes the data access object only once, and only after the object has been
				// constructed with one.
				if (m_oAttributeDA != null)
					m_oAttributeDA.Dispose();

				m_bDisposed = true;
			}
		}

		#endregion IDisposable
		#region Public Attributes

		/// <summary>
		/// Returns entity attribute internal identifier.
		/// </summary>
		public int Id
		{
			get
			{
				return m_idAttrib;
			}
		}

		/// <summary>
		/// Entity attribute name.
		/// </summary>
		public string Name
		{
			get
			{
				return m_sName;
			}
			set
			{
				var oldName = m_sName;
				var newName = value;
				m_sName = newName;
				// Renaming also updates the containing entity's display attribute right away
				// (case-insensitive match) and saves that entity immediately, before this
				// attribute is saved.
				m_bChanged = true;

				// Search entity that is using this attribute as its display attribute 
				if (this.m_idEntity > 0)
				{
					var entity = CEntityManagerMD.GetEntityMD(m_idEntity);
					if (String.Equals(entity.DisplayAttrib, oldName, StringComparison.OrdinalIgnoreCase))
					{
						entity.DisplayAttrib = newName;
						entity.Update();
					}
				}
			}
		}

		/// <summary>
		/// Display name used in client application.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return m_sDisplayName;
			}
			set
			{
				m_sDisplayName = value;
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Attribute's description.
		/// </summary>
		public string Description
		{
			get
			{
				return m_sDescription;
			}
			set
			{
				m_sDescription = value;
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Help text used in client application.
		/// </summary>
		public string HelpText
		{
			get
			{
				return m_sHelpText;
			}
			set
			{
				m_sHelpText = value;
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Datatype in API is always the same as the AttributeTypeMD datatype
		/// General attribute data type.
		/// </summary>
		public EDataType Type
		{
			get
			{
				return _attributeType.DataType;
			}
		}

		/// <summary>
		/// General attribute type used in client application.
		/// </summary>
		public IAttributeTypeMD AttributeType
		{
			get
			{
				return _attributeType;
			}
			set
			{
				// For a new attribute the old and new values are kept the same, so the first save
				// finds no type, source, length or default change to apply to the table.
				if (m_bIsNew)
				{
					// Assign only for the first time (is not used internally)
					_oldAttributeType = value;
				}

				_attributeType = value;
				// Non-sizable types force MaxLength to 0, matching SetFieldsFromDataRow.
				if (_attributeType == null || !this._attributeType.IsSizable)
				{
					this.m_iMaxLength = 0;
				}

				m_bChanged = true;
			}
		}

		/// <summary>
		/// Gets the BasicAttributeType for this attribute
		/// </summary>
		public IAttributeTypeMD BasicAttributeType
		{
			get
			{
				return _attributeType.BasicAttributeType;
			}
		}

		/// <summary>
		/// Max length allowed in char and binary attributes.
		/// </summary>
		public int MaxLength
		{
			get
			{
				return m_iMaxLength;
			}
			set
			{
				// Zero or negative values are ignored without error. A positive value on a
				// non-sizable type throws.
				if (value > 0)
				{
					if (_attributeType.IsSizable)
					{
						if (m_bIsNew)
						{
							// Assign only for the first time (is not used internally)
							m_iOldMaxLength = value;
						}

						m_iMaxLength = value;
						m_bChanged = true;
					}
					else
					{
						throw new CEntityManagerException(
							BaseApplicationException.ENumberError.attributeMDMaxLength,
							Prirenor.UtilCommon.CResources.GetResourceString(
							"CAttributeMD_MaxLength",
							"CAttribute MD - Max length property can only be set to char and binary attributes."));
					}
				}
			}
		}

		/// <summary>
		/// Database source used by entity attribute (table column).
		/// </summary>
		public string Source
		{
			get
			{
				return m_sSource;
			}
			set
			{
				if (m_bIsNew)
				{
					// Assign only for the first time (is not used internally)
					m_sOldSource = value;
				}

				m_sSource = value;
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Identifier of the entity that contains this attribute. Internal use only, must be super careful
		/// if using.
		/// </summary>
		internal int InternalIdEntity // Used by the Copy
		{
			get
			{
				return m_idEntity;
			}
			set
			{
				m_idEntity = value;
			}
		}

		public int IdEntity
		{
			get
			{
				return m_idEntity;
			}
		}

		/// <summary>
		/// Related entity internal identifier (used only by attributes containing
		/// links to other entities).
		/// </summary>
		public int IdRelatedEntity
		{
			get
			{
				return m_idEntRelated;
			}
			set
			{
				// Only positive ids or -1 (no link) are accepted. 0 and values below -1 are
				// ignored without error.
				if (value > 0 || value == -1)	//-1 can be sent for no longer having a related entity
				{
					m_idEntRelated = value;
					m_bChanged = true;
				}
			}
		}

		/// <summary>
		/// Attempt to automap the attribute to the external source
		/// </summary>
		public bool Automapped
		{
			get
			{
				return this._automapped;
			}
			set
			{
				this._automapped = value;
				this.m_bChanged = true;
			}
		}

		/// <summary>
		/// Default value for the attribute.
		/// </summary>
		public object DefaultValue
		{
			get
			{
				return m_oDefaultValue;
			}
			set
			{
				if (m_bIsNew)
				{
					// Assign only for the first time (is not used internally)
					m_oOldDefaultValue = value;
				}

				// Both the old and new value are set to the raw value for a new attribute. The
				// current value is then converted to the attribute's data type, so AttributeType
				// should be set before this.
				m_oDefaultValue = CEMUtil.GetNewValue(value, _attributeType.DataType);
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Entity related with this attribute.
		/// </summary>
		public CEntityMD RelatedEntity
		{
			get
			{
				if (m_idEntRelated > 0)
				{
					// Each call builds a new CEntityMD. Callers should keep the result rather than
					// call this repeatedly.
					return new CEntityMD("", m_idEntRelated);
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Indicates whether there are pending changes that have not been saved.
		/// </summary>
		public bool Changed
		{
			get
			{
				return m_bChanged;
			}
		}

		/// <summary>
		/// Indicates whether the entity attribute is new.
		/// </summary>
		public bool IsNew
		{
			get
			{
				return m_bIsNew;
			}
		}

		/// <summary>
		/// Attribute's database source with quotes delimitators, i.e: table.[field]
		/// </summary>
		public string QuotedSource
		{
			get
			{
				return CDAUtil.DefaultDP.GetQuotedName(m_sSource);
			}
		}

		/// <summary>
		/// Related entity source used to update this attribute.
		/// </summary>
		public string ExternalSource
		{
			get
			{
				// A single space is returned as an empty string. Other whitespace is returned
				// unchanged.
				if (m_sExternalSource == " ")
				{
					return m_sExternalSource.Trim();
				}
				else
				{
					return m_sExternalSource;
				}
			}
			set
			{
				if (m_bIsNew)
				{
					// Assign only for the first time (is not used internally)
					_oldExternalSource = value;
				}
				m_sExternalSource = value;
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Indicates if the related entity for the attribute must be excluded from the external source.
		/// </summary>
		public bool ExcludeFromExternalSource
		{
			get
			{
				return m_bExcludeFromExternalSource;
			}
			set
			{
				m_bExcludeFromExternalSource = value;
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Indicates if the related entity for the attribute can be autofilled from the external source.
		/// </summary>
		public bool AutoFillFromExternalSource
		{
			get
			{
				return m_bAutoFillFromExternalSource;
			}
			set
			{
				m_bAutoFillFromExternalSource = value;
				m_bChanged = true;
			}
		}
		public CEntityMD ContainingEntity
		{
			get
			{
				return m_oEntityMD;
			}
		}
		/// <summary>
		/// Display order for the attribute in user interface
		/// </summary>
		public int DisplayOrder
		{
			get
			{
				return m_iDisplayOrder;
			}
			set
			{
				m_iDisplayOrder = value;
				m_bChanged = true;
			}
		}
		public EcmContentType ECMAttribData
		{
			get
			{
				// Loaded on first access and cached. A value assigned through the setter is never
				// reloaded.
				if (this.m_ecmAttribData == null && this.m_idContentType.HasValue)
				{
					m_ecmAttribData = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetEcmContentType(this.m_idContentType.Value);
				}
				return this.m_ecmAttribData;
			}
			set
			{
				this.m_ecmAttribData = value;
				this.m_bChanged = true;
			}
		}

		public Guid? IdContentType
		{
			get
			{
				return this.m_idContentType;
			}
			set
			{
				this.m_idContentType = value;
				this.m_bChanged = true;
			}
		}

		/// <summary>
		/// Global identifier of the attribute in the space of graphical MD solution.
		/// It is used to guarantee the unique constraint of the attribute/rule name
		/// in the same level within all the solution.
		/// </summary>
		public Guid GuidAttrib {
			get { return this._guidAttrib; }
			set { this._guidAttrib = value; this.m_bChanged = true; }
		}

		/// <summary>
		/// State of the metadata for deployment purposes.
		/// </summary>
		public MetadataState MtdState
		{
			get { return this._mtdState; }
		}

		/// <summary>
		/// Numeric precision of the database column that represents this attribute.
		/// To the moment (09-may-2013) the attribute data type decides in an intelligent way the
		/// database representation (db data type, length, precision, scale).
		/// Using this property you can instruct directly the number of precision decimal places
		/// you want the attribute to be stored in the databse.
		/// </summary>
		public int? NumericPrecision
		{
			get { return _numericPrecision; }
			set
			{
				_numericPrecision = value;
				this.m_bChanged = true;
			}
		}

		/// <summary>
		/// Numeric scale of the database column that represents this attribute.
		/// To the moment (09-may-2013) the attribute data type decides in an intelligent way the
		/// database representation (db data type, length, precision, scale).
		/// Using this property you can instruct directly the number of scale decimal places
		/// you want the attribute to be stored in the databse.
		/// </summary>
		public int? NumericScale
		{
			get { return _numericScale; }
			set
			{
				_numericScale = value;
				this.m_bChanged = true;
			}
		}

		/// <summary>
		/// Only for text attributes.
		/// Indicates whether this attributes must be subjected to metadata localization
		/// or not.
		/// </summary>
		public bool? Localizable
		{
			get
			{
				return _localizable;
			}
			set
			{
				var oldValue = _localizable;
				var newValue = value;
				// Marks the attribute as changed only when the value actually differs, unlike the
				// other setters.
				if(oldValue != newValue)
				{
					_localizable = value;
					this.m_bChanged = true;
				}
			}
		}
		#endregion Public Attributes
		#region Internal Properties

		internal int InternalId
		{
			get { return m_idAttrib;}
			set { m_idAttrib = value; }
		}

		internal bool InternalChanged
		{
			get { return m_bChanged; }
			// Setting this also clears the new flag, so later setters stop copying values into the
			// old snapshots.
			set { m_bChanged = value; m_bIsNew = false; }
		}

		internal IAttributeTypeMD OldAttributeType
		{
			get { return this._oldAttributeType; }
		} 
		internal string OldExternalSource
		{
			get { return this._oldExternalSource; }
		}

		#endregion Internal Properties
		#region Public Methods

		/// <summary>
		/// Updates the attribute with new data.
		/// </summary>
		/// <returns>True if there is any change in the attribute data.</returns>
		public bool Update()
		{
			bool result = false;

			// The name check is case-sensitive. An attribute named "associatedUser" is never saved
			// here, and Update returns false for it.
			if (!"associatedUser".Equals(Name) && m_bChanged)
			{
				// Delete the index associated to this attribute in the containing entity
				// (as index names are defined using all attribute names)
				var factDA = new DA.CFactDA();
				// A fresh copy of the entity is loaded so its stored attribute holds the values
				// from before this save. HasChangesInRelatedEntity compares against that copy.
				var oldEntity = CEntityManagerMD.GetEntityMD(m_idEntity);
				DeleteIndex(factDA, oldEntity);

				// Update attribute:
				result = InternalUpdate(oldEntity) && UpdateAdvanced();

				// Create the index again (with its new definition)
				CreateIndex(factDA, oldEntity);

				// Save metadata update:
				if (result)
				{
					var migrator = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Adapter.Migrator.IMigratorServices>.Service;
					// The change is recorded for deployment only after the database and the
					// metadata are both updated.
					migrator.Save(GetRelationalObject());
				}
			}

			return result;
		}

		private void DeleteIndex(DA.CFactDA factDA, CEntityMD oldEntity)
		{
			if (this.HasChangesInRelatedEntity(oldEntity))
			{
				factDA.DeleteFactIndex(oldEntity.Source, this.Source);
			}
		}
		private void CreateIndex(DA.CFactDA factDA, CEntityMD oldEntity)
		{
			// An index is only created for a non-master entity whose attribute still links to
			// another entity (IdRelatedEntity > 0). Removing the link only drops the index.
			if (this.HasChangesInRelatedEntity(oldEntity) && oldEntity.Type != Prirenor.Interfaces.Entities.EntityType.Master && this.IdRelatedEntity > 0)
			{
				factDA.CreateFactIndex(oldEntity.Source, this.Source, false);
			}
		}
		private bool HasChangesInRelatedEntity(CEntityMD oldEntity)
		{
			bool result = false;
			// Compares the saved related entity with the current one. Only a change of the link
			// causes the index to be dropped or rebuilt.
			if (oldEntity.AttributesID[this.Id].IdRelatedEntity != this.IdRelatedEntity)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Determines whether this attribute is being used in the Data Structures or not
		/// </summary>
		/// <returns></returns>
		public bool IsUsed()
		{
			return m_oAttributeDA.SearchAttribute(m_idAttrib);
		}

		/// <summary>
		/// Gets the MD File Object for this attribute. This member is for internal use
		/// </summary>
		public Prirenor.Metadata.Adapter.Migrator.Entities.Relational.AttribRelational GetRelationalObject()
		{
			return MigratorUtil.GetAttribRelational(this);
		}

		#endregion Public methods

		#region IMetadataAttribute interface original public

		string IMetadataAttribute.Name
		{
			get { return Name; }
		}

		EDataType IMetadataAttribute.Type
		{
			get { return Type; }
		}

		IAttributeTypeMD IMetadataAttribute.AttributeType
		{
			get { return AttributeType; }
		}

		int IMetadataAttribute.MaxLength
		{
			get { return MaxLength; }
		}

		bool IMetadataAttribute.AutoFillFromExternalSource
		{
			get { return AutoFillFromExternalSource; }
		}

		string IMetadataAttribute.Source
		{
			get { return Source; }
		}

		/// <summary>
		/// This property has a behavior for reverse engineering
		/// in the sense the property Source is returned if this attribute doesn't have an
		/// external source set in its external source property
		/// In this scenario, external source is exactly the same as Attribute Source.
		/// 
		/// However another important scenario is the internal behavior, in which an attribute 
		/// may not have an external source, in which case attribute source is returned.
		/// </summary>
		string IMetadataAttribute.ExternalSource
		{
			get
			{
				// With no external source, the column source itself is used.
				if (String.IsNullOrWhiteSpace(ExternalSource))
				{
					return Source;
				}
				else
				{
					return ExternalSource;
				}
			}
		}

		string[] IMetadataAttribute.ExternalSourceAsUnquotedColumnArray
		{
			get
			{
				// Splits on commas and spaces, so "[Col1], Col2" gives "Col1" and "Col2". A name
				// containing a space is split into separate parts.
				return (!string.IsNullOrWhiteSpace(ExternalSource) ? ExternalSource : Source)
					.Split(new char[] {',', ' '}, StringSplitOptions.RemoveEmptyEntries)
					.Select(column => UnquoteColumn(column.Trim()))
					.ToArray();
			}
		}

		private string UnquoteColumn(string dbName)
		{
			if (string.IsNullOrWhiteSpace(dbName))
			{
				return dbName;
			}

			dbName = dbName.Trim();

			// Bracket quoting doubles any inner ']', so "[a]]b]" becomes "a]b". Double-quoted
			// names are only stripped of their outer quotes.
			if (dbName.StartsWith("[", StringComparison.Ordinal) && dbName.EndsWith("]", StringComparison.Ordinal))
			{
				return dbName
					.Substring(1, dbName.Length - 2)
					.Replace("]]", "]")
					;
			}

			if (dbName.StartsWith("\"", StringComparison.Ordinal) && dbName.EndsWith("\"", StringComparison.Ordinal))
			{
				return dbName
					.Substring(1, dbName.Length - 2)
					;
			}

			return dbName;
		}

		string[] IMetadataAttribute.ExternalSourceAsQuotedColumnArray
		{
			get
			{
				// Same split as above, but the quotes are kept.
				return (!string.IsNullOrWhiteSpace(ExternalSource) ? ExternalSource : Source)
					.Split(new char[] {',', ' '}, StringSplitOptions.RemoveEmptyEntries)
					.Select(column => column.Trim())
					.ToArray();
			}
		}

		int IMetadataAttribute.IdRelatedEntity
		{
			get { return IdRelatedEntity; }
		}

		IMetadataEntity IMetadataAttribute.RelatedEntity
		{
			get { return RelatedEntity; }
		}

		IMetadataEntity IMetadataAttribute.ContainingEntity
		{
			get { return ContainingEntity; }
		}

		#endregion IMetadataAttribute interface original public

		/// <summary>
		/// External source of the attribute if its a link 
		/// </summary>
		internal string AttribWithSameExtSrc
		{
			get
			{
				if (m_idEntRelated > 0)
				{
					var relatedEntity = RelatedEntity;
					if (relatedEntity.SourceType == PrireNor.Defs.EntitySourceType.DBTable ||
						relatedEntity.EntReplicated)
					{
						// Returns the first attribute in the same entity that shares this external
						// source, is not excluded from it and is not itself a link. When none
						// exists, the result is an empty string.
						var fatherAttribute = m_oEntityMD.Attributes.Values.Cast<CAttributeMD>()
							.FirstOrDefault(attr => !attr.ExcludeFromExternalSource
													&& attr.ExternalSource == m_sExternalSource
													&& attr.IdRelatedEntity <= 0);

						if (fatherAttribute != null)
						{                            
							return fatherAttribute.Name;
						}
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// If is a related entity attribute.
		/// </summary>
		public bool IsRelatedEntityAttribute
		{
			get { return m_idEntRelated > 0; }
		}

	    /// <summary>
	    /// Internal use only
	    /// gets database dbdata type (type independient).
	    /// </summary>
	    /// <returns></returns>
	    internal EDataType GetDBDataType()
	    {
	        return ((IInternalAttributeTypeMD)AttributeType).DBDataType;
	    }

	    /// <summary>
	    ///  Internal use only
	    /// </summary>
	    /// <returns></returns>
	    internal int GetDBMaxLength()
	    {
	        // Converts the logical length into the byte length used by the column, as decided by
	        // the type.
	        return _attributeType.CalculateMaxLengthBytes(m_iMaxLength);
	    }

	    #region Private Attributes

		IAttributeTypeMD _oldAttributeType;
		string m_sOldSource;
		string _oldExternalSource;
		int m_iOldMaxLength;
		object m_oOldDefaultValue;
		PrireNor.EntityManager.DA.CAttributeDA m_oAttributeDA;

	    #endregion Private Attributes

	    #region New Attributes Stuff

		int m_idAttrib;
		string m_sName;
		string m_sDisplayName;
		string m_sDescription;
		string m_sHelpText;
		private IAttributeTypeMD _attributeType;
		int m_iMaxLength;
		string m_sSource;
		int m_idEntity;
		int m_idEntRelated;
		object m_oDefaultValue;
		string m_sExternalSource;
		bool m_bExcludeFromExternalSource;
		bool m_bAutoFillFromExternalSource;
		int m_iDisplayOrder;
		private Prirenor.MD.Deployment.MetadataState _mtdState;
		bool m_bChanged = false;
		bool m_bIsNew;
		Prirenor.Metadata.ECM.EcmContentType m_ecmAttribData;
		Guid? m_idContentType;
		Guid _guidAttrib;
		int? _numericPrecision,_numericScale;
		bool _automapped;
		bool? _localizable;

	    #endregion New Attributes Stuff
	}
}
