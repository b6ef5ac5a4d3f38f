/*
 * Builds a LetterRequestInfo from an HTTP request's query string and, when a work item is given,
 * completes it from the case's workflow process. GetLetterRequestInfo parses the parameters and
 * calls UpdateCaseInfo, which resolves scope, workflow class, entity, key, letter and attribute.
 * Explicit query values then override what was resolved. UpdateCaseInfo does its work inside an
 * operation cache that is registered at its start and released in its finally block.
 */
namespace PrireNor.UI.WFBiz
{
    using System;

    using PrireNor.Cache;
    using PrireNor.Defs;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.EntityManager;
    using PrireNor.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.PAL.historylog;
    using PrireNor.PAL.Util;
    using PrireNor.PALII;
    using PrireNor.UI.WFBase;
    using PrireNor.WFES;

    /// <summary>
    /// LetterRequestInfoAssembler
    /// </summary>
    public class LetterRequestInfoAssembler
    {
        /// <summary>
        /// Update Case with the additional info
        /// </summary>
        /// <param name="requestInfo">The request</param>
        /// <returns>A case letter info</returns>
        public static LetterRequestInfo UpdateCaseInfo(LetterRequestInfo requestInfo)
        {
            // The finally block unregisters the operation cache even when process loading, xpath
            // resolution or a conversion throws.
            try
            {
                CCacheManager.RegisterOperationCache();
                // When the request carried no idCase, IdCase is still 0 here.
                CProcess process = CProcessManager.getProcessInstance(null, requestInfo.IdCase);
                bool isScopeable = process.ProcessDefinition.SupportsScopes;
                IScopeable scope = null;
                // A positive work item id takes that work item's scope; zero or less falls back to
                // the case-wide scope.
                if (requestInfo.IdWorkitem > 0)
                {
                    scope = process.getWorkItemById(requestInfo.IdWorkitem).Scope;
                }
                else
                {
                    scope = process.caseScope;
                }

                requestInfo.IdScope = scope.Id;
                requestInfo.Scope = scope;

                // Determina si el idcase es scopeable
                requestInfo.ScopeEnabled = isScopeable;
                requestInfo.IdWFClass = process.ProcessDefinition.WorkflowClassId;
                string xPathEntity = requestInfo.Xpath;
                // Strips the last dotted segment to get the path of the entity that owns the
                // attribute, e.g. "Case.Customer.Letter" becomes "Case.Customer"; a path with no
                // dot is used whole. Xpath must be non-null here.
                int lastDot = xPathEntity.LastIndexOf(".");
                if (lastDot > -1)
                {
                    xPathEntity = xPathEntity.Substring(0, lastDot);
                }

                // Attribute metadata is looked up from the full xpath, converted to metadata form,
                // against the process's application entity; its Id becomes IdAttrib below.
                var attribute = BACEntityManagerUtil.GetEMAttXPath(process.ApplicationEntity, BACEntityManagerUtil.convertXPathToMetadata(requestInfo.Xpath));

                // Entity, key and letter are resolved only for processes that support scopes;
                // otherwise they keep their defaults.
                if (isScopeable)
                {
                    var scopeEntity = (BaseEntity)scope.getXPath(xPathEntity);
                    // When the owning entity is not found in the scope, IdEntity and IdKey stay
                    // unchanged.
                    if (scopeEntity != null)
                    {
                        requestInfo.IdEntity = scopeEntity.getIdEnt();
                        requestInfo.IdKey = Convert.ToInt32(scopeEntity.getId());
                    }

                    // Si es una carta obtiene la informacion asociada a la carta
                    if (attribute.AttributeType.AttributeType == Prirenor.DA.Defs.EAttributeType.Letter)
                    {
                        var value = scope.getXPath(requestInfo.Xpath);
                        // An uploaded letter record yields its template id; any other non-null
                        // value must convert to an int, or Convert throws.
                        if (value is LetterUploadRecord)
                        {
                            requestInfo.IdLetter = (value as LetterUploadRecord).idTemplate;
                        }
                        else if (value != null)
                        {
                            requestInfo.IdLetter = Convert.ToInt32(value);
                        }
                    }
                }

                requestInfo.IdAttrib = attribute.Id;

                // The history log is serialized before the finally block releases the operation
                // cache.
                HistoryLogManager.serialize();
            }
            finally
            {
                // Forget about cache
                CCacheManager.UnregisterOperationCache();
            }

            return requestInfo;
        }

        /// <summary>
        /// Gets the letter request info.
        /// </summary>
        /// <param name="httpRequest">The HTTP request.</param>
        /// <returns>
        /// The letter reques info
        /// </returns>
        public static LetterRequestInfo GetLetterRequestInfo(IHttpRequest httpRequest)
        {
            // Numeric fields stay 0 and GenerateAlways stays false when their query parameters are
            // missing or empty.
            var letterRequestInfo = new LetterRequestInfo();

            // Get parameters from request
            string xPath = httpRequest.QueryString["xPath"];
            string fileName = httpRequest.QueryString["FileName"];
            string strIdCase = httpRequest.QueryString["idCase"];
            string strIdWorkitem = httpRequest.QueryString["idWorkItem"];
            string strIdEntity = httpRequest.QueryString["idEntity"];
            string strIdKey = httpRequest.QueryString["idKey"];
            string strIdAttrib = httpRequest.QueryString["idAttrib"];
            string strIdLetter = httpRequest.QueryString["idLetter"];
            string strGenerateAlways = httpRequest.QueryString["GenerateAlways"];

            // Update object with the required parameters
            letterRequestInfo.FileName = fileName;
            letterRequestInfo.Xpath = xPath;

            // Non mandatory parameters
            if (strIdCase != null && strIdCase.Length > 0)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
                // outside the int range; the same holds for the other numeric parameters.
                letterRequestInfo.IdCase = Convert.ToInt32(strIdCase);
            }

            if (strIdWorkitem != null && strIdWorkitem.Length > 0)
            {
                // Only a request with a work item triggers the process lookup, which uses the
                // idCase parsed just above.
                letterRequestInfo.IdWorkitem = Convert.ToInt64(strIdWorkitem);

                // We need additional processing to get the scope
                letterRequestInfo = LetterRequestInfoAssembler.UpdateCaseInfo(letterRequestInfo);
            }

            // These checks run after UpdateCaseInfo, so an explicit idEntity, idKey, idLetter or
            // idAttrib overrides the value resolved from the process.
            if (strIdEntity != null && strIdEntity.Length > 0)
            {
                letterRequestInfo.IdEntity = Convert.ToInt32(strIdEntity);
            }

            if (strIdKey != null && strIdKey.Length > 0)
            {
                letterRequestInfo.IdKey = Convert.ToInt32(strIdKey);
            }

            // Optional parameters
            if (strIdLetter != null && strIdLetter.Length > 0)
            {
                letterRequestInfo.IdLetter = Convert.ToInt32(strIdLetter);
            }

            if (strIdAttrib != null && strIdAttrib.Length > 0)
            {
                letterRequestInfo.IdAttrib = Convert.ToInt32(strIdAttrib);
            }

            if (strGenerateAlways != null && strGenerateAlways.Length > 0)
            {
                // Only the exact text "0" gives false; any other non-empty value, such as "1" or
                // "false", gives true.
                letterRequestInfo.GenerateAlways = strGenerateAlways == "0" ? false : true;
            }

            return letterRequestInfo;
        }
    }
}
