using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs
{
    /// <summary>
    /// InterfaceInstance_Map Manager
    /// </summary>
    public class InterfaceInstanceOutputMappingManagerVo : IValueObjectManager<InterfaceInstance, InterfaceInstanceOutputMappingVo, byte[]>
    {
        #region IValueObjectManager<InterfaceInstance,InterfaceInstanceOutputMappingVo,byte[]> Members

        /// <summary>
        /// Parser xml expression, and generates the respective InterfaceInstance_Map Map value object
        /// </summary>
        /// <param name="businessEntity">Instance of Interface Declared in PrireNor</param>
        /// <param name="valueLob">Map Xml</param>
        /// <param name="persistenceManager">Database Manager</param>
        /// <param name="errorList">Errors occurried</param>
        /// <returns>InterfaceInstanceMapVo Value object</returns>
        public InterfaceInstanceOutputMappingVo Deserialize(InterfaceInstance businessEntity, byte[] valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            if (valueLob == null)
                return null;

            //Get Informatino from XML
            MappingXPathMaker pathMaker = new MappingXPathMaker();
            MappingXmlHelper.GetMappingXPaths(valueLob, ref pathMaker);
            // Output mappings must go from the service into PrireNor; any other direction adds an
            // error and returns null.
            if (pathMaker.MapDirection != PrireNorMapDirection.ToPrireNor)
            {
                errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceOutputMapping_InvalidMappingDirection, businessEntity.Id)));
                return null;
            }

            var xpathList = new List<MappingXPath>();
            string relationFormat;
            IMappingItem mappingItem;

            //Iter in list of xpaths
            foreach (MappingXPathMaker.InfoXPath infoXPath in pathMaker.XPathList)
            {
                var infoMsg = new Information();
                // The message embeds the raw byte array along with the instance Id.
                infoMsg.Name = String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceOutputMappingManager_XPathInformation, businessEntity.Id, valueLob);

                //Try to parser xpath.
                if (!MappingXmlHelper.TryParserSoaMappingXPath(infoXPath, businessEntity, persistenceManager, errorList, infoMsg, out relationFormat, out mappingItem))
                {
                    errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceOutputMapping_InvalidSOAXPath, infoXPath._xPath, businessEntity.Id)));
                }

                // If parsing fails, the out values are whatever the helper set, and they are
                // stored unchanged.
                var xpath = new MappingXPath(infoXPath._fromId, infoXPath._remoteField, infoXPath._remoteFieldId, relationFormat, mappingItem);
                xpathList.Add(xpath);
            }

            return new InterfaceInstanceOutputMappingVo(valueLob, pathMaker.MapDirection, xpathList);
        }

        /// <summary>
        /// Serialize a InterfaceInstance_Map Map value object, and returns the Map Xml 
        /// </summary>
        /// <param name="valueObject">InterfaceInstanceMapVo value object</param>
        /// <returns>Map Xml</returns>
        public byte[] Serialize(InterfaceInstanceOutputMappingVo valueObject)
        {
            if (valueObject == null)
                return null;

            var pathMaker = new MappingXPathMaker();
            // Keeping the deserialized direction means the saved document still passes the
            // ToPrireNor check on the next load.
            pathMaker.MapDirection = valueObject.Direction;

            foreach (MappingXPath mappingXPath in valueObject.MappingXPaths)
            {
                pathMaker.SetCurrentFromId(mappingXPath.FromId);
                pathMaker.SetCurrentRemoteField(mappingXPath.RemoteField);
                pathMaker.SetCurrentRemoteId(mappingXPath.RemoteId);
                // The XPath text comes from the current mapping item, not the originally read
                // string.
                pathMaker.SetCurrentXPath(mappingXPath.SerializedXPath());
                pathMaker.AddCurrentPath();
            }

            // Only the mapping paths in the original XML are replaced; OrigValue is overwritten so
            // the returned bytes and the value object agree.
            valueObject.OrigValue = MappingXmlHelper.UpdateMappingXPaths(valueObject.OrigValue, pathMaker);

            return valueObject.OrigValue;
        }

        #endregion
    }
}
