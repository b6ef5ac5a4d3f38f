using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    /// <summary>
    /// Load object data from relational data table
    /// </summary>
    internal class WfClassLoader : ISpecificRelationalDataLoader
    {
        #region variable declared

        /// <summary>
        /// Data mapper
        /// </summary>
        private readonly IDataRowRelationalObjectMapper _mapper;

        #endregion variable declared

        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the
        /// <see cref="WfClassLoader"/> class.
        /// </summary>
        /// <param name="mapper">Data mapper instance</param>
        public WfClassLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        #endregion Constructors

        #region implementation

        /// <summary>
        /// Load object data from relational data table
        /// </summary>
        /// <param name="relationalData">Relational data table</param>
        /// <returns>A dictionary with the objects loaded from the relational data table</returns>
        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            // Keyed by guidWFClass; repeated rows for a class merge into one object.
            var WfClassesRelational = new Dictionary<Guid, IRelationalObject>();

            foreach (DataRow drWfClass in relationalData.Rows)
            {
                FillDictionary(WfClassesRelational, drWfClass);
            }

            return WfClassesRelational;
        }

        /// <summary>
        /// Fill dictionary WfClasses
        /// </summary>
        /// <param name="WfClasses">Dictionary to fill</param>
        /// <param name="drWfClass">Data row WfClasses</param>
        private void FillDictionary(Dictionary<Guid, IRelationalObject> WfClasses, DataRow drWfClass)
        {
            Guid id = UtilCommons.NullToGuid(drWfClass["guidWFClass"]);
            WfClassRelational wfClass = null;

            // Only the first row for a class sets its own columns.
            if (WfClasses.ContainsKey(id))
            {
                wfClass = (WfClassRelational)WfClasses[id];
            }
            else
            {
                wfClass = FillWfClassProperties(drWfClass);
                WfClasses.Add(id, wfClass);
            }

            FillWfConfig(wfClass, drWfClass);
        }

        /// <summary>
        /// Create a WfClassRelational object, with properties set from datarow
        /// </summary>
        /// <param name="drWfClass">a DataRow with one WfClassRelational</param>
        /// <returns>  a WfClassRelational object </returns>
        private WfClassRelational FillWfClassProperties(DataRow drWfClass)
        {
            var wfClass = new WfClassRelational();
            _mapper.Map(drWfClass, wfClass);

            return wfClass;
        }

        /// <summary>
        /// Attaches one WfConfig per class, taken only from the first row that reaches here; later
        /// rows never replace it.
        /// </summary>
        private void FillWfConfig(WfClassRelational wfClass, DataRow drWfClass)
        {
            WfConfigRelational wfConfig = wfClass.WfConfig;

            if (wfConfig == null)
            {
                // The GUID is assigned before mapping, so a null guidWfConfig gives Guid.Empty
                // unless the mapper overwrites it.
                var guidWfConfig = UtilCommons.NullToGuid(drWfClass["guidWfConfig"]);

                wfConfig = new WfConfigRelational()
                {
                    guidWfConfig = guidWfConfig
                };

                _mapper.Map(drWfClass, wfConfig);
                wfClass.WfConfig = wfConfig;
            }
        }
        #endregion implementation
    }
}
