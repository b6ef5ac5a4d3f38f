using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using PrireNor.Defs.WFES;

namespace PrireNor.SOA
{
    /// <summary>
    /// Clase estática para el armado del XML de retorno a los WS
    /// </summary>
    public static class CXmlAssembler
    {
        /// <summary>
        /// Declaración XML
        /// </summary>
        private static string XML_HEADER = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        /// <summary>
        /// Either of these characters in a plain value makes SetValueXml wrap it in CDATA instead
        /// of writing it raw.
        /// </summary>
        private const string INVALID_CHAR_1 = "&";
        private const string INVALID_CHAR_2 = "<";

        #region Xml Process
        /// <summary>
        /// Método estático que permite el render de una colección ProcessWorkflowState
        /// a XML para un WS.
        /// </summary>
        /// <param name="stateCollection">Colección de estados de una lista de procesos</param>
        /// <returns>XML con la información de cada uno de los estados</returns>
        public static string CProcessStateCollectionToXml(CProcessStateCollection stateCollection)
        {
            var sXml = new StringBuilder();
            // XML_HEADER has no format placeholders, so AppendFormat writes it unchanged; adding
            // braces to the header would make it throw.
            sXml.AppendFormat(XML_HEADER);
            sXml.AppendFormat("<processes>");
            // Null entries in Items are skipped by CProcessStateVOToXMLInternal, so an empty or
            // all-null collection yields just "<processes></processes>".
            foreach (CProcessStateVO processState in stateCollection.Items)
            {
                sXml.CProcessStateVOToXMLInternal(processState);
            }
            sXml.AppendFormat("</processes>");
            return sXml.ToString();
        }

        /// <summary>
        /// Método estático que permite el render de ProcessWorkflowState a XML
        /// </summary>
        /// <param name="processState">Estado de un proceso</param>
        /// <returns>XML con la información del estado de un proceso</returns>
        public static string CProcessStateVOToXML(CProcessStateVO processState)
        {
            var sXml = new StringBuilder();
            sXml.AppendFormat(XML_HEADER);
            sXml.CProcessStateVOToXMLInternal(processState);
            return sXml.ToString();
        }

        /// <summary>
        /// Método estático que permite el render de ProcessWorkflowState con el XML 
        /// de un StringBuilder existente
        /// </summary>
        /// <param name="sXml">Constructor de strings</param>
        /// <param name="processState">Estado de un proceso</param>
        /// <returns>Constructor de string con el XML agregado</returns>
        static StringBuilder CProcessStateVOToXMLInternal(this StringBuilder sXml, CProcessStateVO processState)
        {
            // A null state appends nothing, so the caller gets only the header or an empty
            // processes list, never an empty process element.
            if (processState != null)
            {
                sXml.Append("<process>");

                // Element order here fixes the reply layout; null values are omitted by
                // InvolveElement rather than written as empty tags.
                InvolveElement(sXml, "processId", processState.Id);
                // Numero de caso 
                InvolveElement(sXml, "processRadNumber", processState.RadNumber);
                InvolveElement(sXml, "savedMessage", processState.SavedMessage); // add savedMessage
                InvolveElement(sXml, "ProcessGuid", processState.GUID);
                CWorkflowClassVOToXML(sXml, processState.WorkflowClass);
                CErrorVOToXML(sXml, processState.Error);
                // CurrentWorkItems is dereferenced without a null check, so a process with no
                // collection object throws here.
                CWorkItemCollectionToXML(sXml, processState.CurrentWorkItems);

                sXml.Append("</process>");
            }

            return sXml;
        }

        /// <summary>
        /// Método estático que permite el render de WorkItemCollectionVO a XML con el XML 
        /// de un StringBuilder existente
        /// </summary>
        /// <param name="sXml">Constructor de strings</param>
        /// <param name="workItemCollection">Colección de estados de una lista de WorkItems para un proceso</param>
        /// <returns>Constructor de string con el XML agregado</returns>
        static StringBuilder CWorkItemCollectionToXML(this StringBuilder sXml, CWorkItemCollection workItemCollection)
        {
            // Always writes the CurrentWorkItems wrapper, even when the collection has no items.
            sXml.Append("<CurrentWorkItems>");
            foreach (CWorkItemVO workItem in workItemCollection.Items)
            {
                CWorkItemVOToXML(sXml, workItem);
            }
            sXml.Append("</CurrentWorkItems>");
            return sXml;
        }

        /// <summary>
        /// Método estático que permite el render de WorkflowClassVO agregar el XML a un StringBuilder existente
        /// </summary>
        /// <param name="sXml">StringBuilder con el XML a enviar</param>
        /// <param name="workflowClass">Instancia de WorkflowClassVO</param>
        /// <returns>StringBuilder con el XML del WorkflowClassVO</returns>
        static StringBuilder CWorkflowClassVOToXML(this StringBuilder sXml, CWorkflowClassVO workflowClass)
        {
            if (workflowClass != null)
            {
                sXml.Append("<processWorkflowClass>");

                InvolveElement(sXml, "workflowClassId", workflowClass.WorkflowClassId);
                InvolveElement(sXml, "workflowClassName", workflowClass.Name);
                InvolveElement(sXml, "workflowClassDisplayName", workflowClass.DisplayName);
                InvolveElement(sXml, "workflowClassDescription", workflowClass.Description);
                InvolveElement(sXml, "workflowClassHelpText", workflowClass.HelpText);
                InvolveElement(sXml, "workflowClassDisplayOrder", workflowClass.DisplayOrder);
                InvolveElement(sXml, "workflowClassCreationDate", workflowClass.CreationDate);
                InvolveElement(sXml, "workflowClassGlobalForm", workflowClass.GlobalFormId);
                InvolveElement(sXml, "workflowClassAllocationPrinciple", workflowClass.AllocationPrinciple);
                InvolveElement(sXml, "workflowClassProcessType", workflowClass.ProcessType);
                InvolveElement(sXml, "workflowClassDisplay", workflowClass.Display);
                InvolveElement(sXml, "workflowClassUseParentRadicationNumber", workflowClass.UseParentRadicationNumber);

                sXml.Append("</processWorkflowClass>");
            }
            return sXml;
        }

        /// <summary>
        /// Método estático que permite el render de ErrorVO agregar el XML a un StringBuilder existente
        /// </summary>
        /// <param name="sXml">StringBuilder con el XML a enviar</param>
        /// <param name="error">Instancia de ErrorVO</param>
        /// <returns>StringBuilder con el XML del ErrorVO</returns>
        static StringBuilder CErrorVOToXML(this StringBuilder sXml, CErrorVO error)
        {
            if (error != null)
            {
                sXml.Append("<processError>");
                InvolveElement(sXml, "errorCode", error.ErrorCode);
                InvolveElement(sXml, "errorMessage", error.ErrorMessage);
                sXml.Append("</processError>");
            }
            return sXml;
        }

        /// <summary>
        /// Método estático que permite el render de WorkItemVO agregar el XML a un StringBuilder existente
        /// </summary>
        /// <param name="sXml">StringBuilder con el XML a enviar</param>
        /// <param name="workItem">Instancia de CWorkItemVO</param>
        /// <returns>StringBuilder con el XML del CWorkItemVO</returns>
        static StringBuilder CWorkItemVOToXML(this StringBuilder sXml, CWorkItemVO workItem)
        {
            if (workItem != null)
            {
                sXml.Append("<workItem>");

                InvolveElement(sXml, "workItemId", workItem.Id);
                InvolveElement(sXml, "workItemState", workItem.WorkItemState);
                InvolveElement(sXml, "workItemEntryDate", workItem.EntryDate);
                InvolveElement(sXml, "workItemDuration", workItem.Duration);
                InvolveElement(sXml, "workItemEstimatedSolutionDate", workItem.EstimatedSolutionDate);
                CTaskVOToXML(sXml, workItem.TaskVO);

                sXml.Append("</workItem>");
            }
            return sXml;
        }

        /// <summary>
        /// Método estático que permite el render de TaskVO agregar el XML a un StringBuilder existente
        /// </summary>
        /// <param name="sXml">StringBuilder con el XML a enviar</param>
        /// <param name="task">Instancia de CTaskVO</param>
        /// <returns>StringBuilder con el XML del CTaskVO</returns>
        static StringBuilder CTaskVOToXML(this StringBuilder sXml, CTaskVO task)
        {
            if (task != null)
            {
                sXml.Append("<task>");

                InvolveElement(sXml, "taskId", task.Id);
                InvolveElement(sXml, "taskName", task.Name);
                InvolveElement(sXml, "taskDisplayName", task.DisplayName);
                InvolveElement(sXml, "taskDescription", task.Description);
                InvolveElement(sXml, "taskHelpText", task.HelpText);
                InvolveElement(sXml, "taskEstimatedDuration", task.EstimatedDuration);
                InvolveElement(sXml, "taskType", task.TaskType);
                InvolveElement(sXml, "taskCost", task.Cost);
                InvolveElement(sXml, "taskPriority", task.Priority);

                sXml.Append("</task>");
            }

            return sXml;
        }

        internal static StringBuilder InvolveElement(this StringBuilder builder, string tag, object valueTag)
        {
            // Regex.CacheSize is process-wide and reset on every call; it governs the static Regex
            // cache used by IsMatch in InvolveElementS.
            Regex.CacheSize = 50; // Regex cache size

            if (valueTag != null)
            {
                // Strings go through the escaping path; other values are written with their
                // default ToString, so dates and numbers follow the current culture.
                if (valueTag is string)
                    return InvolveElementS(builder, tag, valueTag as string);
                else
                    return builder.AppendFormat("<{0}>{1}</{0}>", tag, valueTag);
            }
            else
                return builder;
        }

        private static StringBuilder InvolveElementS(this StringBuilder sTag, string tag, string valueTag)
        {
            // Matches a single simple element such as "<a>text</a>" whose text has no '<', '&',
            // '|' or '^'; the alternation inside the class is literal characters.
            string patern = @"<\w+>([^<|^&]*)</\w+>";
            if (valueTag != null)
            {
                var surroundingTemplate = "<" + tag + ">{0}</" + tag + ">";
                // The trimmed value is what gets written, so leading and trailing whitespace is
                // never kept in the output.
                var value = valueTag.Trim();

                // A value is embedded as raw markup only if it looks like an element, contains a
                // match of the pattern and parses as a well-formed fragment; anything else is
                // treated as text.
                if (value.StartsWith("<") && value.EndsWith(">") && Regex.IsMatch(value, patern, RegexOptions.Compiled) && IsWellFormedFragment(value))
                {
                    sTag.AppendFormat(surroundingTemplate, value);
                }
                else
                {
                    // Text with '&' or '<' becomes CDATA; other text, including a lone '>' or
                    // quotes, is written unescaped.
                    sTag.AppendFormat(surroundingTemplate, SetValueXml(value));
                }
            }
            return sTag;
        }

        private static string SetValueXml(string value)
        {
            if ((!value.Contains(INVALID_CHAR_1) && !value.Contains(INVALID_CHAR_2)))
            {
                return value;
            }

            // Splits any "]]>" across two CDATA sections, since that sequence would otherwise end
            // the section early; for example "a]]>b" becomes "<![CDATA[a]]]]><![CDATA[>b]]>".
            return string.Format("<![CDATA[{0}]]>", value.Replace("]]>", "]]]]><![CDATA[>"));
        }

        private static bool IsWellFormedFragment(string value)
        {
            // Fragment conformance allows several top-level elements or text; DTDs are refused and
            // no external resources are resolved.
            var settings = new XmlReaderSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment,
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            try
            {
                using (var reader = XmlReader.Create(new StringReader(value), settings))
                {
                    // Reading to the end is what checks well-formedness; any XmlException means
                    // the value is written as text instead.
                    while (reader.Read()) { }
                }
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }


        #endregion

    }
}
