/*
 * Turns the text stored for an ECMMetaData dependency into an ECMMetadataDepXPathVO and back.
 * Deserialize picks one of two XPath wrapper kinds from the text and the form class's scope
 * definition, wraps it in an IECMMetadataItem and then in the VO; Serialize reads the text back
 * through that item's Value. ECMMetadataVOWrapper reaches these methods through
 * ValueObjectWrapper, which creates a new manager for each parse or serialize, so the class keeps
 * no state.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.ManagerVO
{
    using System;
    using Commons.XPaths.XPathSimpleWithScopes.VOs;
    using Commons.XPaths.XPathSimple.VOs;
    using Interfaces;
    using VOs;
    using VOs.ECMMetadataDepItem;
    using Validations.Advise;
    using PersistenceEngine;

    /// <summary>
    /// Manager VO para el objeto de manejo de valores de metadata de la tabla BADOCUMENTMETADEP
    /// </summary>
    public class ECMMetadataDepXPathManagerVO
        : IValueObjectManager<ECMMetaData, ECMMetadataDepXPathVO, string>
    {
        /// <summary>
        /// Deserializa un objeto ECMMetadataDepXPathVO partiendo de una entidad, un valor y el manejador de persistencia
        /// </summary>
        /// <param name="businessEntity">Entidad de origen</param>
        /// <param name="valueLob">Valor Serializado </param>
        /// <param name="persistenceManager">Manejador de persistencia</param>
        /// <param name="errorList">Lista de errores o avisos al deserializar</param>
        /// <returns>Objeto ECMMetadataDepXPathVO </returns>
        public ECMMetadataDepXPathVO Deserialize(
            ECMMetaData businessEntity,
            string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            //Create Warning Information
            var advise = new Information
            {
                Name = string.Format(
                        PrirenorObjectsErrorMessages.ECMMetadataDepManager_XPathInformation,
                        businessEntity.Id,
                        valueLob)
            };

            // Null, empty or all-whitespace text yields a null VO with nothing added to errorList,
            // so ValueObjectWrapper reports it as parsed successfully. The advise above is built
            // before this check, so businessEntity must not be null even here.
            if (valueLob == null || valueLob.Trim().Length == 0)
            {
                return null;
            }

            IECMMetadataItem ecmMetadataItem;
            // The order of checks decides the wrapper: a dot anywhere in the text selects the
            // plain XPath wrapper even when scopes exist; otherwise a workflow owner wins over a
            // task owner, and with neither the plain wrapper is used. For example, "a.b" always
            // goes plain, while "a" with both owners set is resolved against the workflow owner.
            if (valueLob.Contains("."))
            {
                var xpathSimple = new SimpleXpathWrapper(
                    valueLob,
                    persistenceManager,
                    advise,
                    businessEntity.Render.Form.FormClass.Entity);
                ecmMetadataItem = new ECMMetadataXpathSimple(xpathSimple);
            }
            else if (businessEntity.Render.Form.FormClass.ScopeDefinition != null && businessEntity.Render.Form.FormClass.ScopeDefinition.WorkflowOwner != null)
            {
                var xpathScopesWrapper = new XPathSimpleWithScopesWrapper(
                    businessEntity.Render.Form.FormClass.Entity,
                    businessEntity.Render.Form.FormClass.ScopeDefinition.WorkflowOwner,
                    valueLob,
                    persistenceManager,
                    advise);
                ecmMetadataItem = new ECMMetadataXpathSimpleWithScopes(xpathScopesWrapper);
            }
            else if (businessEntity.Render.Form.FormClass.ScopeDefinition != null && businessEntity.Render.Form.FormClass.ScopeDefinition.TaskOwner != null)
            {
                var xpathScopesWrapper = new XPathSimpleWithScopesWrapper(
                    businessEntity.Render.Form.FormClass.Entity,
                    businessEntity.Render.Form.FormClass.ScopeDefinition.TaskOwner,
                    valueLob,
                    persistenceManager,
                    advise);
                ecmMetadataItem = new ECMMetadataXpathSimpleWithScopes(xpathScopesWrapper);
            }
            else
            {
                var xpathSimple = new SimpleXpathWrapper(
                    valueLob,
                    persistenceManager,
                    advise,
                    businessEntity.Render.Form.FormClass.Entity);
                ecmMetadataItem = new ECMMetadataXpathSimple(xpathSimple);
            }

            var xPathWrapper = new ECMMetadataDepXPathVO(ecmMetadataItem);
            return xPathWrapper;
        }

        /// <summary>
        /// Serializa VO ECMMetadataDepXPathVO.
        /// </summary>
        /// <param name="valueObject">VO ECMMetadataDepXPathVO</param>
        /// <returns>XPath serializado</returns>
        public string Serialize(ECMMetadataDepXPathVO valueObject)
        {
            // Requires a non-null VO whose XPath is set, otherwise a NullReferenceException is
            // thrown; the text comes from the item's Value getter, which can re-serialize the
            // wrapped XPath.
            return valueObject.XPath.Value;
        }
    }
}
