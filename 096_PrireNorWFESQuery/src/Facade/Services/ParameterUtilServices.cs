/*
 * Parses and checks the query parameter names and paths used by query forms, and finds the column
 * header to show for a parameter. GetQueryParamInfoFromName turns a prefix and name into a path
 * plus a range type and search type. GetColumnHeaderFromPathAttribute takes that result, resolves
 * the path to an attribute id through GetQueryParamAttribFromPath, and then tries three sources
 * for a header in order: the form's renders, the attribute's renders, then customized result
 * columns. The two HasQueryValues methods filter request keys, and the isValidPrefix overloads
 * decide when a name already carries its prefix.
 */
using System;
using System.Data;
using System.Xml;

using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;

using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query.Facade.Services
{
    /// <summary>
    /// The container keeps one shared instance, so this class holds no per-call fields, and every
    /// method works only from its arguments and lookups.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ParameterUtilServices : IParameterUtilServices
    {
        public QueryParamInfo GetQueryParamInfoFromName(string sPrefix, string sName)
        {
            QueryParamInfo stQueryParamInfo;
            stQueryParamInfo = new QueryParamInfo();
            // If isValidPrefix says the name already carries a known prefix or keyword, it is used
            // as is; otherwise the prefix is put in front. Example: name "FROM.factDate" is kept
            // unchanged for any prefix.
            stQueryParamInfo.sPath = isValidPrefix(sPrefix, sName) ? sName : sPrefix + sName;
            // Replace removes every "JSD_" in the path, not only the leading one.
            stQueryParamInfo.sPath = stQueryParamInfo.sPath.StartsWith("JSD_")? 
                stQueryParamInfo.sPath.Replace("JSD_", String.Empty) : stQueryParamInfo.sPath;
            // These defaults remain when no range or search keyword leads the path.
            stQueryParamInfo.sRangeType = "NONE";
            stQueryParamInfo.sSearchType = "EXACT";
            /*
            * la instrucción de salida utiliza un convenio de sintaxis que permite definir parámetros 
            * especiales para una lista de resultados.
            * FROM/TO indica que el parámetro se usará como un rango. Por ejemplo FROM.factExpDeadLine.
            * APPROX indica que la búsqueda debe ser aproximada, es decir, debe contener un prefijo 
            * y/o sufijo. Por ejemplo EXACT.UnAtributoTexto.ProyectName
            */
            int i = 0;
            // The split is taken once from the path as it stands here. Each keyword that is
            // matched cuts its own text and dot from the front of sPath, so the segments and the
            // path stay in step.
            foreach (string sElement in stQueryParamInfo.sPath.Split(new char[] { '.' }))
            {
                // Keywords match in any case and are stored upper-cased. Only the first two
                // segments are examined. Example: "from.exact.factDate" gives range type "FROM",
                // search type "EXACT" and path "factDate".
                string sUpperElement = sElement.ToUpper();
                //Verificación para rangos (antes de la entidad o el Id solamente)
                if (i > 1)
                {
                    break;
                }
                // A second range keyword in the first two segments overwrites the first, and so
                // does a second search keyword.
                if (sUpperElement == "FROM" ||
                    sUpperElement == "TO")
                {
                    stQueryParamInfo.sRangeType = sUpperElement;
                    stQueryParamInfo.sPath = stQueryParamInfo.sPath.Substring(sElement.Length + 1);
                }
                else if (sUpperElement == "EXACT" ||
                    sUpperElement == "APPROX" ||
                    sUpperElement == "WILDCARD" ||
                    sUpperElement == "NOTEXACT" ||
                    sUpperElement == "NOTEXACTORNULL")
                {
                    stQueryParamInfo.sSearchType = sUpperElement;
                    stQueryParamInfo.sPath = stQueryParamInfo.sPath.Substring(sElement.Length + 1);
                }
                else
                {
                    // The first segment that is not a keyword ends the scan, so keywords are
                    // recognized only at the front of the path.
                    break;
                }
                i++;
            }
            return stQueryParamInfo;
        }

        /// <summary>
        /// Determines if the query contains any values that should be considered as parameters.
        /// </summary>
        public bool HasQueryValues(string sKey, string[] arrsValues)
        {
            // Array.BinarySearch only works on a sorted array, so this list must stay in ascending
            // order when keys are added.
            string[] knownPostKeys = new string[] { "btnSave", "btnSearch", "orden", "pag", "searchAllUsers", "x2xl" };
            // The key is skipped when UtilCommons.IsNull reports it null, when it is a known
            // form-control key, or when it begins with "h_", "_ct" or "sv_". The length checks
            // keep Substring from running on keys that are too short.
            if (UtilCommons.IsNull(sKey) == false && Array.BinarySearch<string>(knownPostKeys, sKey) < 0 &&
                arrsValues != null &&
                 (sKey.Length < 2 || sKey.Length >= 2 && sKey.Substring(0, 2) != "h_") &&
                 (sKey.Length < 3 || sKey.Length >= 3 && sKey.Substring(0, 3) != "_ct") &&
                 (sKey.Length < 3 || sKey.Length >= 3 && sKey.Substring(0, 3) != "sv_"))
            {
                // At least one value must be non-null and not made only of whitespace; an empty
                // array gives false.
                foreach (var sValue in arrsValues)
                {
                    if (sValue != null && sValue.Trim().Length > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if the query contains any empty values that should be considered as parameters.
        /// </summary>
        public bool HasEmptyQueryValues(string sKey, string[] arrsValues)
        {
            // The list has no "searchAllUsers", so that key counts here but not in HasQueryValues.
            // It must also stay sorted for BinarySearch.
            string[] knownPostKeys = new string[] { "btnSave", "btnSearch", "orden", "pag", "x2xl" };
            if (UtilCommons.IsNull(sKey) == false && Array.BinarySearch<string>(knownPostKeys, sKey) < 0 &&
                arrsValues != null &&
                 (sKey.Length < 2 || sKey.Length >= 2 && sKey.Substring(0, 2) != "h_") &&
                 (sKey.Length < 3 || sKey.Length >= 3 && sKey.Substring(0, 3) != "_ct") &&
                 (sKey.Length < 3 || sKey.Length >= 3 && sKey.Substring(0, 3) != "sv_"))
            {
                // Unlike HasQueryValues, the values are not examined: any key that passes the
                // filter with a non-null array gives true, even if every value is blank.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the path one segment at a time from the root entity and returns the id of the
        /// attribute named by the last segment.
        /// </summary>
        public int GetQueryParamAttribFromPath(string sPath, int idRootEntity)
        {
            CEntity entRoot = CEntityManager.GetEntity(idRootEntity);
            string[] splitedArray = sPath.Split('.');
            int counter = 0;
            foreach (string sItem in splitedArray)
            {
                counter++;
                object sItemSuper;
                // At each step the name is looked up in the entity's attributes, then in its
                // user-associated attributes, then in its facts; the first match wins.
                if (entRoot.Attributes.ContainsKey(sItem))
                    sItemSuper = entRoot.Attributes[sItem];
                else if (entRoot.AttributesAssociatedUser.ContainsKey(sItem))
                    sItemSuper = entRoot.AttributesAssociatedUser[sItem];
                else if (entRoot.Facts.ContainsKey(sItem))
                    sItemSuper = entRoot.Facts[sItem];
                else
                {
                    // A segment found in none of the three collections ends the walk with an
                    // invalid-path error that names the root entity and the full path.
                    throw new CWIQueryException(PrireNor.Defs.BaseApplicationException.ENumberError.CWorkItemQueryInvalidPath,
                            string.Format(CResources.GetResourceString("CWorkItemQuery_InvalidPath",
                            "Invalid path for query form render"),
                                CEntityManager.GetEntity(idRootEntity).Name, sPath));
                }
                // The last segment must resolve to a CAttribute; a fact there throws instead of
                // returning an id. Example: "owner.name" follows attribute "owner" to its related
                // entity and then returns the Id of "name" on that entity.
                if (counter == splitedArray.Length)
                {
                    if (sItemSuper is CAttribute)
                        return ((CAttribute)sItemSuper).Id;
                    else
                        throw new CWIQueryException(Defs.BaseApplicationException.ENumberError.CWorkItemQueryPathEndCannotBeFact,
                            string.Format(CResources.GetResourceString("CWorkItemQuery_PathEndCannotBeFact",
                                "Path End Cannot Be Fact"), CEntityManager.GetEntity(idRootEntity).Name, sPath));
                }
                else
                    if (sItemSuper is CAttribute)
                    entRoot = ((CAttribute)sItemSuper).RelatedEntity;
                else
                    entRoot = ((CFact)sItemSuper).RightEntity;
            }
            return -1;
        }

        /// <summary>
        /// Determines if the attribute has a valid prefix.
        /// </summary>
        public bool IsAttributeWithValidPrefix(string prefix, string path, int idRootEntity)
        {
            // Only the ten prefixes accepted by isValidPrefix are checked; any other prefix
            // returns false.
            if (isValidPrefix(prefix))
            {
                CEntity rootEntity = null;
                string firstPathElement = path.Split('.')[0];

                // A root id of -1 means the root entity is found by the "appname" of the first row
                // of application data. If there are no rows, rootEntity stays null and the method
                // returns false.
                if (idRootEntity == -1)
                {
                    DataTable dtAppData = CApplicationUtils.GetApplicationData(-1);
                    if (dtAppData != null && dtAppData.Rows.Count > 0)
                        rootEntity = CEntityManager.GetEntity(dtAppData.Rows[0]["appname"].ToString());
                }
                else
                {
                    rootEntity = CEntityManager.GetEntity(idRootEntity);
                }

                // True only when the first path segment is not an attribute of the root, but the
                // prefixed segment is. Example: with prefix P and path "name.x", a root without
                // "name" but with "Pname" gives true.
                if (rootEntity != null && !rootEntity.Attributes.Contains(firstPathElement))
                    return rootEntity.Attributes.Contains(prefix + firstPathElement);
            }
            return false;
        }

        /// <summary>
        /// Resolve the suffix where required, by multi-language needs.
        /// </summary>
        public string ResolveMultiLanguageSpecificColumn(Guid attrib, string displayName)
        {
            // The custom column facade is taken from the global service locator on each call
            // rather than kept in a field.
            var columnsFacade = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ICustomColumnFacade>.Service;

            return columnsFacade.ResolveMultiLanguageSpecificColumnDisplayName(attrib, displayName);
        }

        /// <summary>
        /// Get [Column Header] And [DisplayAttribName] From Path and Attribute
        /// </summary>
        /// <returns>Column header and display attrib in a tuple.</returns>
        public Tuple<string, string> GetColumnHeaderFromPathAttribute(QueryParamInfo stParamInfo, int idQueryForm, int idQueryFormEntity)
        {
            string sColumnHeader = null;
            string sDisplayAttribName = null;
            bool bRangeTypesMatches = false;

            // Get the resource Catalog lazily.
            var resourceCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;

            // The attribute id is resolved first; an invalid path, or one that ends on a fact,
            // throws here before any render is read.
            int idAttrib = this.GetQueryParamAttribFromPath(stParamInfo.sPath, idQueryFormEntity);

            //Establish Header and DisplayAttrib
            var queryCore = new PrireNor.WFES.Query.DA.CWorkItemQueryDA();

            //Obtengo los renders disponibles para el formulario de forma directa
            var dtRender = queryCore.GetRendersForForm(idQueryForm);
            // First source: the renders of the query form itself. A row matches when its idAttrib
            // equals the resolved id and its XPath equals the parameter path, ignoring case.
            if (dtRender.Rows.Count > 0)
            {
                // Al parecer los parámetros filtros tienen siempre el atributo correcto para usar el Header y el DisplayAttrib
                // buscados, por lo que no es necesario consultar el path, ni tampoco el DisplayAttrib.
                string sAux;
                foreach (DataRow drAttr in dtRender.Rows)
                {
                    if (!UtilCommons.IsNull(drAttr["idAttrib"]))
                    {
                        sAux = UtilCommons.NullToString(drAttr["XPath"], "");
                        if (Convert.ToInt32(drAttr["idAttrib"]) == idAttrib && sAux.Length > 0 && string.Compare(sAux, stParamInfo.sPath, true) == 0)
                        {
                            if (UtilCommons.NullToString(drAttr["rdrXML"], "") != string.Empty)
                            {
                                var xmlDoc = new XmlDocument();
                                // With XmlResolver set to null, the render XML is parsed without
                                // fetching any external resources it refers to.
                                xmlDoc.XmlResolver = null;
                                xmlDoc.InnerXml = drAttr["rdrXML"].ToString();
                                var xmlNode = xmlDoc.SelectSingleNode("RENDER/RangeType");
                                // A RangeType other than "NONE" (checked in any case) must equal
                                // the parameter's upper-cased range type exactly. A missing node,
                                // a "NONE" node or an empty rdrXML accepts any range type.
                                // Example: RangeType "FROM" matches only parameters parsed from
                                // "FROM.…".
                                if (xmlNode != null && xmlNode.InnerText.ToUpper() != "NONE")
                                {
                                    if (stParamInfo.sRangeType == xmlNode.InnerText)
                                        bRangeTypesMatches = true;
                                }
                                else
                                {
                                    bRangeTypesMatches = true;
                                }
                            }
                            else
                            {
                                bRangeTypesMatches = true;
                            }
                            if (bRangeTypesMatches)
                            {
                                // The render's own display name takes precedence over the
                                // attribute's display name; either one is localized through the
                                // resource catalog.
                                if (!UtilCommons.IsEmpty(drAttr["rdrDisplayName"]))
                                    sColumnHeader = resourceCatalog.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(drAttr["idRender"]), drAttr["rdrDisplayName"].ToString());
                                else
                                    sColumnHeader = resourceCatalog.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(drAttr["idAttrib"]), UtilCommons.NullToString(drAttr["attribDisplayName"], ""));
                                // A match in the form's renders returns at once, even if the
                                // display attribute name is empty, and the later sources are
                                // skipped.
                                sDisplayAttribName = UtilCommons.NullToString(drAttr["DisplayAttribName"], "");

                                //Si encontró render en xml devolverá sDisplayAttribName aunque sea vacio, si no busca en metadata
                                return Tuple.Create(sColumnHeader, sDisplayAttribName);
                            }
                        }
                    }
                }
            }

            // Si no se encontro el render, intenta usar el alterno.
            dtRender = queryCore.GetRendersForAttrib(idAttrib, (stParamInfo.sRangeType == "NONE" && stParamInfo.sSearchType == "EXACT"));
            // Second source: renders defined for the attribute. The flag passed to
            // GetRendersForAttrib is true only for a plain parameter, with range "NONE" and search
            // "EXACT".
            bool attrTemplateFound = false;
            if (dtRender.Rows.Count > 0)
            {
                foreach (DataRow drTemplate in dtRender.Rows)
                {
                    // The template is "AttribName.DisplayAttribName", or just "AttribName" when
                    // there is no display attribute, or empty when AttribName is null.
                    string template = "";
                    if (!UtilCommons.IsNull(drTemplate["AttribName"]))
                    {
                        template = drTemplate["AttribName"].ToString();
                        if (!UtilCommons.IsNull(drTemplate["DisplayAttribName"]))
                            template = template + "." + drTemplate["DisplayAttribName"].ToString();
                    }
                    int idParentForm = Convert.ToInt32(drTemplate["idForm"]);
                    // GetPathFromRender may rewrite the template by reference for this form and
                    // must return true. The row then matches when the parameter path equals the
                    // template, or the path plus "." and the display attribute equals it, ignoring
                    // case. Only the first match is used.
                    if (queryCore.GetPathFromRender(ref template, idParentForm, idQueryForm) &&
                        (stParamInfo.sPath.ToLower() == template.ToLower() || stParamInfo.sPath.ToLower() + "." + UtilCommons.NullToString(drTemplate["DisplayAttribName"], "").ToLower() == template.ToLower()))
                    {
                        if (!UtilCommons.IsEmpty(drTemplate["rdrDisplayName"]))
                            sColumnHeader = resourceCatalog.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(drTemplate["idRender"]), drTemplate["rdrDisplayName"].ToString());
                        else
                            sColumnHeader = resourceCatalog.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(drTemplate["idAttrib"]), UtilCommons.NullToString(drTemplate["attribDisplayName"], ""));
                        sDisplayAttribName = UtilCommons.NullToString(drTemplate["DisplayAttribName"], "");
                        attrTemplateFound = true;
                        break;
                    }
                }
            }

            // Intenta usar también las columnas personalizadas.
            var dtRenderCustomizedColumns = queryCore.GetCustomizedColumnssForAttrib(idAttrib);
            // Third source: customized result columns. These are queried even when an attribute
            // render matched, and a match here overwrites that header and display attribute name.
            if (dtRenderCustomizedColumns.Rows.Count > 0)
            {
                // Al parecer los parámetros filtros tienen siempre el atributo correcto para usar el Header y el DisplayAttrib
                // buscados, por lo que no es necesario consultar el path, ni tampoco el DisplayAttrib.
                string sAux;
                foreach (DataRow drAttr in dtRenderCustomizedColumns.Rows)
                {
                    if (!UtilCommons.IsNull(drAttr["idAttribute"]))
                    {
                        sAux = UtilCommons.NullToString(drAttr["custResultColumnPath"], "");
                        // A column matches when its idAttribute equals the resolved id and its
                        // custResultColumnPath equals the parameter path, ignoring case.
                        if (Convert.ToInt32(drAttr["idAttribute"]) == idAttrib && sAux.Length > 0 && string.Compare(sAux, stParamInfo.sPath, true) == 0)
                        {
                            if (!UtilCommons.IsEmpty(drAttr["custResultColumnDisplayName"]))
                                sColumnHeader = resourceCatalog.GetStringMetadata(eMetadataType.CUSTOMIZEDRESULTCOLUMN, "custResultColumnDisplayName", Convert.ToInt32(drAttr["idCustomizedResultColumn"]), drAttr["custResultColumnDisplayName"].ToString());
                            else
                                sColumnHeader = resourceCatalog.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(drAttr["idAttrib"]), UtilCommons.NullToString(drAttr["attribDisplayName"], ""));
                            sDisplayAttribName = UtilCommons.NullToString(drAttr["DisplayAttribName"], "");
                            attrTemplateFound = true;
                            break;
                        }
                    }
                }
            }

            // If none of the three sources matched, no header can be produced and the method
            // throws with the parameter path.
            if (!attrTemplateFound)
            {
                // No se encontro el render y no es posible continuar.
                throw new ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CQuery_RenderNotFound",
                    "Query - Render associated with query parameter not found. Render path: {0}"), stParamInfo.sPath));
            }

            // Resultado exitoso, retorna los resultados del render en conjunto con el DisplayAttributeName.
            return Tuple.Create(sColumnHeader, sDisplayAttribName);
        }

        // Private method to determine if two matches prefix with name.
        private static bool isValidPrefix(string sPrefix, string name)
        {
            // Returns true when the name should be used without adding the prefix. For a dotted
            // name, the text before the first dot is sPfx and the rest is sName; an undotted name
            // is tested whole.
            bool result = false;

            if (name.Contains("."))
            {
                string sPfx = name.Substring(0, name.IndexOf("."));
                string sName = name.Substring(name.IndexOf(".") + 1);

                // True for the entity, fact, hidden and internal prefixes, and for the five sort,
                // join-search, output and search-list prefixes. It is also true whenever sPfx is
                // "APPROX", "FROM" or "TO", whatever the prefix. The internal-output prefix passes
                // only when sName is one of the listed system fields, matched case-sensitively,
                // and sPfx is "EXACT". Example: internal output with "EXACT.IDCASE" is true, but
                // with "APPROX.foo" it is true only because of "APPROX".
                if (sPrefix == MagicFormDefs.pfxEntity ||
                    sPrefix == MagicFormDefs.pfxFact ||
                    sPrefix == MagicFormDefs.pfxHidden ||
                    sPrefix == MagicFormDefs.pfxInternal ||
                    (sPrefix == MagicFormDefs.pfxInternalOutput
                    && (sName == "IDCASE"
                       || sName == "RADNUMBER"
                       || sName == "IDWFCLASS"
                       || sName == "PROCESSSTATE"
                       || sName == "TASKSTATE"
                       || sName == "CREATIONDATE"
                       || sName == "EXPIRYDATE"
                       || sName == "EXPIREDDAYS"
                       || sName == "EXTENDEDEXPIRYDATE"
                       || sName == "TASKCREATIONDATE"
                       || sName == "SOLUTIONDATE"

                       || sName == "IDAPPLICATION"
                       || sName == "IDCATEGORY"
                       || sName == "IDTASK"
                       || sName == "IDTASK_ID"
                       || sName == "IDPREVTASK"
                       || sName == "IDUSER"
                       || sName == "USERLOGINNAME"
                       || sName == "USERFULLNAME"
                       || sName == "USERPOSITION"
                       || sName == "USERROLE"
                       || sName == "USERSKILL"
                       || sName == "USERLOCATION"
                       || sName == "USERLOCATIONS"
                       || sName == "IDCREATOR"
                       || sName == "CREATORLOGINNAME"
                       || sName == "CREATORFULLNAME"
                       || sName == "CREATORPOSITION"
                       || sName == "IDPREVASSIGNED"
                       || sName == "PREVASSIGNEDLOGINNAME"
                       || sName == "PREVASSIGNEDFULLNAME"
                       || sName == "PREVASSIGNEDPOSITION"
                       || sName == "USERS"
                       || sName == "WISOLUTIONDATE"

                       || sName == "TASKTYPES"
                       || sName == "ANCESTORPATH"
                       || sName == "ORGANIZATION"

                       || sName == "IDWORKITEM"
                       || sName == "ATRISKTIMEMIN"

                       || sName == "GUIDADHOCPROCESS"
                       || sName == "GUIDADHOCTASK"
                       || sName == "ALLRESULTS")
                        && sPfx == "EXACT")
                    || (sPfx == "APPROX" ||
                    sPfx == "FROM" ||
                    sPfx == "TO" ||
                    sPrefix == MagicFormDefs.pfxInternalSort ||
                    sPrefix == MagicFormDefs.pfxJoinSrch ||
                    sPrefix == MagicFormDefs.pfxOutput ||
                    sPrefix == MagicFormDefs.pfxSearchList ||
                    sPrefix == MagicFormDefs.pfxSort))
                {
                    result = true;
                }

            }
            else if (sPrefix == MagicFormDefs.pfxEntity ||
                    sPrefix == MagicFormDefs.pfxFact ||
                    sPrefix == MagicFormDefs.pfxHidden ||
                    sPrefix == MagicFormDefs.pfxInternal ||
                    (sPrefix == MagicFormDefs.pfxInternalOutput
                    && (name == "IDCASE"
                       || name == "RADNUMBER"
                       || name == "IDWFCLASS"
                       || name == "PROCESSSTATE"
                       || name == "TASKSTATE"
                       || name == "CREATIONDATE"
                       || name == "EXPIRYDATE"
                       || name == "EXPIREDDAYS"
                       || name == "EXTENDEDEXPIRYDATE"
                       || name == "TASKCREATIONDATE"
                       || name == "SOLUTIONDATE"

                       || name == "IDAPPLICATION"
                       || name == "IDCATEGORY"
                       || name == "IDTASK"
                       || name == "IDTASK_ID"
                       || name == "IDPREVTASK"
                       || name == "IDUSER"
                       || name == "USERLOGINNAME"
                       || name == "USERFULLNAME"
                       || name == "USERPOSITION"
                       || name == "USERROLE"
                        || name == "USERSKILL"
                       || name == "USERLOCATION"
                       || name == "USERLOCATIONS"
                       || name == "IDCREATOR"
                       || name == "CREATORLOGINNAME"
                       || name == "CREATORFULLNAME"
                       || name == "CREATORPOSITION"
                       || name == "IDPREVASSIGNED"
                       || name == "PREVASSIGNEDLOGINNAME"
                       || name == "PREVASSIGNEDFULLNAME"
                       || name == "PREVASSIGNEDPOSITION"
                       || name == "USERS"
                       || name == "WISOLUTIONDATE"

                       || name == "TASKTYPES"
                       || name == "ANCESTORPATH"
                       || name == "ORGANIZATION"

                       || name == "IDWORKITEM"
                       || name == "ATRISKTIMEMIN"

                       || name == "GUIDADHOCPROCESS"
                       || name == "GUIDADHOCTASK"
                       || name == "ALLRESULTS")
                    ||
                    sPrefix == MagicFormDefs.pfxInternalSort ||
                    sPrefix == MagicFormDefs.pfxJoinSrch ||
                    sPrefix == MagicFormDefs.pfxOutput ||
                    sPrefix == MagicFormDefs.pfxSearchList ||
                    sPrefix == MagicFormDefs.pfxSort))
            {
                result = true;
            }
            return result;
        }
        // Private method to determine if a prefix is valid.
        private static bool isValidPrefix(string sPrefix)
        {
            // Accepts exactly the ten MagicFormDefs prefixes, with no check on the name.
            return sPrefix == MagicFormDefs.pfxEntity ||
                    sPrefix == MagicFormDefs.pfxFact ||
                    sPrefix == MagicFormDefs.pfxHidden ||
                    sPrefix == MagicFormDefs.pfxInternal ||
                    sPrefix == MagicFormDefs.pfxInternalOutput ||
                    sPrefix == MagicFormDefs.pfxInternalSort ||
                    sPrefix == MagicFormDefs.pfxJoinSrch ||
                    sPrefix == MagicFormDefs.pfxOutput ||
                    sPrefix == MagicFormDefs.pfxSearchList ||
                    sPrefix == MagicFormDefs.pfxSort;
        }
    }
}
