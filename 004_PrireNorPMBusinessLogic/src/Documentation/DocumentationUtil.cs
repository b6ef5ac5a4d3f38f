/*
 * Keeps the per-diagram documentation selections stored in a DocumentationSettings object in step
 * with a DiagramModel, and writes an element's extended-attribute documentation through an
 * IDocumentationGenerator. GetDocumentationSettings drops stored entries whose diagram element is
 * gone. It prunes the selected elements of the entry matching objectId through ValidateElements,
 * then uses DeleteSetting to remove stored entries keyed by that entry's Participant process ids.
 * AddOrReplaceDocumentationSettings stores one diagram entry and reports whether element counts
 * changed. ProcessDocumentation finds the diagram that holds an element, reads its attribute
 * values and emits each one between paired generator open and close calls. The settings lists
 * passed in are changed in place, so callers see every removal and replacement.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessLogic.Documentation
{
    /// <summary>
    /// Holds no state of its own; every method works only on the model, settings and generator
    /// passed in.
    /// </summary>
    public static class DocumentationUtil
    {
        /// <summary>
        /// Returns the documentation settings for a diagram
        /// </summary>
        /// <param name="model">Model of the diagram</param>
        /// <param name="objectId">Id of the diagram</param>
        /// <param name="DocumentationSettings">Collection of documentation settings</param>
        /// <returns>Documentation for a diagram</returns>
        public static DiagramDocumentationSettings GetDocumentationSettings(DiagramModel model, string objectId, DocumentationSettings DocumentationSettings)
        {
            // Stays an empty settings object when no stored entry matches objectId or its diagram
            // is not found, so callers never receive null.
            DiagramDocumentationSettings diagramDocumentation = new DiagramDocumentationSettings();

            List<Guid> idProcesses = new List<Guid>();
            string id = null;
            bool exist = false;
            // The loop runs over an array copy because it removes entries from the underlying
            // List; removing while enumerating the List itself would throw
            // InvalidOperationException.
            DiagramDocumentationSettings[] list = DocumentationSettings.DiagramDocumentationSettings.ToArray();
            foreach (DiagramDocumentationSettings ddocs in list)
            {
                id = null;
                exist = false;

                // Si el diagram ya no existe... se borra
                if (ddocs.Element == null)
                {
                    DocumentationSettings.DiagramDocumentationSettings.Remove(ddocs);
                    continue;
                }

                // The comparison is case-sensitive, so objectId must be written exactly as
                // Guid.ToString() writes it (lowercase and hyphenated) to match.
                id = ddocs.Element.Id.ToString();
                if (!string.IsNullOrEmpty(id) && string.Compare(id, objectId) == 0)
                {
                    // exist is true only when the model's Diagrams indexer yields a non-null
                    // diagram for this element id.
                    exist = ((Collaboration)model.Diagrams[ddocs.Element.Id]) != null;

                    // Participant ids are collected even when the diagram is not found; after the
                    // loop, stored entries whose Element id equals one of them are removed.
                    foreach (ProcessDocSettings processItem in ddocs.Settings)
                    {
                        if (processItem.Process is Participant)
                        {
                            idProcesses.Add(processItem.Process.Id);
                        }

                    }

                    if (exist)
                    {
                        // ValidateElements gets a separate list, so clearing ddocs.Settings does
                        // not empty its input; the stored entry itself is refilled and returned by
                        // reference.
                        List<ProcessDocSettings> processes = new List<ProcessDocSettings>(ddocs.Settings);
                        ddocs.Settings.Clear();
                        ddocs.Settings.AddRange(ValidateElements(model, processes));
                        diagramDocumentation = ddocs;
                    }
                }
            }

            // Borrando los pools incompletos
            foreach (Guid guid in idProcesses)
            {
                // DeleteSetting removes only the first entry whose Element id matches, so one
                // removal happens per collected id.
                DeleteSetting(guid, DocumentationSettings.DiagramDocumentationSettings);

            }


            return diagramDocumentation;
        }

        /// <summary>
        /// Adds or replace a DocumentationSetting or into a list.
        /// </summary>
        /// <param name="docSettings">The doc settings.</param>
        /// <param name="DocumentationSettings">The documentation settings.</param>
        /// <returns></returns>
        public static bool AddOrReplaceDocumentationSettings(DiagramDocumentationSettings docSettings, DocumentationSettings DocumentationSettings)
        {
            // The entry to replace is found by comparing Element with ==, and the first match
            // wins.
            int index = -1;
            bool flagChanged = false;

            for (int i = 0; i < DocumentationSettings.DiagramDocumentationSettings.Count; i++)
            {
                if (DocumentationSettings.DiagramDocumentationSettings[i].Element == docSettings.Element)
                {
                    index = i;
                    break;
                }
            }

            // Se adiciona si es un diagrama nuevo
            if (index == -1)
            {
                // Validamos que incluya elementos.
                if (docSettings.Settings.Count > 0)
                {
                    // A new diagram is stored only when it has at least one process setting; an
                    // empty one is neither added nor reported as changed.
                    DocumentationSettings.DiagramDocumentationSettings.Add(docSettings);
                    flagChanged = true;
                }
            }
            else
            { // Reemplazo si existe...

                // Verificamos si cambió algo en el documentation settings
                int i = 0;
                // Stored and new process settings are compared position by position, on Elements
                // count only. Example: stored counts [2,1,4] against new [2,1] gives a change at
                // position 2. A new list with an empty Settings never reports a change, and a
                // longer new list with equal leading counts reports none either.
                foreach (ProcessDocSettings processDocSetting in DocumentationSettings.DiagramDocumentationSettings[index].Settings)
                {
                    if ((docSettings.Settings.Count > 0) && (i >= docSettings.Settings.Count || processDocSetting.Elements.Count != docSettings.Settings[i].Elements.Count))
                    {
                        flagChanged = true;
                        break;
                    }
                    // A non-empty new list shorter than the stored one is reported as a change.
                    i++;
                }

                // The stored entry is replaced whether or not a change was detected, including by
                // a docSettings with no process settings.
                DocumentationSettings.DiagramDocumentationSettings[index] = docSettings;
            }

            return flagChanged;
        }

        /// <summary>
        /// Exists the setting.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="DiagramDocumentationSettings">The diagram documentation settings.</param>
        /// <returns></returns>
        public static bool ExistSetting(Guid id, DiagramDocumentationSettings DiagramDocumentationSettings)
        {
            // Returns true when any process setting's Process has this id; an empty Settings gives
            // false.
            foreach (ProcessDocSettings pds in DiagramDocumentationSettings.Settings)
            {
                if (pds.Process.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Have the documentation settings elements selected?
        /// </summary>
        /// <param name="DiagramDocumentationSettings">The diagram documentation settings.</param>
        /// <returns></returns>
        public static bool HaveElements(DiagramDocumentationSettings DiagramDocumentationSettings)
        {
            // Settings is iterated without a null check; ContainsElements treats null Settings as
            // false instead.
            foreach (ProcessDocSettings pds in DiagramDocumentationSettings.Settings)
            {
                // Incluye elementos?
                if (pds.Elements.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Have the documentation settings elements selected?
        /// </summary>
        /// <param name="DiagramDocumentationSettings">The diagram documentation settings.</param>
        /// <returns></returns>
        public static bool ContainsElements(DiagramDocumentationSettings DiagramDocumentationSettings)
        {
            // Se inicializa con FALSE en caso de que Settings sea NULL. Ésto representa el caso en que el diagrama fue guardado en una ventana diferente a Documentacion
            bool ContainElements = false;

            // Si Settings no es NULL se recorre la coleccion
            if (DiagramDocumentationSettings.Settings != null)
            {
                // The loop stops at the first process setting that has at least one selected
                // element.
                foreach (ProcessDocSettings processDocSettings in DiagramDocumentationSettings.Settings)
                {
                    if (processDocSettings.Elements.Count > 0)
                    {
                        ContainElements = true;
                        break;
                    }
                }
            }
            return ContainElements;
        }

        /// <summary>
        /// Adds elements as items into an string array
        /// </summary>
        /// <param name="generator">Documentation generator interface</param>
        /// <param name="element">Element to be processed</param>
        /// <param name="model">Model</param>
        /// <param name="indent">Flag indicating if nested elements are to be rendered</param>
        internal static void ProcessDocumentation(IDocumentationGenerator generator, IGraphicalElement element, DiagramModel model, bool indent)
        {
            // The first diagram whose GetElement finds the element is taken as the one where it
            // was drawn.
            Guid idElement = element.Id;
            Guid? idProcess = null;
            foreach (Collaboration diagram in model.Diagrams)
            {
                if (BPMN20ModelUtil.GetElement(diagram, element.Id) != null)
                {
                    idProcess = diagram.Id;
                    break;
                }
            }

            // Obtiene en cual proceso se dibujó el elemento
            if (!idProcess.HasValue)
            {
                // Used only when no diagram's GetElement found the element; it is a second lookup
                // through BPMN20ModelUtil.
                Collaboration diagram = BPMN20ModelUtil.GetDiagramByElement(model, element.Id);
                if (diagram != null)
                {
                    idProcess = diagram.Id;
                }
            }

            // Escribir documentación asociada en caso de correr modo documentación
            ElementAttributeValues elementValues = null;
            if (idProcess.HasValue)
            {
                // Attribute values are keyed by element id and diagram id. When no diagram is
                // found, the element id fills both keys.
                elementValues = model.ExtendedAttributes.GetElementValues(idElement, idProcess.Value);
            }
            else
            {
                elementValues = model.ExtendedAttributes.GetElementValues(idElement, element.Id);
            }

            // Si el elemento tiene documentación asociada
            if (elementValues != null)
            {
                // One Open/CloseDocumentationElements pair wraps all of the element's attributes.
                // Each attribute gets its own indent-text or documentation-element pair, which is
                // opened and closed even when the content is empty.
                generator.OpenDocumentationElements();

                // Procesando los atributos del elemento
                foreach (ExtendedAttributeValue attributeValue in elementValues.Values)
                {
                    // Values whose attribute definition is not returned are skipped, and they
                    // produce no output block.
                    ExtendedAttribute<ElementType> attribute = model.ExtendedAttributes.Definitions[attributeValue.ExtendedAttributeId];

                    if (attribute == null)
                    {
                        continue;
                    }

                    if (attribute != null)
                    {
                        // Inicia bloque de documentacion generico o con indentacion.
                        if (indent)
                        {
                            generator.OpenIndentText();
                        }
                        else
                        {
                            generator.OpenDocumentationElement();
                        }

                        // Procesa documentación...
                        string name = attribute.Name;
                        string documentationTitle = attribute.Description;
                        string documentationText = attributeValue.Content;
                        // Every attribute type, Table included, writes nothing unless Content is
                        // non-empty; the wrapping block is still opened and closed.
                        if (!string.IsNullOrEmpty(documentationText))
                        {
                            if ((attribute.AttributeType == ExtendedAttributeType.Link) ||
                                 (attribute.AttributeType == ExtendedAttributeType.File))
                            {
                                // Si es un documento (y el generador no es un SharePointGenerator),
                                // se asegura de que documentationText incluya el filepath completo
                                if ((attribute.AttributeType == ExtendedAttributeType.File) && (generator is HTMLGenerator) && !(generator is SharepointGenerator))
                                {
                                    try
                                    {
                                        string pathDiagram = string.Empty;
                                        string fullPath = string.Empty;
                                        Uri uri = null;

                                        if (!string.IsNullOrEmpty(model.Path))
                                        {
                                            pathDiagram = Path.GetDirectoryName(model.Path);
                                        }

                                        if (!string.IsNullOrEmpty(pathDiagram))
                                        {
                                            fullPath = Path.Combine(pathDiagram, documentationText);
                                        }

                                        // Si el archivo se encuentra en la carpeta del diagrama, usar path absoluto
                                        // Else, el path se asume relativo o como URI
                                        if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
                                        {
                                            uri = new Uri(fullPath);
                                        }
                                        else
                                        {
                                            uri = new Uri(documentationText);
                                        }

                                        // AbsoluteUri escapes characters such as spaces (as %20),
                                        // so the hyperlink gets an encoded address.
                                        documentationText = uri.AbsoluteUri;
                                    }
                                    catch
                                    { 
                                        // Ignore
                                    }
                                }

                                // Link attributes and File attributes both end here, with the
                                // possibly rewritten text as the link target.
                                generator.SetHyperlink(name, documentationText, attribute.AttributeType);
                            }
                            else if (attribute.AttributeType == ExtendedAttributeType.Image)
                            {
                                // Image attributes pass name, description and the stored content
                                // to the generator unchanged.
                                generator.SetElementDocumentationWithImage(name, documentationTitle, documentationText);
                            }
                            else if (attribute.AttributeType == ExtendedAttributeType.Link)
                            {
                                generator.SetHyperlink(name, documentationText, attribute.AttributeType);
                            }
                            else if (attribute.AttributeType == ExtendedAttributeType.Table)
                            {
                                // Table attributes are written only when there is at least one
                                // row. ExportAsTable chooses a grid layout or a list-like layout
                                // over the same columns and rows.
                                if (attributeValue.TableValues != null && attributeValue.TableValues.Count > 0)
                                {
                                    if (attribute.ExportAsTable)
                                    {
                                        generator.SetTable(name, attribute.TableColumns, attributeValue.TableValues);
                                    }
                                    else
                                    {
                                        generator.SetTableLikeList(name, attribute.TableColumns, attributeValue.TableValues);
                                    }
                                }
                            }
                            else
                            {
                                if (attribute.AttributeType == ExtendedAttributeType.Radio)
                                {
                                    // Radio content has its '|' separators removed entirely, e.g.
                                    // "High|" becomes "High".
                                    documentationText = documentationText.Replace("|", "");
                                }

                                if (attribute.AttributeType == ExtendedAttributeType.Check)
                                {
                                    // Check content becomes a "; "-separated list, and one
                                    // trailing separator is trimmed. Example: "A|B|" becomes "A;
                                    // B; " and then "A; B".
                                    documentationText = documentationText.Replace("|", "; ");

                                    if (documentationText.EndsWith("; "))
                                    {
                                        documentationText = documentationText.Remove(documentationText.Length - 2, 2);
                                    }
                                }

                                generator.SetElementDocumentation(name, documentationTitle, documentationText, indent);
                            }
                        }

                        if (indent)
                        {
                            generator.CloseIndentText();
                        }
                        else
                        {
                            generator.CloseDocumentationElement();
                        }
                    }
                }

                generator.CloseDocumentationElements();
            }
        }

        /// <summary>
        /// Validates the elements existence.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        private static List<ProcessDocSettings> ValidateElements(DiagramModel model, List<ProcessDocSettings> list)
        {
            // Builds a new list of process settings. Each setting's Elements is refilled with only
            // the elements still found in the model.
            List<ProcessDocSettings> listReturn = new List<ProcessDocSettings>();

            List<IGraphicalElement> deleteElements;
            foreach (ProcessDocSettings pds in list)
            {
                deleteElements = new List<IGraphicalElement>();
                if (pds.Process is Participant)
                {
                    // For a Participant, only the first diagram where the participant is found
                    // decides. The stored element is kept when ExistGraphicalElement reports it
                    // under that participant, and later diagrams are not checked.
                    foreach (GraphicalElementBase h in pds.Elements)
                    {
                        Participant item = null;

                        foreach (Collaboration diagram in model.Diagrams)
                        {
                            item = (Participant)BPMN20ModelUtil.GetElement(diagram, pds.Process.Id);
                            if (item != null)
                            {
                                if (!BPMN20ModelUtil.ExistGraphicalElement(item, h.Id))
                                {
                                    break;
                                }

                                deleteElements.Add(h);
                                break;
                            }
                        }
                    }
                }
                else if (pds.Process is SubProcess)
                {
                    foreach (GraphicalElementBase be in pds.Elements)
                    {
                        // Null stored elements are skipped, so they are dropped from the rebuilt
                        // list.
                        if (be == null)
                        {
                            continue;
                        }

                        // The sub-process is looked up again for each element. The kept object is
                        // the one returned by the sub-process, not the stored one.
                        SubProcess subPro = BPMN20ModelUtil.GetSubProcess(model, pds.Process.Id);
                        if (subPro != null)
                        {
                            GraphicalElementBase element = subPro.GetGraphicalElement(be.Id);
                            if (element != null)
                            {
                                deleteElements.Add(element);
                            }
                        }
                    }
                }

                // The count tested is the original one. A setting with no selected elements is
                // dropped, while one whose elements were all pruned is kept with an empty list.
                if (pds.Elements.Count > 0)
                {
                    pds.Elements.Clear();
                    pds.Elements.AddRange(deleteElements);

                    listReturn.Add(pds);
                }
            }

            return listReturn;
        }

        /// <summary>
        /// Deletes the setting.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="DiagramDocumentationSettings">The diagram documentation settings.</param>
        private static void DeleteSetting(Guid id, List<DiagramDocumentationSettings> DiagramDocumentationSettings)
        {
            // The index is counted during enumeration and the removal is done after the loop,
            // because removing inside the foreach would invalidate the enumerator. Element is read
            // without a null check; GetDocumentationSettings removes null-Element entries before
            // calling this.
            int index = 0;
            bool existElement = false;
            foreach (DiagramDocumentationSettings settings in DiagramDocumentationSettings)
            {
                if (settings.Element.Id == id)
                {
                    existElement = true;
                    break;
                }
                index++;
            }

            if (existElement)
            {
                // Runs only when a match was found, so index is a valid position.
                DiagramDocumentationSettings.RemoveAt(index);
            }
        }
    }
}
