using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using PrireNor.EntityManager.Entity.ExternalSourceProperties;
using Prirenor.UtilCommon;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Base for entities that read their data from an external source; they must use a composite
    /// replicated key.
    /// </summary>
    internal abstract class EntityClassInterfaceMetadataBase : CEntity
	{
		#region Constructors

		/// <summary>
		/// Initializes an instance of CEntity by the id of the Entity
		/// </summary>
        protected EntityClassInterfaceMetadataBase(int idEntity) : base(idEntity) { }

        /// <summary>
        /// Initializes an instance of CEntity by the name of the Entity
        /// </summary>
        protected EntityClassInterfaceMetadataBase(string sEntName) : base(sEntName) { }

		#endregion Constructors

		#region Internal interface

	    internal override IExternalSourceProperties ExternalSourceProperties
	    {
	        get { return m_EntitySharedMD.m_externalSourceProperties; }
	    }

	    internal override string QuoteDBNameOnExternalSource(string dbName)
	    {
	        return ExternalSourceProperties.QuoteDBName(dbName);
	    }

	    internal override string UnquoteDBNameOnExternalSource(string dbName)
	    {
	        return ExternalSourceProperties.UnquoteDBName(dbName);
	    }

	    #endregion Internal interface

        /// <summary>
        /// Get the entity metadata, such as table name, db connection
        /// </summary>
        protected override void GetEntityMetaData()
        {
            base.GetEntityMetaData();
            // Runs after the base metadata load, so the provider fields it reads are already
            // filled in.
            m_EntitySharedMD.m_externalSourceProperties = GetExternalSourceProperties();
        }

        /// <summary>
        /// Get the entity attributes metadata, such as attributes physical
        /// names and data types
        /// </summary>
        protected override void GetAttributesMetaData()
        {
            base.GetAttributesMetaData();

            // Any other key type stops the schema load, because the business key of such entities
            // is built from external source columns. Composite is the key type GetCompositeKeyMetaData
            // gives an entity whose key is its key attributes (nothing sets 070's CompositeReplicated).
            if (SurrogateKeyType != EntityKeyType.Composite)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.errUnableLoadEntSchema,
                    "CEntity - Entity with interface must have composite key: " + Name);
            }

            // These three lists depend on the attribute table that base.GetAttributesMetaData has
            // just filled.
            m_EntitySharedMD.m_arrsAttribExternalSources = GetAttributeExternalSources();
            m_EntitySharedMD.m_arrsExcludedAttribSources = GetExcludedAttributeSources();
            m_EntitySharedMD.m_arrsAllExternalSources = GetAllExternalSourceColumns();
        }

        /// <summary>
        /// Given a DataTable with a single row of attributes, assigns to current instance its corresponding key instance attribute's value
        /// </summary>
        /// <param name="attribValues">Single row table containing all external sources' columns</param>
        protected override void AssignSurrogateKeyValue(DataTableResult attribValues)
        {
            try
            {
                // Only row 0 is read; the table is expected to hold exactly one instance.
                BusinessKey = _keyFacadeBuilder.Value.BuildFrom(this, attribValues.Data.Rows[0], attribValues.IsLocal);
            }
            catch (KeyAttributeException e)
            {
                // A null key attribute is reported as an entity manager error that names the
                // attribute.
                throw new CEntityManagerException(BaseApplicationException.ENumberError.errEntityAttributeIsNull,
                    String.Format(CResources.GetResourceString("CEntity_KeyAttribNull", "CEntity (id {0} key {1}) - Key attribute {2} has null value"),
                                  Id, SurrogateKeyValue, e.AttributeName));
            }
        }

        /// <summary>
        /// Gathers the external source column names, skipping duplicates, for every attribute
        /// except the surrogate key and the excluded ones.
        /// </summary>
        private string[] GetAttributeExternalSources()
        {
            var attribs = new List<string>(m_htAttributes.Count * 2);
            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (oAttrib.Source != SurrogateKey && !oAttrib.ExcludeFromExternalSource)
                {
                    // A foreign key to a different replicated interface entity is expanded into
                    // the related entity's key columns.
                    if (oAttrib.IdRelatedEntity > 0 && 
                        oAttrib.IdRelatedEntity != oAttrib.IdEnt && 
                        oAttrib.RelatedEntity.SourceType == EntitySourceType.ReplicatedInterface)
                    {
                        // When the external source equals the local source, the FK is internal, so
                        // the related entity's own key attribute sources are used.
                        if(oAttrib.ExternalSource == oAttrib.Source) 
                        {
                            //internal FK
                            foreach (CAttribute oRelAttrib in oAttrib.RelatedEntity.KeyAttributes)
                            {
                                if(!attribs.Contains(oRelAttrib.ExternalSource))
                                    attribs.Add(oRelAttrib.ExternalSource);
                            }
                        
                        }
                        else                        
                        {
                            //external fk
                            foreach (string attribItem in oAttrib.ExternalSource.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                if(!attribs.Contains(attribItem))
                                    attribs.Add(attribItem);

                            }
                        }
                    }
                    else if(!attribs.Contains(oAttrib.ExternalSource))
                        attribs.Add(oAttrib.ExternalSource);
                }
            }

            return attribs.ToArray();
        }

        /// <summary>
        /// Excluded attributes are returned only when a positive length threshold is set and their
        /// MaxLength is below it.
        /// </summary>
        private string[] GetExcludedAttributeSources()
        {
            var attribsThreshold = new List<string>();
            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (oAttrib.ExcludeFromExternalSource)
                {
                    if((CEMUtil.AttribMaxLengthThreshold > 0 && (oAttrib.MaxLength < CEMUtil.AttribMaxLengthThreshold)))
                    {
                        attribsThreshold.Add(oAttrib.Source);
                    }
                }
            }

            return attribsThreshold.ToArray();
        }

        /// <summary>
        /// Unlike GetAttributeExternalSources, this keeps the surrogate key and uses quoted column
        /// names, without expanding foreign keys.
        /// </summary>
        private string[] GetAllExternalSourceColumns()
        {
            var attribs = new List<string>();
            foreach (CAttribute oAttrib in m_htAttributes.Values)
            {
                if (!oAttrib.ExcludeFromExternalSource)
                {
                    foreach (var externalSource in oAttrib.ExternalSourceAsQuotedColumnArray)
                    {
                        if (!attribs.Contains(externalSource))
                        {
                            attribs.Add(externalSource);
                        }
                    }
                }
            }
            return attribs.ToArray();
        }

        private IExternalSourceProperties GetExternalSourceProperties()
        {
            return ExternalSourcePropertiesFactory.GetSourceProperties(
                ProviderName,
                AssemblyProviderName,
                ClassProviderName,
                ProviderMetadata);
        }

        /// <summary>
        /// Given a DataTable and a Attribute's metadata, returns a Column of that Datatable refering that attribute,
        /// if not found by its external source then looks it up by the unquoted external source
        /// </summary>
        internal static DataColumn GetRelatedDataColumn(IMetadataAttribute attribute, DataTable table)
        {
            // Tries the name exactly as stored first, then the unquoted form, because result
            // columns may arrive without quotes. Returns null when neither matches.
            return table.Columns[attribute.ExternalSource] ?? 
                   table.Columns[attribute.ContainingEntity.UnquoteDBNameOnExternalSource(attribute.ExternalSource)];

        }
	}
}
