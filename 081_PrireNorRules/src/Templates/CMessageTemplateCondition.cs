/*
 * Message template condition that, when its actions run, resolves recipient, CC, BCC and sender
 * addresses and sends a formatted mail. Recipients come from the assignee mail or the condition's
 * xPath, from the binding XPath with <...> placeholders resolved against the related binding's
 * current scope, or finally from a "To" vocabulary parameter. If none is found, nothing is sent.
 * Address lists are normalised to comma-separated strings without brackets or spaces. Body and
 * subject are resolved by MessageTemplateUtils, rooted at an entity-context xPath in fact mode.
 * Reflection helpers can also build and send mails through types in the WFES assembly.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using Prirenor.Trace;
using PrireNor.Defs.Templates;
using PrireNor.PAL;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;

using Prirenor.BusinessEntities.Rules.Policies;

using Prirenor.DataServices.Rules.Policies;

using Prirenor.Injection;
using System.IO;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.Rules.Templates.Utils;
using Prirenor.Metadata.MessageTemplate;
using Prirenor.MD.BusinessLogic;

namespace PrireNor.Rules.Templates
{
    /// <summary>
    /// A message template condition wrapper
    /// </summary>
    public class CMessageTemplateCondition : CTemplateCondition
    {

        /// <summary>
        /// Owning binding; it supplies the scope for placeholder resolution, the binding VO, the
        /// base entity id and the current assignee mail.
        /// </summary>
        private CMessageTemplateBinding _relatedbinding;

        // Containts the BO initial data (xPath, culture, etc)
        protected VirtualVocabularyData destinationData;
        
        #region Constructors

        /// <summary>
        /// destinationData may be null; executeActions then skips building the fact-mode context.
        /// </summary>
        public CMessageTemplateCondition(MessageTemplateConditionVO messageTemplateCondition, string xPath, VirtualVocabularyData destinationData, CMessageTemplateBinding relatedBinding)
            : base(messageTemplateCondition, xPath)
        {
            this.destinationData = destinationData;
            _relatedbinding = relatedBinding;
        }
        #endregion

        private string BuildMissingAddressesForToField(string addressesText)
        {
            string retVal = "";
            
            if (string.IsNullOrEmpty(addressesText))
                return retVal;
            
            string ToText = addressesText;
            string[] items = ToText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length > 0)
            {
                bool valueadded = false;
                for (int iConter = 0; iConter < items.Length; iConter++)
                {
                    // Only items containing '<' are treated as xPaths, and every angle bracket is
                    // stripped before the lookup.
                    if (items[iConter].Contains("<"))
                    {
                        items[iConter] = items[iConter].Replace("<", "").Replace(">", "");
                        object resultobject = _relatedbinding.CurrentScope.getXPath(items[iConter]);
                        // If retrieved a list
                        if (resultobject is PrirenorArrayList)
                        {
                            // List results add each element separately; continue then skips the
                            // single-value append below.
                            foreach (object arrayItem in (ArrayList)(PrirenorArrayList)resultobject)
                            {
                                AddEmailToList(arrayItem, ref valueadded, ref retVal);
                            }
                            continue;
                        }

                        AddEmailToList(resultobject, ref valueadded, ref retVal);
                    }
                    else
                    {
                        // Literal addresses are appended unchanged, with a comma only if something
                        // was already added.
                        if (valueadded)
                            retVal += ",";

                        retVal += items[iConter];
                        valueadded = true;
                    }


                }
            }
            // Resolved values may themselves contain ';', which becomes ','. Spaces are removed
            // everywhere, including inside values.
            retVal = retVal.Replace(";;", ",").Replace(",,", ",").Replace(";", ",").Replace(" ", "");
            while (retVal.EndsWith(","))
            {
                retVal = retVal.Remove(retVal.Length - 1, 1);
            }

            return retVal;
        }

        /// <summary>
        /// Skips null, empty and "[]" string forms. valueadded is shared with the caller across
        /// items, so a separator is only added after the first real value.
        /// </summary>
        private void AddEmailToList(object resultobject, ref bool valueadded, ref string retval)
        {
            if (resultobject != null
                && resultobject.ToString() != string.Empty
                && resultobject.ToString() != "[]")
            {
                if (valueadded)
                    retval = retval + ",";

                retval = retval + resultobject.ToString();
                valueadded = true;
            }
        }


        /// <summary>
        /// Returns without sending when no recipient is found. CC, BCC and From pass through the
        /// same placeholder resolution as the binding XPath.
        /// </summary>
        protected override void executeActions(CVocabulary vocabulary, PolicyLogger logger)
        {
            //Gets the message templates configurations
            MessageTemplateConditionVO messageTemplateCondition = templateCondition as MessageTemplateConditionVO;
            MessageTemplateBindingVO bindingVO = (MessageTemplateBindingVO)_relatedbinding.TemplateBinding;
            string sRecipients = GetMail(vocabulary, bindingVO);

            if (String.IsNullOrEmpty(sRecipients))
                return;

            string sCC = BuildMissingAddressesForToField(bindingVO.CC);
            string sBCC = BuildMissingAddressesForToField(bindingVO.BCC);
            string sFrom = BuildMissingAddressesForToField(bindingVO.From);

            sRecipients = sRecipients.Replace("[", "").Replace("]", "").Replace(",,", ",");
            sCC = sCC.Replace("[", "").Replace("]", "").Replace(",,", ",");
            sBCC = sBCC.Replace("[", "").Replace("]", "").Replace(",,", ",");
            sFrom = sFrom.Replace("[", "").Replace("]", "").Replace(",,", ",");

            // The assignee is added to CC only when the binding asks for it and the address is not
            // empty; a comma is inserted only if CC already has content.
            if (_relatedbinding.CurrentAssigneeEMail != string.Empty && bindingVO.CopyToCurrentAssignee)
            {
                if (sCC.Trim() != "")
                    sCC += ",";

                sCC += _relatedbinding.CurrentAssigneeEMail;
            }
            
            try
            {
                // If templateCondition is not a MessageTemplateConditionVO, the as-cast yields
                // null and no mail is sent.
                if (messageTemplateCondition != null)
                {
                    // Check if there is a body formater available
                    List<PrireNor.Web.Interfaces.Integration.Messaging.IBodyFormater> bodyFormaters = null;
                    // Body formatters come from the "BodyFormaters" vocabulary parameter; a
                    // missing key or a value of another type leaves an empty list.
                    if (vocabulary.Parameters.ContainsKey("BodyFormaters"))
                        bodyFormaters = vocabulary.Parameters["BodyFormaters"] as List<IBodyFormater>;
                    
                    if (bodyFormaters == null)
                        bodyFormaters = new List<IBodyFormater>();

                    int idBaseContext = messageTemplateCondition.Template.IdContextEntity;
                    string xPathRootFactContextMode = string.Empty;

                    // Check if we are in FactMode, so need to get the context xpath to resolve entities collection
                    // (Where id is needed to get the correct item from collection)
                    if (bindingVO.FactMode && idBaseContext != _relatedbinding.IdBaseEntity)
                    {
                        // Without destinationData the root xPath stays empty.
                        if (destinationData != null)
                            xPathRootFactContextMode = buildEntityContext(vocabulary, destinationData.VocabularyContext);
                    }

                    // Send mail
                    FormatAndSendMail(
                        sRecipients,
                        sCC,
                        sBCC,
                        sFrom,
                        messageTemplateCondition.Template.RTFCode,
                        messageTemplateCondition.Template.TemplateSubject,
                        messageTemplateCondition.Template.Culture,
                        (IXPathable)vocabulary.APIWorkitem,
                        null,
                        xPathRootFactContextMode,
                        bodyFormaters,
                        bindingVO.GridsData,
                        Guid.Parse(bindingVO.GUID)
                    );
                }
            }
            catch (Exception e)
            {

                // An exception with an inner exception is replaced by that inner one, so wrappers
                // such as TargetInvocationException surface their cause; any other exception is
                // rethrown as is.
                if (e.InnerException != null)
                    throw e.InnerException;
                else
                    throw;
            }
        }

        /// <summary>
        /// Loads PrireNor.WFES.dll from the resolved directory, finds CMailer.sendEmail by the
        /// runtime types of the arguments, and invokes it on a new instance.
        /// </summary>
        private void sendEmailFormatWI(string sRecipients, string sCC, string sBCC, int iTemplateId, string sRootEntityName, Object oSurrogateKey)
        {
            // Get WFES assembly
            string strBaseDirectory = string.Empty;
            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
            {
                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                {
                    strBaseDirectory = AppDomain.CurrentDomain.RelativeSearchPath;
                }
                else
                {
                    strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
                }
                    
            }
            else
            {
                strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            }

            System.Reflection.Assembly asmWFES = System.Reflection.Assembly.LoadFrom(
                    strBaseDirectory + Path.DirectorySeparatorChar + "PrireNor.WFES.dll");

            if (asmWFES != null)
            {
                // Define params		
                Type[] typParams = getTypeArray(new object[] {
                sRecipients, sCC, sBCC, iTemplateId, sRootEntityName, oSurrogateKey});

                // Invoke method		
                Type typ = asmWFES.GetType("PrireNor.WFES.Messaging.CMailer");
                System.Reflection.MethodInfo methodInfo = typ.GetMethod("sendEmail", typParams);

                // Create instance
                object mail = Activator.CreateInstance(typ);

                methodInfo.Invoke(mail, new Object[] {
                    sRecipients, sCC, sBCC, iTemplateId, sRootEntityName, oSurrogateKey});
            } // if assm								
        }

        /// <summary>
        /// Format and sends an email based on the input params and the content of the template
        /// </summary>
        /// <param name="sRecipients">Recipient list of the email</param>
        /// <param name="sCC">CC recipient list of the email</param>
        /// <param name="sBCC">BCC recipient list of the email</param>
        /// <param name="from">Sender of the email</param>
        /// <param name="body">Template body</param>
        /// <param name="subject">Template subject</param>
        /// <param name="culture">Template culture</param>
        /// <param name="apiWorkitem">Workitem where the template exist</param>
        /// <param name="oSurrogateKey">Persistence value where the template exist</param>
        /// <param name="xPathRootFactMode">xPath Root Fact Mode, when a collection is formated, this is needed</param>
        /// <param name="bodyFormaters"> Apply body formater for template, for example epiqueform template code format</param>
        private void FormatAndSendMail(
             string sRecipients,
             string sCC,
             string sBCC,
             string from,
             string body,
             string subject,
             string culture,
             IXPathable apiWorkitem,
             object oSurrogateKey,
             string xPathRootFactMode,
             List<IBodyFormater> bodyFormaters,
             List<GridMessageTemplate> gridsData,
             Guid messageTemplateGuid)
        {
            // The body is resolved with the grid data and both flags true, the subject without
            // grids and with the first flag false. Both use the same template guid, culture and
            // fact-mode root, and the resolved results are what SendMailTool receives.
            MessageTemplateUtils templateUtils = new MessageTemplateUtils();

            MessageFieldResult resultWFBody, resultWFSubject;
            resultWFBody = templateUtils.ResolveXPathRTF(body, gridsData, messageTemplateGuid, apiWorkitem, xPathRootFactMode, culture, true, true);
            resultWFSubject = templateUtils.ResolveXPathRTF(subject, null, messageTemplateGuid, apiWorkitem, xPathRootFactMode, culture, false, true);

            templateUtils.SendMailTool(sRecipients, sCC, sBCC, from, resultWFBody, resultWFSubject, bodyFormaters);
        }

        /// <summary>
        /// Packs every value into a CMailerCatalogoVO built by reflection and passes it to
        /// CMailerCatalogoService.sendEmail. The assembly is loaded here and again inside
        /// getCMailerCatalogoVO.
        /// </summary>
        private void sendEmailFormatWI(string sRecipients,
             string sCC,
             string sBCC,
             string from,
             string body,
             string sRootEntityName,
             Object oSurrogateKey,
             string mailSubject)
        {
            // Get WFES assembly
            string strBaseDirectory = string.Empty;
            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
            {
                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                {
                    strBaseDirectory = AppDomain.CurrentDomain.RelativeSearchPath;
                }
                else
                {
                    strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
                }
                    
            }
            else
            {
                strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            }
            System.Reflection.Assembly asmWFES = System.Reflection.Assembly.LoadFrom(
                strBaseDirectory + Path.DirectorySeparatorChar + "PrireNor.WFES.dll");

            if (asmWFES != null)
            {
                // Define params				
                object oCatalogCMailerVO = getCMailerCatalogoVO(sRecipients, sCC, sBCC, from, body, sRootEntityName, oSurrogateKey, mailSubject);
                Type[] typParams = getTypeArray(new object[] { oCatalogCMailerVO });

                // Invoke method		
                Type typ = asmWFES.GetType("PrireNor.WFES.Messaging.CMailerCatalogoService");
                System.Reflection.MethodInfo methodInfo = typ.GetMethod("sendEmail", typParams);

                // Create instance
                object mail = Activator.CreateInstance(typ);

                methodInfo.Invoke(mail, new Object[] {
                    oCatalogCMailerVO
                });
            } // if assm
        }

        /// <summary>
        /// Property names must match the WFES type exactly; GetProperty returns null for an unknown
        /// name, and SetValue then throws.
        /// </summary>
        private object getCMailerCatalogoVO(
             string sRecipients,
             string sCC,
             string sBCC,
             string from,
             string body,
             string sRootEntityName,
             Object oSurrogateKey,
             string mailSubject)
        {
            try
            {
                string strBaseDirectory = string.Empty;
                if (AppDomain.CurrentDomain.RelativeSearchPath != null)
                {
                    if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                    {
                        strBaseDirectory = AppDomain.CurrentDomain.RelativeSearchPath;
                    }
                    else
                    {
                        strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
                    }
                        
                }
                else
                {
                    strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }
                //Get PrireNor.WFES from current directory
                System.Reflection.Assembly asmWFES = System.Reflection.Assembly.LoadFrom(
                    strBaseDirectory +
                    Path.DirectorySeparatorChar + "PrireNor.WFES.dll");

                Type catalogCMailerVOType = asmWFES.GetType("PrireNor.WFES.Messaging.CMailerCatalogoVO");
                object catalogCMailerVOTypeVar = System.Activator.CreateInstance(catalogCMailerVOType);

                // Set properties	
                catalogCMailerVOType.GetProperty("sRecipients").SetValue(catalogCMailerVOTypeVar, sRecipients, null);
                catalogCMailerVOType.GetProperty("sCC").SetValue(catalogCMailerVOTypeVar, sCC, null);
                catalogCMailerVOType.GetProperty("sBCC").SetValue(catalogCMailerVOTypeVar, sBCC, null);
                catalogCMailerVOType.GetProperty("from").SetValue(catalogCMailerVOTypeVar, from, null);
                catalogCMailerVOType.GetProperty("body").SetValue(catalogCMailerVOTypeVar, body, null);
                catalogCMailerVOType.GetProperty("sRootEntityName").SetValue(catalogCMailerVOTypeVar, sRootEntityName, null);
                catalogCMailerVOType.GetProperty("oSurrogateKey").SetValue(catalogCMailerVOTypeVar, oSurrogateKey, null);
                catalogCMailerVOType.GetProperty("Subject").SetValue(catalogCMailerVOTypeVar, mailSubject, null);

                return catalogCMailerVOTypeVar;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns each argument's runtime type in order; an empty argument array yields an empty
        /// Type array.
        /// </summary>
        private Type[] getTypeArray(object[] paramlist)
        {
            Type[] typParams;
            if (paramlist.Length == 0)
            {
                typParams = new Type[0];
            }
            else
            {
                typParams = new Type[paramlist.Length];
                for (int iCounter = 0; iCounter < paramlist.Length; iCounter++)
                {
                    typParams.SetValue(paramlist[iCounter].GetType().UnderlyingSystemType, iCounter);
                }
            }
            return typParams;
        }		

        /// <summary>
        /// Builds a string that represents some entities on the local context. This is useful
        /// when there is a leap in workflow, for example a Workflow in the WIP Request 2.0, and you have to assign
        /// a work item of the WIP Request to the new workflow. And the template belongs to the Request.
        /// </summary>
        /// <param name="vocabulary"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public string buildEntityContext(CVocabulary vocabulary, VocabularyContext context)
        {
            // A null context yields an empty string.
            if (context == null)
                return "";

            string contextString;
            //Evaluate root context
            string contextxPath = getContextXPath(vocabulary, context);
            contextString = contextxPath;

            //Evaluate intermediary context
            while (context.ParentContext != null)
            {
                context = context.ParentContext;

                contextxPath = getContextXPath(vocabulary, context);
                contextString = contextxPath + "." + contextString;
            }


            return contextString;
        }

        /// <summary>
        /// Returns the xpath of a context
        /// </summary>
        /// <returns>String of context xpath</returns>
        private string getContextXPath(CVocabulary vocabulary, VocabularyContext context)
        {
            if (context == null)
                return "";

            // Non-fact virtual contexts return their xPath untouched. All others lose their
            // filters and, when the vocabulary holds an instance, gain an [id=...] filter.
            if (context is VirtualVocabularyContext && (!((VirtualVocabularyContext)context).IsFact))
            {
                return context.XPath;
            }
            else
            {
                string strTemp = RemoveFilters(context.XPath);
                // Take the BO called for main workitem

                // Check if vocabulary context has an instance
                if (vocabulary.evalContext(context) != null)
                {
                    BaseEntity ent = vocabulary.getContext(context);
                    strTemp += "[id=" + ent.getId() + "]";
                }

                return strTemp;
            }
        }

        /// <summary>
        /// Drops the brackets and everything between them, e.g. "Items[status=1].Name" becomes
        /// "Items.Name". The first ']' always ends skipping, whatever the nesting.
        /// </summary>
        private string RemoveFilters(string inputXPath)
        {
            bool flagFilter = false;
            string retVal = "";

            for (int iCounter = 0; iCounter < inputXPath.Length; iCounter++)
            { 
                if (!flagFilter && inputXPath[iCounter] != '[' && inputXPath[iCounter] != ']')
                {
                    retVal += inputXPath[iCounter].ToString();
                }
                if (inputXPath[iCounter] == '[')
                {
                    flagFilter = true;
                }
                else if (inputXPath[iCounter] == ']')
                {
                    flagFilter = false;
                }
            }
            return retVal;
        }      

        /// <summary>
        /// Tries the assignee mail first, then the condition xPath or else the binding XPath, and
        /// finally the "To" vocabulary parameter.
        /// </summary>
        private string GetMail(CVocabulary vocabulary, MessageTemplateBindingVO bindingVO)
        { 
            string sRecipients = string.Empty;

            if (!string.IsNullOrEmpty(this.mailAssigne))
            {
                sRecipients = mailAssigne;
            }
            else {
                // get mail from xpath
                if (!string.IsNullOrEmpty(this.xPath))
                {
                    // Get email from its xpath
                    if (vocabulary.getValue(this.xPath).Value != null)
                    { 
                        sRecipients = vocabulary.getValue(this.xPath).Value.ToString();
                    }
                }
                else
                {
                    // With no condition xPath, the binding XPath is resolved, one trailing ';' is
                    // cut, and the result is passed through resolution a second time.
                    sRecipients = BuildMissingAddressesForToField(bindingVO.XPath);
                    if (sRecipients.EndsWith(";"))
                        sRecipients = sRecipients.Substring(0, sRecipients.Length - 1);
                    sRecipients = BuildMissingAddressesForToField(sRecipients);
                }
                    
                // If there is no recepient based on xpath, try parameter
                if (string.IsNullOrEmpty(sRecipients) && !string.IsNullOrEmpty(this.xPath))
                {
                    object resultobject = vocabulary.getValue(this.xPath).Value;
                    if (resultobject != null)
                    {
                        sRecipients = resultobject.ToString();
                    }
                }
                
                // If there is no recepient based on xpath, try parameter
                if (String.IsNullOrEmpty(sRecipients) && vocabulary.Parameters.ContainsKey("To"))
                {
                    if (vocabulary.Parameters["To"] != null)
                    { 
                        sRecipients = vocabulary.Parameters["To"].ToString();
                    }
                }
            }

            return sRecipients;
        }

    }
}
