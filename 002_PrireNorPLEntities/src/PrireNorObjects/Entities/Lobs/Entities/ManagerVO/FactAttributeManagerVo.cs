/*
 * Turns a fact's stored relation type number into a FactAttributeVo, and turns the VO back into
 * that number. Deserialize picks a branch by relation type: Single_Single resolves two Attribute
 * rows, Single_Multiple resolves one, and Multiple_Multiple uses an empty VO and runs no query.
 * Each lookup must find exactly one row; otherwise an Error is added to the caller's errorList and
 * the helper returns null. The outer FactAttributeVo is still built around that null, so a failed
 * lookup gives a VO whose FactAttribute is null rather than a null VO. Serialize writes back only
 * the relation type's Id.
 */
#region Using

using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs.FactAttributeRelation;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

#endregion

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.ManagerVO
{
    /// <summary>
    /// Fact attribute VO manager
    /// </summary>
    public class FactAttributeManagerVo : IValueObjectManager<Fact, FactAttributeVo, int?>
    {
        #region IValueObjectManager<Fact,FactAttributeVo,int?> Members

        public FactAttributeVo Deserialize(Fact businessEntity, int? valueLob, IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            // A null number means the fact has no attribute mapping, so nothing is looked up and
            // no advise is added.
            if (valueLob == null)
            {
                return null;
            }

            // Casting an int to an enum does not check it, so a number that matches no named
            // member reaches the default branch.
            var factRelationType = (FactRelationTypeDefinition)valueLob;

            switch (factRelationType)
            {
                case FactRelationTypeDefinition.Single_Single:
                    return new FactAttributeVo(FactRelationType.Single_Single,
                        DeserializeSingleSingle(businessEntity, persistenceManager, errorList));
                case FactRelationTypeDefinition.Single_Multiple:
                    return new FactAttributeVo(FactRelationType.Single_Multiple,
                        DeserializeSingleMultiple(businessEntity, persistenceManager, errorList));
                case FactRelationTypeDefinition.Multiple_Multiple:
                    // This relation type needs no attribute rows, so its VO is built without
                    // querying the persistence manager.
                    return new FactAttributeVo(FactRelationType.Multiple_Multiple, new FactAttributeMultipleMultipleVo());
                default:
                    // The message is filled from the fact's FactRelationType and Id, and null is
                    // returned in place of a FactAttributeVo.
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactUnknownRelation,
                            businessEntity.FactRelationType,
                            businessEntity.Id)));
                    return null;
            }
        }

        public int? Serialize(FactAttributeVo valueObject)
        {
            // The conditional needs a typed nullable branch next to null, hence the explicit new
            // int?; only the relation type's Id is written back.
            return valueObject == null ? null : new int?(valueObject.FactRelationType.Id);
        }

        #endregion

        /// <summary>
        /// Deserializes a fact attribute vo for a single - single fact relation type
        /// </summary>
        /// <param name="businessEntity">Fact business entity</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="errorList">Advises collection</param>
        /// <returns>Fact attribute vo single - single</returns>
        private static IFactAttributeVo DeserializeSingleSingle(Fact businessEntity,
            IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Both entities are checked before any query is made, because their Ids and surrogate
            // keys are used to build both filters.
            var leftEntity = businessEntity.LeftEntity;
            var rightEntity = businessEntity.RightEntity;

            //Verify if relation entities are valid
            if (leftEntity == null)
            {
                errorList.Add(
                    new Error(string.Format(
                        PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactNoLeftEntity,
                        businessEntity.Id)));

                return null;
            }

            if (rightEntity == null)
            {
                errorList.Add(
                    new Error(string.Format(
                        PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactNoRightEntity, businessEntity.Id)));

                return null;
            }

            //Left attribute
            Attribute leftAttribute;
            // The left attribute is an attribute of the right entity, named after the left
            // entity's surrogate key and related to the left entity. For example, left Id 5 with
            // key CustKey and right Id 9 give attribName='CustKey' and (idEnt=9 and
            // idEntRelated=5).
            var leftAttributes = persistenceManager.Query<Attribute>(
                string.Format("attribName='{0}' and (idEnt={1} and idEntRelated={2})",
                    EscapeLiteral(leftEntity.SurrogateKey),
                    rightEntity.Id,
                    leftEntity.Id));

            // Only a single match is accepted. A failure here returns before the right query runs,
            // so one call adds at most one advise.
            switch (leftAttributes.Count)
            {
                case 1:
                    leftAttribute = leftAttributes[0];
                    break;

                //No entity attribute found with the attribute name
                case 0:
                    // The message arguments are the fact Id, then the left entity's key, name and
                    // Id, then the right entity's name and Id.
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactEntityAttributeNotFound_SingleSingle,
                            businessEntity.Id,
                            leftEntity.SurrogateKey,
                            leftEntity.Name,
                            leftEntity.Id,
                            rightEntity.Name,
                            rightEntity.Id)));
                    return null;

                //More than one entity attribute has the same attribute name
                default:
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactMoreThan1EntityAttribute_SingleSingle,
                            businessEntity.Id,
                            leftEntity.SurrogateKey,
                            leftEntity.Name,
                            leftEntity.Id,
                            rightEntity.Name,
                            rightEntity.Id)));
                    return null;
            }

            //Right attribute
            Attribute rightAttribute;
            // The mirror of the left lookup: an attribute of the left entity, named after the
            // right entity's surrogate key and related to the right entity.
            var rightAttributes = persistenceManager.Query<Attribute>(
                string.Format("attribName='{0}' and (idEnt={1} and idEntRelated={2})",
                    EscapeLiteral(rightEntity.SurrogateKey),
                    leftEntity.Id,
                    rightEntity.Id));

            switch (rightAttributes.Count)
            {
                case 1:
                    rightAttribute = rightAttributes[0];
                    break;

                //No entity attribute found with the attribute name
                case 0:
                    // Same message as the left case, with the entity arguments swapped so that the
                    // right entity is named first.
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactEntityAttributeNotFound_SingleSingle,
                            businessEntity.Id,
                            rightEntity.SurrogateKey,
                            rightEntity.Name,
                            rightEntity.Id,
                            leftEntity.Name,
                            leftEntity.Id)));
                    return null;

                //More than one entity attribute has the same attribute name
                default:
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactMoreThan1EntityAttribute_SingleSingle,
                            businessEntity.Id,
                            rightEntity.SurrogateKey,
                            rightEntity.Name,
                            rightEntity.Id,
                            leftEntity.Name,
                            leftEntity.Id)));
                    return null;
            }

            // Reached only when both lookups found exactly one row, so neither attribute passed
            // here is null.
            return new FactAttributeSimpleSimpleVo(leftAttribute,
                rightAttribute);
        }

        /// <summary>
        /// Deserializes a fact attribute vo for a single - multiple fact relation type
        /// </summary>
        /// <param name="businessEntity">Fact business entity</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="errorList">Advises collection</param>
        /// <returns>Fact attribute vo single - multiple</returns>
        private static IFactAttributeVo DeserializeSingleMultiple(Fact businessEntity,
            IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Unlike the single-single case, no left entity is needed here; only the fact's Source
            // and its right entity are used.
            var source = businessEntity.Source;
            var rightEntity = businessEntity.RightEntity;

            //Verify if relation entities are valid
            if (rightEntity == null)
            {
                errorList.Add(
                    new Error(string.Format(
                        PrirenorObjectsErrorMessages.FactAttributeManager_ErrorFactNoRightEntity, businessEntity.Id)));

                return null;
            }

            //Source attribute
            var attributes = persistenceManager.Query<Attribute>(
                string.Format("attribName='{0}' and idEnt={1}",
                    EscapeLiteral(source),
                    rightEntity.Id));

            switch (attributes.Count)
            {
                case 1:
                    return new FactAttributeSingleMultipleVo(attributes[0]);

                case 0:
                    // businessEntity.RightEntity here is the same object as rightEntity, which has
                    // already been checked for null above.
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorEntityAttributeNotFound,
                            businessEntity.Id,
                            source,
                            businessEntity.RightEntity.Name,
                            businessEntity.RightEntity.Id)));
                    break;

                default:
                    errorList.Add(
                        new Error(string.Format(
                            PrirenorObjectsErrorMessages.FactAttributeManager_ErrorMoreThan1EntityAttribute,
                            businessEntity.Id,
                            source,
                            businessEntity.RightEntity.Name,
                            businessEntity.RightEntity.Id)));
                    break;
            }

            // Reached after both the no-match and the several-matches cases, each of which has
            // already added its Error.
            return null;
        }

        /// <summary>
        /// Escapes the single quotes of a value placed inside a quoted filter literal
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped text</returns>
        private static string EscapeLiteral(object value)
        {
            // Taking object lets values of any type, such as SurrogateKey and Source, be turned
            // into text before each single quote is doubled.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
