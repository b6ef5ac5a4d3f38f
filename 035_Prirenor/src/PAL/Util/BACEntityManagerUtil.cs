using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using System.IO;

using PrireNor.EntityManager;
using PrireNor.Defs;

using PrireNor.PAL;
using PrireNor.ContextManager;
using PrireNor.PAL.Util;
using PrireNor.PAL.BeanUtils;

using Prirenor.UtilCommon;
using Vision.Util;
using Prirenor.UtilCommon.JSON;

using Prirenor.DA;
using PrireNor.Log.Extended;

namespace PrireNor.PAL.Util
{
	/// <summary>
	/// Summary description for BACEntityManagerUtil.
	/// </summary>
	public class BACEntityManagerUtil
	{
        /// <summary>
        /// Recupera una instancia de CEntity a partir de una ruta Xpath de tipo HC.XXXX.XXXX---
        /// </summary>
        /// <param name="oEntity">La entidad principal con respecto a la cual se necesita la ruta hasta la instancia.</param>
        /// <param name="sAttPath">La ruta (se ignoran los filtros por ejemplo [idProceso=234] )./// </param>
        /// <returns>La entidad (instancia) encontrada.</returns>
        public static CFact GetEMFactXPath(CEntity oEntity, string sAttPath)
        {
            // Filters in brackets are dropped before splitting, so "Fact[id=5]" and "Fact" walk
            // the same way, and a trailing number is still turned into an "[id=n]" step by
            // GetAttPathArray.
            string[] xpathSplited = GetAttPathArray(getXPathWithoutFilter(sAttPath));
            CEntity oEnt = oEntity;
            CFact retVal = null;

            for (int i = 0; i < xpathSplited.Length; i++)
            {
                // Once oEnt becomes null the rest of the steps are skipped, and the last fact
                // found so far is returned.
                if (oEnt != null)
                {
                    //If attribute exist finish using related entity
                    if (oEnt.Attributes.Contains(xpathSplited[i]) ||
                        oEnt.AttributesAssociatedUser.Contains(xpathSplited[i]) ||
                        oEntity.Name.Equals(xpathSplited[i], StringComparison.OrdinalIgnoreCase))
                    {
                        // An attribute that names a plain value has no related entity, so oEnt
                        // stays where it is and the next step is read from the same entity.
                        CAttribute attRelated = CEMUtil.GetAttributeByKey(oEnt, xpathSplited[i]);
                        if (attRelated !=  null)
                        {
                            oEnt = attRelated.RelatedEntity;
                        }
                    }
                    else
                    {
                        //Try Get Related Entity if attribute don't exist
                        retVal = GetFactFromEntity(xpathSplited, i, ref oEnt);
                    }
                }
            }

            // Null when the path ends on an attribute, or when its last step is not a fact.
            return retVal;
        }

        /// <summary>
        /// Recupera un fact de un xPath sin lanzar excepciones.
        /// - Retorna Null si hay un error.
        /// </summary>
        /// <param name="oEntity">Entidad con respecto a la cual se solicita la ruta hasta el fact.</param>
        /// <param name="sAttPath">El Xpath.</param>
        /// <returns>Instancia del atributo de tipo CFact</returns>
        public static CFact GetEMFactXPathWithoutExceptions(CEntity oEntity, string sAttPath, bool forMapping = false)
        {
            string[] xpathSplited = GetAttPathArray(getXPathWithoutFilter(sAttPath));
            CEntity oEnt = oEntity;
            CFact retVal = null;

            for (int i = 0; i < xpathSplited.Length; i++)
            {
                //If Attribute exist finish using related entity
                if (oEnt.Attributes.Contains(xpathSplited[i]))
                {
                    //See If it's a Entity Attribute
                    CEntity entityAttribute = oEnt.Attributes[xpathSplited[i]].RelatedEntity;
                    if (entityAttribute != null)
                        oEnt = entityAttribute;
                }
                else
                {
                    //SurrogateKey
                    object key = null;

                    var currentXpathType = xpathSplited[i];

                    // "Name[...]" is reduced to "Name" so the fact lookup uses the bare fact name.
                    if (currentXpathType.IndexOf("[") >= 0)
                    {
                        currentXpathType = currentXpathType.Substring(0, currentXpathType.IndexOf("["));
                    }

                    CFact fact = null;

                    //Instace
                    if (key == null)
                    {
                        fact = oEnt.Facts.GetFact(currentXpathType);

                        // A missing fact ends the walk with null instead of throwing, which is the
                        // contract of this method.
                        if (fact == null)
                            return null; //Return null to the main method

                        oEnt = CEntityManager.GetEntity(fact.RightEntity.Id);
                    }
                    else
                    //Especific Instance
                    {
                        fact = oEnt.Facts.GetFact(currentXpathType);

                        if (fact == null)
                            return null; //Return null to the main method

                        oEnt = CEntityManager.GetEntity(fact.RightEntity.Id, key);
                    }

                    // Only the fact of the last step is returned; if the path ends on an attribute
                    // the result is null.
                    if (i == xpathSplited.Length - 1)
                    {
                        retVal = fact;
                    }

                    //Avoid an extra Walk of xpath Path
                    if(forMapping)
                        i++;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Recupera la entidad a partir de una ruta Xpath
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <returns>La entidad, instancia del objeto obtenido a partir de la ruta dada.</returns>
        public static CEntity GetEMEntityXPath(CEntity oEntity, string sAttPath)
        {
            // Defaults to following related entities, with no workflow or task scope for the
            // fallback lookup.
            return GetEMEntityXPath(oEntity, sAttPath, true, Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Recupera la entidad a partir de una ruta Xpath
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <param name="guidWorkflow">The unique identifier workflow.</param>
        /// <param name="guidTask">The unique identifier activity.</param>
        /// <returns>The CEntity Entity.</returns>
        public static CEntity GetEMEntityXPath(CEntity oEntity, string sAttPath, Guid guidWorkflow, Guid guidTask)
        {
            return GetEMEntityXPath(oEntity, sAttPath, true, guidWorkflow, guidTask);
        }

        /// <summary>
        /// Recupera la entidad a partir de una ruta Xpath
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <param name="getReleatedEntity">Obtiene una entidad Relacionada.</param>
        /// <returns>La entidad, instancia del objeto obtenido a partir de la ruta dada.</returns>
        public static CEntity GetEMEntityXPath(CEntity oEntity, string sAttPath, bool getReleatedEntity)
        {
            return GetEMEntityXPath(oEntity, sAttPath, getReleatedEntity, Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Recupera la entidad a partir de una ruta Xpath
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <returns>La entidad, instancia del objeto obtenido a partir de la ruta dada.</returns>
        public static CEntity GetEMEntityXPath(
            CEntity oEntity,
            string sAttPath,
            bool getReleatedEntity,
            Guid guidWorkflow,
            Guid guidTask)
        {
            // When the path is just the entity's own name, the entity itself is returned, unless
            // it also has an attribute of that name that points to another entity.
            if (oEntity.Name.Equals(sAttPath))
            {
                // IdRelatedEntity <= 0 marks an attribute that does not reference another entity.
                if (!oEntity.Attributes.Contains(sAttPath) || oEntity.Attributes[sAttPath].IdRelatedEntity <= 0)
                {
                    return oEntity;
                }
            }

            CEntity oEnt = oEntity;
            string[] arrayPaths = GetAttPathArray(sAttPath);
            for (int i = 0; i < arrayPaths.Length; i++)
            {
                // A step equal to the surrogate key name keeps the current entity.
                if (!oEnt.SurrogateKey.Equals(arrayPaths[i]))
                {
                    CAttribute attPath = CEMUtil.GetAttributeByKey(oEnt, arrayPaths[i]);

                    //Si es un atributo, cambio la entidad
                    if (attPath != null)
                    {
                        CEntity referencedEntity = attPath.RelatedEntity;

                        if (referencedEntity != null)
                        {
                            // With getReleatedEntity false, a reference on the last step is not
                            // followed, so the entity that owns that attribute is returned.
                            if (getReleatedEntity)
                            {
                                oEnt = referencedEntity;
                            }
                            else
                            {
                                if (arrayPaths.Length - i > 1)
                                {
                                    oEnt = referencedEntity;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The fact branch parses filters like "[id=5]" (surrogate key "5") or
                        // "[2]" (one-based index, passed as zero-based 1 to GetRelatedEntity).
                        try
                        {
                            //Se asume que es un fact
                            //Implementacion de filtros Xpath
                            object surrogateKey = null;
                            int index = -1;
                            string factName = arrayPaths[i];
                            if (factName.IndexOf("[") >= 0)
                            {
                                if (arrayPaths[i].IndexOf("=") >= 0)
                                {
                                    // For "Fact[id=5]" this takes the text between "=" and "]",
                                    // giving the string "5"; the key stays a string.
                                    surrogateKey = arrayPaths[i].Substring(
                                        arrayPaths[i].IndexOf("=") + 1,
                                        arrayPaths[i].IndexOf("]") - (arrayPaths[i].IndexOf("=") + 1));
                                }
                                else
                                {
                                    // int.Parse throws on a filter without "=" that is not an
                                    // integer, which sends control to the catch below.
                                    index = int.Parse(arrayPaths[i].Substring(
                                                arrayPaths[i].IndexOf("[") + 1,
                                                arrayPaths[i].IndexOf("]") - (arrayPaths[i].IndexOf("[") + 1))) - 1;
                                }
                                factName = factName.Substring(0, factName.IndexOf("["));
                            }

                            // Any failure here, such as a missing fact or a bad index, falls
                            // through to the catch.
                            oEnt = GetRelatedEntity(oEnt, surrogateKey, index, factName);
                        }
                        catch (Exception e)
                        {
                            //Rule/Expression evaluation metadata filter Xpath with workflow Id scope.
                            if (guidWorkflow != Guid.Empty)
                            {
                                int valueIdEntity = 0;
                                string idEntityRoot = IdEntityRoot(sAttPath);

                                // Get the IdEntity using the idProcess (workflow instance).
                                valueIdEntity = ScopeDA.getIdEntityByWorkflow(guidWorkflow, idEntityRoot);

                                if (valueIdEntity > 0)
                                {
                                    return CEntityManager.GetEntity(valueIdEntity);
                                }
                                else if (guidTask != Guid.Empty)
                                {
                                    // Get the IdEntity using the idProcess and idTask (activity instance),
                                    // the Idscope could be a entity (workflow) or null.
                                    valueIdEntity = ScopeDA.getIdEntityByActivity(guidTask, idEntityRoot);

                                    if (valueIdEntity > 0)
                                    {
                                        return CEntityManager.GetEntity(valueIdEntity);
                                    }
                                }
                            }

                            // Without a scope, or if no scope lookup matches, the raw step text
                            // (brackets included) is used as the fact name, and this throws if no
                            // such fact exists.
                            oEnt = CEntityManager.GetEntity(oEnt.Facts[arrayPaths[i]].RightEntity.Id);
                        }
                    }
                }
            }

            return oEnt;
        }

        /// <summary>
        /// Returns the first dotted segment, e.g. "Process" for "Process.Fact.att". Split always
        /// gives at least one element, so the else branch does not run.
        /// </summary>
        private static string IdEntityRoot(string sAttpath)
        {
            string[] arrayAttpath = sAttpath.Split('.');
            string result = string.Empty;

            if (arrayAttpath.Length > 0)
            {
                result = arrayAttpath[0];
            }
            else
            {
                       result = sAttpath;
            }

            return result;
        }

        /// <summary>
        /// A surrogate key takes precedence over the index; an index of -1 means neither filter,
        /// and a fresh instance of the fact's right entity is loaded.
        /// </summary>
        public static CEntity GetRelatedEntity(CEntity oEnt, object oSurrogateKey, int index, string sFactName)
        {
            CEntity entity = oEnt;

            if (oSurrogateKey == null)
            {
                if (index >= 0)
                {
                    // The index is zero-based here; GetEMEntityXPath passes the one-based
                    // "[n]" of the path as n - 1, as SetEMValueXPath reads it.
                    entity = oEnt.Facts[sFactName].ChildEntities.GetByIndex(index);
                }
                else
                {
                    entity = CEntityManager.GetEntity(oEnt.Facts[sFactName].RightEntity.Id);
                }
            }
            else
            {
                entity = CEntityManager.GetEntity(oEnt.Facts[sFactName].RightEntity.Id, oSurrogateKey);
            }

            return entity;
        }


        /// <summary>
        /// Converts an xpath without indics and filter included to a Metadata using only
        /// identities and entities names format.
        /// 
        /// Example: 
        ///     - Original Entity Path --> Process.Attribute.Data.dat_AccountNo 
        ///     - Metadata Path       --> Process.dat_AccountNo
        /// </summary>
        /// <param name="xpath">The XPath</param>
        public static string convertXPathToMetadata(string xpath)
        {
            string finalPath = xpath;

            // Remove Filters (anything inside [])
            while (finalPath.IndexOf("[") > -1)
            {
                finalPath = finalPath.Substring(0, finalPath.IndexOf("[")) + finalPath.Substring(finalPath.IndexOf("]") + 1, finalPath.Length - (finalPath.IndexOf("]") + 1));
            }

            // Remove indices
            string[] indices = finalPath.Split('.');
            // Numeric segments are removed by text replacement with the following dot, so "A.3.B"
            // becomes "A.B"; a number in the last position, having no trailing dot, is kept.
            for (int i = 0; i < indices.Length; i++)
            {
                if (RegExpressions.match(indices[i], @"^\d+$", true))
                {
                    // Replace removes every match, not only this segment, so "13." is also
                    // stripped from inside "A13.B".
                    finalPath = finalPath.Replace(indices[i] + ".", "");
                }
            }

            return finalPath;
        }


        /// <summary>
        /// Recupera un atributo (Entidad.Atributo) a partir de una ruta Xpath.
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <returns>La entidad, instancia del objeto obtenido a partir de la ruta dada.</returns>
        public static CAttribute GetEMAttXPath(CEntity oEntity, string sAttPath)
        {
            return GetEMAttXPath(oEntity, sAttPath, false);
        }

        /// <summary>
        /// Recupera un atributo (Entidad.Atributo) a partir de una ruta Xpath
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <returns>La entidad, instancia del objeto obtenido a partir de la ruta dada.</returns>
        public static CAttribute GetEMAttXPath(CEntity oEntity, string sAttPath, bool bRemoveFilters)
        {
            // The text before the last dot picks the entity and the text after it names the
            // attribute; the result is null if the entity has no such attribute.
            AttribInfo res = GetEntityFromXPath(oEntity, sAttPath, bRemoveFilters);
            return CEMUtil.GetAttributeByKey(res.BaseEntity, res.AttributeName);
        }

        /// <summary>
        /// Pairs the entity that owns the attribute with the attribute name taken from the path.
        /// </summary>
        private struct AttribInfo
        {
            public CEntity BaseEntity;
            public string AttributeName;
        }

        private static AttribInfo GetEntityFromXPath(CEntity oEntity, string sAttPath, bool bRemoveFilters)
        {
            // First resolve the last entity
            string sAttName = "";
            string sEntityPath = "";

            // Replace the "__" by "." to avoid problems with filtered userxpath
            sAttPath = sAttPath.Replace("__", ".");

            if (bRemoveFilters)
            {
                sAttPath = convertXPathToMetadata(sAttPath);
            }

            // A leading dot (index 0) is treated like no dot, so the whole string is taken as the
            // attribute name on the root entity.
            if (sAttPath.IndexOf(".") > 0)
            {
                sEntityPath = sAttPath.Substring(0, sAttPath.LastIndexOf("."));
                sAttName = sAttPath.Substring(sAttPath.LastIndexOf(".") + 1);
            }
            else
            {
                sEntityPath = "";
                sAttName = sAttPath;
            }

            // resolve the base entity
            CEntity baseEntity = GetEMEntityXPath(oEntity, sEntityPath);

            AttribInfo res;
            res.BaseEntity = baseEntity;
            res.AttributeName = sAttName;
            return res;
        }

        /// <summary>
        /// Like GetEMAttXPath without filter removal, but reports a missing attribute through the
        /// return value; the entity walk can still throw.
        /// </summary>
        public static bool TryGetEMAttXPath(CEntity entity, string sPath, out CAttribute attrib)
        {
            AttribInfo res = GetEntityFromXPath(entity, sPath, false);
            attrib = CEMUtil.GetAttributeByKey(res.BaseEntity, res.AttributeName);
            return !UtilCommons.IsNull(attrib);
        }

        /// <summary>
        /// Verifies if an Xpath path verify if the relationship is bidirrectional where the base Entity is a attribute of the right entity.
        /// </summary>
        /// <param name="entity">Base Entity.</param>
        /// <param name="xpath">Path that want to verified if it's bidrectional.</param>
        /// <returns>It's a bidirectional path or not.</returns>
        public static bool VerifyIfXPathIncludesRightEntity(CEntity entity, string xpath)
        {
            // True if any fact found while walking the path has a right entity whose name equals
            // the last segment.
            string[] xpathMembers = xpath.Split('.');

            string baseAttributeToFind = xpathMembers[xpathMembers.Length - 1];

            foreach (string member in xpathMembers)
            {
                // Facts are tested before attributes; a fact step that does not match does not
                // move the entity, so later steps are still read from the same entity.
                if (entity.Facts.Contains(member))
                {
                    if (entity.Facts[member].RightEntity.Name == baseAttributeToFind)
                    {
                        return true;
                    }
                }
                else
                {
                    if (entity.Attributes.Contains(member))
                    {
                        if (entity.Attributes[member].RelatedEntity != null)
                        {
                            entity = entity.Attributes[member].RelatedEntity;
                        }

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Recupera el valor de un atributo (Entidad.Atributo) a partir de una ruta Xpath
        /// </summary>
        /// <param name="oEntity">La entidad principal a partir de la cual se necesita recuperar la ruta.</param>
        /// <param name="sAttPath">La ruta Xpath que incluye el nombre de la entidad.</param>
        /// <returns>El valor del atributo, objeto obtenido a partir de la ruta dada.</returns>
        public static Object GetEMValueXPath(CEntity oEntity, string sAttPath)
        {
            // The disabled flag is exposed as a path value when the path equals the entity's
            // disabled column name.
            if (oEntity.DisabledColumnName != null && oEntity.DisabledColumnName.Equals(sAttPath))
            {
                return oEntity.Disabled;
            }

            // Throws a null reference when the path does not resolve to an attribute.
            return GetEMAttXPath(oEntity, sAttPath).Value;
        }

        /// <summary>
        /// Convierte un xpath a un xpath completo ( se incluye en número de instancia correspondiente utilizando el id ).
        /// </summary>
        /// <param name="oEnt">La entidad inicial del xpath.</param>
        /// <param name="path">El Xpath.</param>
        /// <returns>Xpath convertido.</returns>
        private static string ConvertXPathToIndexes(CEntity oEnt, string path)
        {
            // Paths without "=" contain no key filters and are returned unchanged.
            if (path.IndexOf('=') < 0)
            {
                return path;
            }
            string[] arrayPaths = path.Split('.');

            string newPath = "";

            // arraypath length implica único atributo.
            for (int cont = 0; cont < arrayPaths.Length; cont++)
            {
                // Each "Fact[id=k]" step becomes "Fact[n]", where n is the one-based position of
                // the child whose surrogate key matches k, e.g. the third child gives "Fact[3]".
                string singlePath = arrayPaths[cont];
                if (oEnt.Attributes.Contains(singlePath))
                {
                    CAttribute att = oEnt.Attributes[singlePath];
                    oEnt = oEnt.Attributes[att.Name].RelatedEntity;
                }
                else
                {
                    // Check extra info
                    string factName = singlePath;
                    string surrogateKey = null;

                    //Implementacion de filtros Xpath
                    if (factName.IndexOf("[") > -1)
                    {
                        // A bracket without "=" makes IndexOf return -1, so the key becomes the
                        // text from the start of the step.
                        surrogateKey = factName.Substring(factName.IndexOf("=") + 1, factName.IndexOf("]") - (factName.IndexOf("=") + 1));
                        factName = factName.Substring(0, factName.IndexOf("["));
                    }

                    // Get Entity
                    CEntity retVal = CEntityManager.GetEntity(oEnt.Facts[factName].RightEntity.Id, surrogateKey);
                    CEntitiesList entities = oEnt.Facts[factName].ChildEntities;
                    int ind = 0;
                    for (; ind < entities.Count; ind++)
                    {
                        // The match is by string, so the key text must equal the ToString() of the
                        // child's key. With no match, ind equals Count and the result is Count+1.
                        if (string.Equals(surrogateKey, entities.GetByIndex(ind).SurrogateKeyValue.ToString()))
                            break;
                    }
                    singlePath = factName + "[" + (ind + 1)+ "]";
                    oEnt = retVal;
                }

                // Keep xpath
                if (newPath.Length > 0)
                {
                    newPath = newPath + ".";
                }

                // New path
                newPath = newPath + singlePath;
            }

            return newPath;
        }

        /// <summary>
        /// Gets the entity instance from its business key
        /// </summary>
        public static CEntity GetEntityInstanceFromBusinessKey(int idEntity, Dictionary<string, string> businessKeyValues)
        {
            CEntity retVal = null;
            CEntity entity = CEntityManager.GetEntity(idEntity);
            StringBuilder filter = new StringBuilder();

            // Get enumerator for the key values
            foreach (string attribute in businessKeyValues.Keys)
            {
                // Every key must be an attribute of the entity, otherwise an exception is thrown
                // before any query runs.
                if (!entity.Attributes.Contains(attribute))
                {
                    throw new RuntimeException("Unknown business key attribute: " + attribute);
                }

                if (filter.Length > 0) 
                    filter.Append(" AND ");

                string value = businessKeyValues[attribute];
                // Values go through GetQuotedValue before being joined into the filter text; the
                // attribute names come from the caller unquoted.
                filter.Append(attribute + " = " + CDAUtil.GetQuotedValue(value));
            }

            CEntity[] lstEntities = entity.GetEntityList("", "", filter.ToString(), "");

            // Exactly one match is required; none or several both throw, and an empty dictionary
            // gives an empty filter.
            if (lstEntities.Length == 1)
            {
                retVal = lstEntities[0];
            }
            else if (lstEntities.Length == 0)
            {
                throw new RuntimeException("Unable to find entity with the given business key");       
            }
            else
            {
                throw new RuntimeException("Unable to find unique entity with the given business key");
            }

            return retVal;
        }

        /// <summary>
        /// Walks every segment except the last, creating missing referenced instances and missing
        /// indexed children along the way, then writes the last segment and logs the change.
        /// </summary>
        public static void SetEMValueXPath(CEntity oEntity, string sAttPath, Object ovalue)
        {
            string[] arrayPaths = GetAttPathArray(sAttPath);

            // Initialize value
            CEntity oEnt = oEntity;
            // Taken from the root entity, yet compared against the last segment, which is written
            // on the entity the walk ends on.
            string disabledAttribute = oEnt.DisabledColumnName;
            object oldvalue;

            for (int i = 0; i < arrayPaths.Length - 1; i++)
            {
                string singlePath = arrayPaths[i];
                if (oEnt.Attributes.Contains(singlePath))
                {
                    //Utilizo Attribute porque un atributo puede contener un campo X con varios nombres diferentes
                    CAttribute att = oEnt.Attributes[singlePath];
                    // An empty reference is filled by adding a new instance, storing its key in
                    // the attribute, and saving the owner before moving into the new instance.
                    if (!UtilCommons.IsNull(att.Value))
                    {
                        oEnt = oEnt.Attributes[att.Name].RelatedEntity;
                    }
                    else
                    {
                        // Create a new instance of the entity set the object in the original one
                        CEntity newInstance = CEntityManager.GetEntity(att.IdRelatedEntity);
                        att.Value = newInstance.Add(true);
                        // Update the entity; set the reference to the new entity
                        oEnt.Update();
                        // apply the changes in the new entity
                        oEnt = newInstance;
                    }
                }
                else
                {
                    //Si es un fact, cambio la entidad
                    // Check extra info
                    string factName = singlePath;
                    object surrogateKey = null;
                    object index = null;

                    //Implementacion de filtros Xpath
                    if (factName.IndexOf("[") > -1)
                    {
                        // "[id=5]" selects by surrogate key; "[2]" is a one-based index.
                        if (factName.IndexOf("=") > 0)
                        {
                            surrogateKey = factName.Substring(factName.IndexOf("=") + 1, factName.IndexOf("]") - (factName.IndexOf("=") + 1));
                        }
                        else
                        {
                            index = factName.Substring(factName.IndexOf("[") + 1, factName.IndexOf("]") - (factName.IndexOf("[") + 1));
                        }
                        factName = factName.Substring(0, factName.IndexOf("["));
                    }

                    if (surrogateKey != null)
                    {
                        // Set it
                        oEnt = CEntityManager.GetEntity(oEnt.Facts[factName].RightEntity.Id, surrogateKey);
                    }
                    else if (index == null)
                    {
                        // Add the entities
                        CEntity newParent = CEntityManager.GetEntity(oEnt.Facts[factName].RightEntity.Id);
                        oEnt = newParent;
                    }
                    else
                    {
                        CEntitiesList lstChildEntities = oEnt.Facts[factName].ChildEntities;
                        // When the index is larger than the child count, one new child is added,
                        // not enough to reach that index: at count 1, "[3]" creates only the
                        // second child.
                        if (lstChildEntities.Count >= int.Parse(index.ToString()))
                        {
                            oEnt = lstChildEntities.GetByIndex(int.Parse(index.ToString())-1);
                        }
                        else
                        {
                            // Add the entities
                            CEntity newParent = CEntityManager.GetEntity(oEnt.Facts[factName].RightEntity.Id);

                            // Set the child surrogatekey with the referenced entity surrogatekey
                            string fkAttribute = oEnt.Facts[factName].Source;
                            // The new child's foreign key (the fact's Source attribute) is set to
                            // the parent's key, so the Add links it to the parent.
                            newParent.Attributes[fkAttribute].Value = oEnt.SurrogateKeyValue;

                            // Add the new parent entity
                            newParent.Add(true);

                            // Refresh the cache because the new element is not there
                            oEnt.Facts[factName].Refresh();

                            oEnt = newParent;
                        }
                    }
                }
            }

            oldvalue = null;
            // Writing the disabled column sets the Disabled flag, with null meaning false, and any
            // other value must be a bool or the cast throws.
            if (disabledAttribute != null && disabledAttribute.Equals(arrayPaths[arrayPaths.Length - 1]))
            {

                if (UtilCommons.IsNull(ovalue))
                {
                    oEnt.Disabled = false;
                }
                else
                {
                    oEnt.Disabled = (bool) ovalue;
                }
            }
            else
            {
                oldvalue = oEnt.Attributes[arrayPaths[arrayPaths.Length - 1]].Value;
                oEnt.Attributes[arrayPaths[arrayPaths.Length - 1]].Value = ovalue;
            }
            // Saved even when the value did not change.
            oEnt.Update();

            // Only attribute writes are logged, and the old value is recorded.
            if ((disabledAttribute == null || (disabledAttribute != null && !disabledAttribute.Equals(arrayPaths[arrayPaths.Length - 1]))))
            {
                // If the root entity has no surrogate key, idInstance.Value below throws.
                long? idInstance = oEntity.SurrogateKeyValue == null ? (long?)null : Convert.ToInt64(oEntity.SurrogateKeyValue);
                if (oldvalue == DBNull.Value)
                {
                    // A database null is logged as an empty old value.
                    oldvalue = "";
                }

                //XPath log.
                if (sAttPath.IndexOf('[') > 0)
                    sAttPath = ConvertXPathToIndexes(oEntity, sAttPath);
                PrireNor.Log.Extended.XPathLog.logXPath(oEntity.Name, idInstance.Value, sAttPath, oldvalue, ovalue, false);

                // Start is called only for attribute writes, while End below is always called.
                ExtendedLog.Start("setXPath", "<xpath>" + sAttPath + "</xpath><newValue>" + getStringValue(Convert.ToString(ovalue), oEntity.Id) + "</newValue><oldValue>" + getStringValue(Convert.ToString(oldvalue), oEntity.Id) + "</oldValue>");
            }

            ExtendedLog.End("setXPath");
        }

        public static String[] GetAttPathArray(string sAttPath)
        {
            //Optimizacion de rendimiento
            if (sAttPath.Length == 0)
            {
                // An empty path gives no steps; a null path throws.
                return new string[0];
            }

            //Eliminar separador sobrante
            if (sAttPath.EndsWith("__"))
            {
                sAttPath = sAttPath.Substring(0, sAttPath.Length - 2);
            }

            //Se corrige el separador
            sAttPath = sAttPath.Replace(".", "__");
            string[] paths = Vision.Util.CString.Split(sAttPath, "__");
            ArrayList resultPath = new ArrayList();

            //Se adiciona el parametro id a la posicion siguiente entre paths
            for (int i = 0; i < paths.Length; i++)
            {
                string curPath = paths[i];

                //Si esta en un rango inferior a la ultima posicion y el next es un número se tiene un id de relación
                if (i < paths.Length - 1 && BAUtil.isNumber(paths[i + 1]))
                {
                    long idRelation = long.Parse(paths[i + 1]);
                    //Se omite el "id" que llega de tal manera que modela el filtro por id apropiado
                    curPath = curPath + "[id=" + idRelation + "]";
                    i++;
                }
                resultPath.Add(curPath);
            }

            //Llamada del método apropiado que realiza el parseo de path indicado
            return (string[])resultPath.ToArray(typeof(string));
        }

        /// <summary>
        /// Only the value is used; objId is ignored and EntityId is always empty.
        /// </summary>
        private static string getStringValue(string objvalue, int objId)
        {
            return "<Entity><EntityName>" + objvalue + "</EntityName><EntityId></EntityId></Entity>";
        }


        /// <summary>
        /// Check if an Xpath path (with X filters included) points
        /// directly to an attribute of the parent entity (NOT child entity)
        /// </summary>
        /// <param name="oEntity">The parent (or root) entity</param>
        /// <param name="sPath">The xpath</param>
        /// <returns></returns>
        public static bool IsEMXPathAttribute(CEntity oEntity, string sPath)
        {
            // First resolve the last entity
            string sAttName = "";
            string sEntityPath = "";

            // Replace the "__" by "." to avoid problems with filtered userxpath
            sPath = sPath.Replace("__", ".");

            if (sPath.IndexOf(".") > 0)
            {
                // Filters are removed only when the path has a dot; the whole string is used as
                // the attribute name otherwise.
                sPath = getXPathWithoutFilter(sPath);

                if (sPath.Contains("."))
                {
                    sEntityPath = sPath.Substring(0, sPath.LastIndexOf("."));
                    sAttName = sPath.Substring(sPath.LastIndexOf(".") + 1);
                }
                else
                {
                    sEntityPath = "";
                    sAttName = sPath;
                }
            }
            else
            {
                sEntityPath = "";
                sAttName = sPath;
            }
            
            // Resolve the base entity
            CEntity baseEntity = GetEMEntityXPath(oEntity, sEntityPath);

            // Check if entity has the attribute
            return baseEntity.Attributes.Contains(sAttName);
        }

        /// <summary>
        /// Gets the xpath without filters ( filters are those that are between "[" and "]").
        /// </summary>
        /// <param name="xPath">The xpath.</param>
        /// <returns>Xpath without filters.</returns>
        private static string getXPathWithoutFilter(string xPath)
        {
            // Each pass cuts from the first "[" to the first "]", so the brackets must not be
            // nested.
            int ind = xPath.IndexOf('[');
            while (ind != -1)
            {
                int ind1 = xPath.IndexOf(']');
                xPath = xPath.Substring(0, ind) + xPath.Substring(ind1 + 1, xPath.Length - ind1 - 1);
                ind = xPath.IndexOf('[');
            }
            return xPath;
        }

        /// <summary>
        /// Gets the selected fact in Xpath with empty filters.
        /// </summary>
        /// <param name="xpathSplited">The Xpath splited by '.' character</param>
        /// <param name="position">Current position in array of Xpath splited</param>
        /// <param name="oEnt">Base Entity</param>
        /// <returns>Fact inside Entity</returns>
        private static CFact GetFactFromEntity(string[] xpathSplited, int position, ref CEntity oEnt)
        {
            CFact retVal = null;
            try
            {
                string currentXpath = xpathSplited[position];
                if (currentXpath.IndexOf("[", StringComparison.Ordinal) >= 0)
                {
                    currentXpath = currentXpath.Substring(0, currentXpath.IndexOf("[", StringComparison.Ordinal));
                }
                CFact fact = null;
                if (oEnt.Facts.Contains(currentXpath))
                {
                    //Obtengo el Fact
                    fact = oEnt.Facts[currentXpath];
                    //Se cambia la entidad fuente al siguiente step del xpath
                    oEnt = CEntityManager.GetEntity(fact.RightEntity.Id);
                    // The fact is returned only when this is the last step; on earlier steps only
                    // oEnt moves.
                    if (position == xpathSplited.Length - 1)
                    {
                        //En el ultimo stage recupero el fact
                        retVal = fact;
                    }
                }
            }
            catch (Exception)
            {
                // Uses the step text with brackets, so for "Fact[..]" this also throws and the
                // exception reaches the caller.
                oEnt = CEntityManager.GetEntity(oEnt.Facts[xpathSplited[position]].RightEntity.Id);
            }
            return retVal;
        }
	}
}
