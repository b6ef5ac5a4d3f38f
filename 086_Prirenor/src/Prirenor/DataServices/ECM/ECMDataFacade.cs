using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.ECM;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Prirenor.DA.Defs;


namespace Prirenor.DataServices.ECM
{
    public sealed class ECMDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Initialized a new instance of the <see cref="ECMDataFacade"/> class.
        /// </summary>
        internal ECMDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Get ECM Metadata Id
        /// </summary>
        /// <param name="idECMetadata">Identifier of ECM Metadata</param>
        /// <returns>ECMetadata instance</returns>
        public ECMMetaData GetECMMetaData(int idECMetadata)
        {
            ECMMetaData eCMMetaData = _persistenceManager.Load<ECMMetaData>(idECMetadata);

            // This overload throws for an unknown id, while the render and identifier overload
            // returns null.
            if (eCMMetaData == null)
                throw new Exception("ECM Metadata Identifier not found.");
                
            return eCMMetaData;
        }

        /// <summary>
        /// Get ECM MetaData from Metadata Id and Render
        /// </summary>
        /// <param name="idRender">Render Identifier</param>
        /// <param name="metadataAttributeIdentifier">Metadata Identifier</param>
        /// <returns></returns>
        public ECMMetaData GetECMMetaData(int idRender, string metadataAttributeIdentifier)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@metadataId", EDataType.VarChar, 0, metadataAttributeIdentifier));

            List<ECMMetaData> eCMMetaData = _persistenceManager.Query<ECMMetaData>(string.Format("MetadataId = @metadataId AND IdRender ={0}", 
                                                                                                                                    idRender), parameters);

            // Returns null when there is no match; the first row is used when several match.
            if (eCMMetaData.Count == 0)
                return null;

            return eCMMetaData[0];
        }

        /// <summary>
        /// Get the ECM MetaData list of a Render
        /// </summary>
        /// <param name="idRender">Render Identifier</param>
        public List<ECMMetaData> GetECMMetaDataListForRender(int idRender)
        {
            List<ECMMetaData> eCMMetaData = _persistenceManager.Query<ECMMetaData>(string.Format("IdRender = {0}",idRender));

            return eCMMetaData;
        }

        /// <summary>
        /// Creates or updates an ECM Metadata item
        /// </summary>
        /// <returns>Id of the item</returns>
        public int CreateOrUpdate(ECMMetaData ecmMetadata)
        {
            return _persistenceManager.CreateOrUpdate(ecmMetadata);
        }

        /// <summary>
        /// Purge the ECM Metadata for a specifi render.
        /// </summary>
        /// <param name="idRender"></param>
        /// <param name="finalMetadataList"></param>
        public void PurgeECMMetadataForRender(int idRender, List<ECMMetaData> finalMetadataList)
        {
            // Deletes every stored metadata item of the render whose Id is absent from
            // finalMetadataList; matching is by Id only.
            List<ECMMetaData> RenderMetadataList = GetECMMetaDataListForRender(idRender);

            bool keepItem = true;
            int i = 0;

            while (RenderMetadataList.Count > 0 && i < RenderMetadataList.Count)
            {
                ECMMetaData currMetadata = RenderMetadataList[i];
                keepItem = false;
                for (int j = 0; j < finalMetadataList.Count; j++)
                {
                    if (finalMetadataList[j].Id == currMetadata.Id)
                    {
                        keepItem = true;
                        break;
                    }
                }
                // i advances only when an item is not removed, because Remove shifts the next item
                // into index i. After the loop only items to delete remain.
                if (keepItem)
                    RenderMetadataList.Remove(currMetadata);
                else
                    i++;

            }

            foreach (ECMMetaData currMetadata in RenderMetadataList)
            {
                _persistenceManager.Delete<ECMMetaData>(currMetadata.Id);
            }
        }

        /// <summary>
        /// Purge all ECM Metadata for a specific render
        /// </summary>
        public void PurgeECMMetadataForRender(int idRender)
        {
            // Deletes all metadata rows of the render in one filtered delete.
            _persistenceManager.Delete<ECMMetaData>(string.Format("idRender = {0}", idRender));
        }

        #endregion

    }
}
