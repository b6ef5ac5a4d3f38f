using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.EntityFacade
{
    /// <summary>
    /// One instance is shared within each lifetime scope, so it must not keep per-call state in
    /// fields.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class AttributeMDFacade : IAttributeMDFacade
    {
        /// <summary>
        /// Deletes by id only; the empty name makes the id the lookup key inside
        /// InternalDeleteAttribute.
        /// </summary>
        public bool DeleteAttribute(string entityName, int idAttrib)
        {
            return InternalDeleteAttribute(entityName, string.Empty, idAttrib);
        }

        /// <summary>
        /// Return CAttributeMD with the same guidAttrib
        /// </summary>
        public CAttributeMD GetAttributeMD(Guid guidAttrib)
        {
            return CEntityManagerMD.GetAttributeMD(guidAttrib);
        }

        public List<Attribute> GetBusinessAttributes(int idEnt)
        {
            return CEntityManagerMD.GetAllBusinessAttributes(idEnt);
        }

        public List<Attribute> GetAllAttributes(int idEnt)
        {
            return CEntityManagerMD.GetAllAttributes(idEnt);
        }

        /// <summary>
        /// Returns the same list as GetAllAttributes; the CAttributeMD built here is never used.
        /// </summary>
        public List<Attribute> GetAllAttributes1(int idEnt)
        {
            CAttributeMD _attributeMD = new CAttributeMD();
            return CEntityManagerMD.GetAllAttributes(idEnt);
        }

        /// <summary>
        /// Removes an attribute and all related information from an entity
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="attribName">Attribute name that will be removed. This param has more priority than idAttrib</param>
        /// <param name="idAttrib">Attribute identifier that will be removed. This param is ignored in favor to attribName</param>
        private bool InternalDeleteAttribute(string entityName, string attribName, int idAttrib)
        {
            bool bDeleted = false;

            //validate attribute existence
            CEntityMD _entity = CEntityManagerMD.GetEntityMD(entityName);
            if (!_entity.IsAttributesLoaded())
            {
                _entity.GetAttributesMetaData();
            }
            // Looks up by name when one is given, otherwise by id; the resolved lookup below is
            // the one used later.
            CAttributeMD _attributeMd = attribName.Length > 0 ? _entity.m_htAttributes[attribName] : _entity.m_htAttributesID[idAttrib];

            int _idAttrib;
            string _attribName;
            try
            {
                // A non-empty name wins for the id, while a positive id wins for the name, so each
                // value comes from whichever input identifies the attribute.
                _idAttrib = attribName.Length > 0 ? _attributeMd.Id : idAttrib;
                _attribName = idAttrib > 0 ? _attributeMd.Name : attribName;
                // Re-read by the resolved name so the object deleted below matches both the id and
                // the name.
                _attributeMd = _entity.m_htAttributes[_attribName];
            }
            catch (NullReferenceException _exception)
            {
                // A missing attribute shows up as a null reference in the lookups above and is
                // turned into the entity manager's not-found error.
                throw new PrireNor.Defs.CEntityManagerException(PrireNor.Defs.BaseApplicationException.ENumberError.EntityMDHashTableElementNotFound, Prirenor.UtilCommon.CResources.GetResourceString("CEntityMD_AttributeNotFound", "CEntityMD - Attribute not found."), _exception);
            }

            //removing from database is not required if the attribute is used by another entity
            if (!_attributeMd.IsUsed())
            {
                //Remove DefaultValue from CAttributeMD
                if (!Prirenor.UtilCommon.UtilCommons.IsNull(_attributeMd.DefaultValue))
                {
                    // The default value is cleared and saved before any columns are dropped, so
                    // stored metadata no longer refers to a default for a column that is about to
                    // go away.
                    _attributeMd.DefaultValue = null;
                    _attributeMd.Update();
                }

                //Delete Data Column whether the type of entity is composite
                if (_entity.m_eType == Prirenor.Interfaces.Entities.EntityType.Composite)
                {
                    // Composite entities also keep the column in their closed-items table, which
                    // has to be dropped together with the main column.
                    DA.CEntityDA.DeleteColumnInEntityTable(_attributeMd.QuotedSource, CEMUtil.GetClosedItemsTable(_entity.m_sSource, _entity.m_eType));
                }

                //Delete related table data
                DA.CEntityDA.DeleteRelatedAttribData(_idAttrib);

                //Delete quick search indexes
                _entity.GetFactDA().DeleteFactIndex(_entity.m_sSource, _attributeMd.Source);

                //Delete attribute column
                DA.CEntityDA.DeleteColumnInEntityTable(_attributeMd.QuotedSource, _entity.m_sSource);

                //Delete from database
                bDeleted = _entity.GetAttributeDA().DeleteAttributeMetadata(_idAttrib);

                //Dispose this metadata
                _attributeMd.Dispose();

                //Delete from Entity collection by name
                _entity.m_htAttributes.InternalRemove(_attribName);

                //Delete from Entity collection by id
                _entity.m_htAttributesID.InternalRemove(_idAttrib);

                // Remove cached entities and attributes metadata
                Cache.CCacheManager.NotRemovableCache.Remove("EE", _entity.m_idEntity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Both the entity entry and every attribute-metadata entry are cleared, so no
                // cached metadata still lists the removed attribute.
                Cache.CCacheManager.NotRemovableCache.Remove("EAM", "*");
            }

            // Stays false when the attribute is in use: nothing is removed and the caller gets no
            // exception.
            return bDeleted;
        }

        private Attribute ConvertCAttributeMDToAttribute(CAttributeMD varAttributeMd)
        {
            return new Attribute
            {
                AttributeType = varAttributeMd.AttributeType.AttributeType,
                ECMAttribData = varAttributeMd.ECMAttribData,
                DefaultValue = varAttributeMd.DefaultValue,
                Description = varAttributeMd.Description,
                DisplayName = varAttributeMd.DisplayName,
                DisplayOrder = varAttributeMd.DisplayOrder,
                Source = varAttributeMd.Source,
                Name = varAttributeMd.Name,
                MaxLength = varAttributeMd.MaxLength,
                IdEntRelated = varAttributeMd.IdRelatedEntity,
                HelpText = varAttributeMd.HelpText,
                GuidAttrib = varAttributeMd.GuidAttrib,
                NumericPrecision = varAttributeMd.NumericPrecision,
                NumericScale = varAttributeMd.NumericScale,
                Automapped = varAttributeMd.Automapped
            };
        }
    }
}
