/*
 * Converts a dotted form xpath into a dotted analysis path of entity sources and keys, using
 * DataContext entity and process metadata. The first segment names the starting entity, which must
 * be reachable from the workflow's process entity through a relationship attribute. Each later
 * segment is matched to an attribute of the current entity and either appends its source or
 * follows the relation to the next entity.
 */
using System;
using System.Globalization;
using PrireNor.Analysis;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Processes;
using Prirenor.Injection.Attributes;

using Prirenor.DataServices;

using Attribute = Prirenor.BusinessEntities.Entities.Attribute;

namespace PrireNor.Analysis.ClientFacade.Reports
{

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    class XpathParser : IXpathParser
    {
        /// <summary>
        /// A single-segment path or an unknown first entity leaves AnalysisPath null; later
        /// failures set it to an empty string. attributeTypePath adds a display column when the
        /// path ends on a relation.
        /// </summary>
        public XpathParserValue ConvertXPathToAnalysisPath(bool attributeTypePath, string path, int idWorkflow, int idWfClass)
        {
            /*Supported Xpaths
             formA.attributeA
             formA.formB.attributeB
             formA.fillVocabulary
             formA.vocabularyEntity
             */
            var xpathParserValue = new XpathParserValue { IsValidXpath = true};

            var pathParts = path.Split('.');
            if (pathParts.Length == 1)
            {
                xpathParserValue.IsValidXpath = false;
                return xpathParserValue;
            }

            var process = DataContext.Processes.GetApplicationByWorkflow(idWorkflow);
            var processEntity = DataContext.Entities.GetEntityByName(process.Name);

            var initialEntityName = pathParts[0];
            var initialEntity = DataContext.Entities.GetEntityByName(initialEntityName);

            // When no entity has the first segment's name, the workflow class's own entity is
            // tried if a class id is given.
            if (initialEntity == null && idWfClass > 0)
            {
                initialEntity = GetProcessEntity(idWfClass);
            }
            if (initialEntity == null)
            {
                xpathParserValue.IsValidXpath = false;
            }

            if (xpathParserValue.IsValidXpath)
            {
                // The link is the first process-entity attribute that relates to the initial
                // entity; without one the path cannot be anchored.
                var linkAttribute = this.GetLinkAttribute(processEntity.Id, initialEntity.Id);
                if (linkAttribute == null)
                {
                    xpathParserValue.IsValidXpath = false;
                    xpathParserValue.AnalysisPath = string.Empty;
                    return xpathParserValue;
                }

                // The prefix is the process entity source, the link attribute source, then the
                // initial entity's surrogate key and source.
                string convertedPath = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", processEntity.Source, linkAttribute.Source, initialEntity.SurrogateKey, initialEntity.Source);

                var nextEntity = initialEntity;
                Entity lastEntity = null;
                bool isPrimitiveAttribute = false;
                for (int i = 1; i < pathParts.Length; i++)
                {
                    var attributeName = pathParts[i];
                    var iFoundAttribute = false;
                    // Names are compared exactly and case-sensitively; the first match ends the
                    // search.
                    foreach (var attribute in DataContext.Entities.GetAttributesByEntity(nextEntity.Id))
                    {
                        if (attributeName.Equals(attribute.Name))
                        {
                            if (attribute.IdRelatedEntity.HasValue)
                            {
                                isPrimitiveAttribute = false;

                                lastEntity = DataContext.Entities.GetEntityById(Convert.ToInt32(attribute.IdRelatedEntity, CultureInfo.InvariantCulture));
                                // Replicated or image-sourced entities cannot be followed; the
                                // path becomes invalid and the walk stays on the current entity.
                                if (lastEntity.IsReplicated || lastEntity.SourceType == Convert.ToInt32(EntitySourceType.Image, CultureInfo.InvariantCulture))
                                {
                                    xpathParserValue.IsValidXpath = false;
                                }
                                else
                                {
                                    // A relation appends its source, the related key and the
                                    // related source, and the walk continues from the related
                                    // entity.
                                    convertedPath = convertedPath + string.Format(CultureInfo.InvariantCulture, ".{0}.{1}.{2}", attribute.Source, lastEntity.SurrogateKey, lastEntity.Source);

                                    nextEntity = lastEntity;
                                }
                            }
                            else
                            {
                                isPrimitiveAttribute = true;

                                convertedPath = convertedPath + string.Format(CultureInfo.InvariantCulture, ".{0}", attribute.Source);
                            }

                            iFoundAttribute = true;
                            break;
                        }
                    }

                    // An unknown segment invalidates the path, but the remaining segments are
                    // still checked.
                    if (!iFoundAttribute)
                    {
                        xpathParserValue.IsValidXpath = false;
                    }
                }

                if (xpathParserValue.IsValidXpath)
                {
                    // isPrimitiveAttribute reflects only the last segment, so a path ending on a
                    // relation gets the related entity's display column, or its surrogate key when
                    // it has no display attribute.
                    if (attributeTypePath && !isPrimitiveAttribute)
                    {
                        string finalColumnName = GetFinalColumnName(lastEntity);

                        convertedPath = convertedPath + string.Format(CultureInfo.InvariantCulture, ".{0}", finalColumnName);
                    }
                }

                xpathParserValue.AnalysisPath = xpathParserValue.IsValidXpath ? convertedPath : string.Empty;
               
            }

            return xpathParserValue;
        }

        private string GetFinalColumnName(Entity nextEntity)
        {
            string finalColumnName;
            
            if (nextEntity.DisplayAttribute != null)
            {
                finalColumnName = DataContext.Entities.GetEntityAttribute(nextEntity.Id, nextEntity.DisplayAttribute).Source;
            }
            else
            {
                finalColumnName = nextEntity.SurrogateKey;
            }

            return finalColumnName;
        }

        private Entity GetProcessEntity(int id)
        {
            
            // Stays null when the workflow class is unknown, which leaves the xpath invalid.
            Entity processEntity = null;
            WorkflowClassEntity workflowClass = DataContext.Processes.GetWorkflowClassEntity(id);
            if (workflowClass != null)
            {
                processEntity = DataContext.Entities.GetEntityById(workflowClass.IdEnt);
            }

            return processEntity;
        }

        private Attribute GetLinkAttribute(int applicationId, int processEntityId)
        {
            Attribute attributeToReturn = null;

            foreach (var attribute in DataContext.Entities.GetAttributesByEntity(applicationId))
            {
                if (attribute.IdRelatedEntity == processEntityId)
                {
                    attributeToReturn = attribute;
                    break;
                }
            }

            return attributeToReturn;
        }

    }
    
    class XpathParserValue
    {
        public bool IsValidXpath { get; set; }
        
        public String AnalysisPath { get; set; }
    }
}
