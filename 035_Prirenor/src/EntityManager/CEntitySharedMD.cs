using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

using Prirenor.Interfaces.Entities;
using PrireNor.Defs;
using PrireNor.EntityManager.Entity.ExternalSourceProperties;
using PrireNor.EntityManager.SharedMD.converters;

namespace PrireNor.EntityManager
{
	/// <summary>
	/// Holds entity metadata information and functionalities
	/// </summary>
	public class CEntitySharedMD
	{
		#region Properties

		/// <summary>
		/// Identifier for the entity
		/// </summary>
		internal int m_idEntity;

		/// <summary>
		/// Name for the entity
		/// </summary>
		internal string m_sName;

		/// <summary>
		/// Display name for the entity
		/// </summary>
		internal string m_sDisplayName;

		/// <summary>
		/// Entity description
		/// </summary>
		internal string m_sDescription;

		/// <summary>
		/// Indicator if the entity is a regular, cataloge, junction, enumeration or external 
		/// </summary>
		internal EntityType m_eType;

		/// <summary>
		/// Table or view name that queries read from; also the left side of the join built by
		/// GetJoinClause.
		/// </summary>
		internal string m_sSource;

		/// <summary>
		/// Indicates if the entity is internal or external
		/// </summary>
		internal EntitySourceType m_eSourceType;

		/// <summary>
		/// Column name used as the surrogate key.
		/// </summary>
		internal string m_sSurrogateKey;

		/// <summary>
		/// Type of key the entity have: natural, surrogate, stringSurrogate
		/// </summary>
		internal EntityKeyType m_eKeyType;

		/// <summary>
		/// Referenced parent entity identifier for easier reference
		/// </summary>
		internal int m_idParentEntity;

		/// <summary>
		/// Parent entity identifier that is exposed on this entity
		/// </summary>
		internal int m_idParentEntityAttribute;

		/// <summary>
		/// Not in use
		/// </summary>
		internal string m_sParentEntityAttribute;

		/// <summary>
		/// Field indicating what attribute holds the pseudo pk 
		/// </summary>
		internal string m_sDisplayAttrib;

		/// <summary>
		/// Field indicating if this entity is editable by the administrator
		/// </summary>
		internal bool m_bAdministrable;

		/// <summary>
		/// Field indicating if this entity has history 
		/// </summary>
		internal bool m_bLogged;

		/// <summary>
		/// Indicates content type of the entity
		/// </summary>
		internal EntityContentType m_eContentType;

		/// <summary>
		/// Indicates if the instances table contain rows of closed cases
		/// </summary>
		internal bool m_bClosedInstancesTable;

		/// <summary>
		/// Name of the class that will handle data access for this entity
		/// </summary>
		internal string m_sProviderName;

		/// <summary>
		/// Physical path to the assembly containing the class that handles the data access for this entity
		/// </summary>
		internal string m_sAssemblyProviderName;

		/// <summary>
		/// Data access provider that user to handle the queries for this entity
		/// </summary>
		internal string m_sClassProviderName;

		/// <summary>
		/// Any metadata that the provider use to customize the data access for this entity
		/// </summary>
		internal HybridDictionary m_htProviderMetadata;

		/// <summary>
		/// Physical path to the assembly containing the class that represents the business logic for this entity
		/// </summary>
		internal string m_sAssemblyEntityName;

		/// <summary>
		/// Class that implements the business logic for this entity
		/// </summary>
		internal string m_sClassEntityName;

		/// <summary>
		/// Full class name that implements the business logic
		/// </summary>
		internal string m_sFullClassEntityName;

		/// <summary>
		/// Time out to disable instance cache
		/// </summary>
		internal long m_lInstanceCacheTimeOut;

		/// <summary>
		/// Time out to disable global entities cache
		/// </summary>
		internal long m_lGlobalCacheTimeOut;

		/// <summary>
		/// Source equivalence
		/// </summary>
		internal string m_sExternalSource;

		/// <summary>
		/// Source of the data entities (for enumerates)
		/// </summary>
		internal string m_sEntityKeySource;

		/// <summary>
		/// Determines if table is repkicated
		/// </summary>
		internal bool m_bReplicated;

		/// <summary>
		/// Any metadata that the entity use to customize it behavour, or extra information about it
		/// </summary>
		internal HybridDictionary m_htEntityMetadata;

		/// <summary>
		/// Indicates what the system attributes are
		/// </summary>
		internal Dictionary<string, ValueConverter> m_systemAttributes;

		/// <summary>
		/// Not in use
		/// </summary>
		internal int m_iExtend;
		internal Guid guidEnt;

		public Guid guidAssemblyClass { get; set; }

		public Guid guidProvider { get; set; }

		public Guid guidSrcReplication { get; set; }

		/// <summary>
		/// Columns that identifies the key of the entity separated by commas
		/// </summary>
		internal string[] m_arrsKeyAttribColumns;

		/// <summary>
		/// Columns that identifies the claves of the entity separated by commas
		/// </summary>
		internal string[] m_arrsBizKeyAttribColumns;

		/// <summary>
		/// Columns that identifies the key of the entity separated by commas
		/// </summary>
		internal string[] m_arrsAttribExternalSources;

		/// <summary>
		/// Columns that identifies the key of the entity separated by commas
		/// </summary>
		internal string[] m_arrsExcludedAttribSources;

		/// <summary>
		/// Columns that all external of the entity separated by commas
		/// </summary>
		internal string[] m_arrsAllExternalSources;

		/// <summary>
		/// Optimization for get metadata runtime
		/// </summary>
		internal string ColumnsList;

		/// <summary>
		/// Optimization for get metadata runtime with all columns
		/// </summary>
		internal string AllColumnsList;

		/// <summary>
		/// Builds and caches the FROM source used to read this entity, joining the key source table
		/// when one is set.
		/// </summary>
		internal string GetJoinClause()
		{
			// Cached after the first call, so later changes to the source or key columns are not
			// reflected until this field is reset to null.
			if (m_sJoinTablesSource == null)
			{
				// With no key source the entity is read straight from its own source and the
				// clause is just the source name.
				if (!String.IsNullOrEmpty(m_sEntityKeySource))
				{
					var joinBuilder = new StringBuilder();
					// Example: source "T" and key source "K" with key columns "a","b" give "T
					// INNER JOIN K ON  T.a = K.a AND  T.b = K.b".
					joinBuilder.AppendFormat("{0} INNER JOIN {1} ON ", m_sSource, m_sEntityKeySource);

					// Counts down the key columns so " AND " goes between conditions but not after
					// the last one.
					var join = m_arrsKeyAttribColumns.Length;
					// Requires the key column array to be set whenever a key source exists; an
					// empty array leaves the clause ending in "ON " with no condition.
					foreach (var attrib in m_arrsKeyAttribColumns)
					{
						joinBuilder.AppendFormat(" {0}.{2} = {1}.{2}", m_sSource, m_sEntityKeySource, attrib);
						if (--join > 0)
						{
							joinBuilder.Append(" AND ");
						}
					}

					m_sJoinTablesSource = joinBuilder.ToString();
				}
				else
				{
					// Falls back to the bare source, which may be null if no source was set.
					m_sJoinTablesSource = m_sSource;
				}
			}

			return m_sJoinTablesSource;
		}

		/// <summary>
		/// Encrypted Attribute Information
		/// </summary>
		internal List<EncryptedAttributeInfo> m_listEncryptedAttributes;

		/// <summary>
		/// Set once the composite information for this entity has been loaded.
		/// </summary>
		internal bool m_isCompositeInformationLoaded;

		internal bool m_isCompKeyWithVirtOrRepRelatedEntity;

		/// <summary>
		/// Cache filled by GetJoinClause; null means it has not been built yet.
		/// </summary>
		internal string m_sJoinTablesSource;

		internal IExternalSourceProperties m_externalSourceProperties;

		#endregion

		/// <summary>
		/// Constructor for the CEntitySharedMD class
		/// </summary>
		internal CEntitySharedMD()
		{
			//added for handle entities createdTime as date
			this.m_systemAttributes = new Dictionary<string, ValueConverter>
			{
				{ "baCreatedTime", new LongConverter() }
			};
		}
	}
}
