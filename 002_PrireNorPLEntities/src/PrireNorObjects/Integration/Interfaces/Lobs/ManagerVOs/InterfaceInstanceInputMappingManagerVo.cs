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
using System.Xml;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs
{
    /// <summary>
    /// InterfaceInstance_Map Manager
    /// </summary>
    public class InterfaceInstanceInputMappingManagerVo : IValueObjectManager<InterfaceInstance, InterfaceInstanceInputMappingVo, byte[]>
    {
        #region IValueObjectManager<InterfaceInstance,InterfaceInstanceInputMappingVo,byte[]> Members

        /// <summary>
        /// Parser xml expression, and generates the respective InterfaceInstance_Map Map value object
        /// </summary>
        /// <param name="businessEntity">Instance of Interface Declared in PrireNor</param>
        /// <param name="valueLob">Map Xml</param>
        /// <param name="persistenceManager">Database Manager</param>
        /// <param name="errorList">Errors occurried</param>
        /// <returns>InterfaceInstanceMapVo Value object</returns>
        public InterfaceInstanceInputMappingVo Deserialize(InterfaceInstance businessEntity, byte[] valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Only null skips parsing; an empty array still goes through the XML reader.
            if (valueLob == null)
                return null;

            //Get Informatino from XML
            MappingXPathMaker pathMaker = new MappingXPathMaker();
            MappingXmlHelper.GetMappingXPaths(valueLob, ref pathMaker);
            // Input mappings must go from PrireNor to the service; a document in the other
            // direction is rejected whole, with no partial result.
            if (pathMaker.MapDirection != PrireNorMapDirection.FromPrireNor)
            {
                errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceInputMapping_InvalidMappingDirection, businessEntity.Id)));
                return null;
            }

            var xpathList = new List<MappingXPath>();
            string relationFormat;
            IMappingItem mappingItem;

            //Iter in list of xpaths
            foreach (MappingXPathMaker.InfoXPath infoXPath in pathMaker.XPathList)
            {
                var infoMsg = new Information();
                // The message embeds the byte array itself, not its decoded XML text.
                infoMsg.Name = String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceInputMappingManager_XPathInformation, businessEntity.Id, valueLob);

                //Try to parser xpath.
                if (!MappingXmlHelper.TryParserSoaMappingXPath(infoXPath, businessEntity, persistenceManager, errorList, infoMsg, out relationFormat, out mappingItem))
                {
                    errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceInputMapping_InvalidSOAXPath, infoXPath._xPath, businessEntity.Id)));
                }

                // relationFormat and mappingItem come from this call's out values and may not be
                // usable when the parse fails.
                var xpath = new MappingXPath(infoXPath._fromId, infoXPath._remoteField, infoXPath._remoteFieldId, relationFormat, mappingItem);
                xpathList.Add(xpath);
            }

            return new InterfaceInstanceInputMappingVo(valueLob, pathMaker.MapDirection, xpathList);
        }

        /// <summary>
        /// Serialize a InterfaceInstance_Map Map value object, and returns the Map Xml 
        /// </summary>
        /// <param name="valueObject">InterfaceInstanceMapVo value object</param>
        /// <returns>Map Xml</returns>
        public byte[] Serialize(InterfaceInstanceInputMappingVo valueObject)
        {
            if (valueObject == null)
                return null;

            var pathMaker = new MappingXPathMaker();
            // The direction is copied from the value object, so a round trip keeps FromPrireNor.
            pathMaker.MapDirection = valueObject.Direction;

            foreach (MappingXPath mappingXPath in valueObject.MappingXPaths)
            {
                pathMaker.SetCurrentFromId(mappingXPath.FromId);
                pathMaker.SetCurrentRemoteField(mappingXPath.RemoteField);
                pathMaker.SetCurrentRemoteId(mappingXPath.RemoteId);
                // Each path is re-serialized from its parsed item, so edits to the mapping items
                // reach the stored XML.
                pathMaker.SetCurrentXPath(mappingXPath.SerializedXPath());
                pathMaker.AddCurrentPath();
            }

            // The original XML is patched in place rather than rebuilt, keeping content that the
            // path list does not model; OrigValue is updated so later saves start from the new
            // bytes.
            valueObject.OrigValue = MappingXmlHelper.UpdateMappingXPaths(valueObject.OrigValue, pathMaker);

            return valueObject.OrigValue;
        }

        #endregion
    }
}
