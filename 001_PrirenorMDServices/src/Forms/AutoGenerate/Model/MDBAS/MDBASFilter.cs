/*
 * Wraps a filter string and a context entity GUID in nested objects whose JSON form is
 * {"filter":{"bafilter":{...,"filter":text}}}. The constructors build the whole chain, so one
 * constructor call gives an object ready to serialize.
 */
using Newtonsoft.Json;
using System;
namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    public class MDBASFilter
    {
        MDBASInternalFilter _mdbasFilter;
        
        [JsonProperty("filter")]
        public MDBASInternalFilter _MDBASInternalFilter
        {
            get { return _mdbasFilter; }
            set { _mdbasFilter = value; }
        }
        public MDBASFilter(Guid guidEntity, string filter)
        {
            _mdbasFilter = new MDBASInternalFilter(guidEntity, filter);
        }

    }
    public class MDBASInternalFilter
    {

        MDBASRefFilter _MDBASRefFilter;

        /// <summary>
        /// The JsonProperty attribute makes Newtonsoft.Json serialize this property even though it
        /// is internal.
        /// </summary>
        [JsonProperty("bafilter")]
        internal MDBASRefFilter MDBASRefFilter
        {
            get { return _MDBASRefFilter; }
            set { _MDBASRefFilter = value; }
        }

        public MDBASInternalFilter(Guid guidEntity, string filter)
        {
            _MDBASRefFilter = new MDBASRefFilter();
            _MDBASRefFilter.ReferencedElementFilter = filter;
            _MDBASRefFilter.ContextEntity = guidEntity;
        }
    }
}
