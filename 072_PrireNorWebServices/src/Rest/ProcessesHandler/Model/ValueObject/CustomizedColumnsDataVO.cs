using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Vo that represents all the data and metadata involved in customized columns data from an webtask
    /// </summary>
    public class CustomizedColumnsDataVO
    {
        /// <summary>
        /// Keyed by KeyStateVO, which compares by reference, so the key instance must be kept for a
        /// lookup.
        /// </summary>
        private Dictionary<KeyStateVO, Dictionary<string, object>> _data;
        private CustomizedColumnsMetadataVO _metadata;
        /// <summary>
        /// Not set by either constructor; stays zero until assigned.
        /// </summary>
        private int _totalRows;

        /// <summary>
        /// Data Property
        /// </summary>
        public Dictionary<KeyStateVO, Dictionary<string, object>> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Metadata property
        /// </summary>
        public CustomizedColumnsMetadataVO Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Total rows property
        /// </summary>
        public int TotalRows
        {
            get { return _totalRows; }
            set { _totalRows = value; }
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public CustomizedColumnsDataVO()
        {
        }


        /// <summary>
        /// Constructor that sets the data and the metadata
        /// </summary>
        /// <param name="data">Data</param>
        /// <param name="metadata">Metadata</param>
        public CustomizedColumnsDataVO(Dictionary<KeyStateVO, Dictionary<string, object>> data,
                                       CustomizedColumnsMetadataVO metadata)
        {
            // Stores the given references without copying; later changes to the dictionaries show
            // here.
            Data = data;
            Metadata = metadata;
        }


    }
}
