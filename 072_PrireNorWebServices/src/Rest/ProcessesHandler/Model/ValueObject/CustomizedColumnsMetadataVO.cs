using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that represents the dynamic methadata returned by the webtask data method
    /// </summary>
    public class CustomizedColumnsMetadataVO
    {
        /// <summary>
        /// Both dictionaries stay null after the empty constructor.
        /// </summary>
        private Dictionary<string, string> _attribs;
        /// <summary>
        /// Keyed by int; the key is not checked against MetadataVO.IdAttrib.
        /// </summary>
        private Dictionary<int, MetadataVO> _metadata;

        /// <summary>
        /// Attribs 
        /// </summary>
        public Dictionary<string, string> Attribs
        {
            get { return _attribs; }
            set { _attribs = value; }
        }

        /// <summary>
        /// Metadata
        /// </summary>
        public Dictionary<int, MetadataVO> Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Leaves Attribs and Metadata null.
        /// </summary>
        public CustomizedColumnsMetadataVO()
        {
        }

        /// <summary>
        /// Stores the given references without copying.
        /// </summary>
        public CustomizedColumnsMetadataVO(Dictionary<string, string> attribs, Dictionary<int, MetadataVO> metadata)
        {
            Attribs = attribs;
            Metadata = metadata;
        }



    }
}
