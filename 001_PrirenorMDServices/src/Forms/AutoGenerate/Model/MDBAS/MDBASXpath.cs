/*
 * Models an xpath reference as nested objects serialized to {"xpath":{"baxpath":{"xpath":element,
 * "contextentity" or "scopedefinition"}}, "relatedentity":{"baref":{"ref":guid}}}. The
 * constructors create the whole chain in one call. A flag decides whether the element is resolved
 * against a context entity or a scope definition. The reference classes share the three optional
 * GUID fields of MDBASRefBase.
 */
using Newtonsoft.Json;
using System;
namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    public class MDBASXpath
    {
        private MDBASInternalXpath _mdbasInternalXpath;
        [JsonProperty("xpath")]
        public MDBASInternalXpath MDBASInternalXpath
        {
            get { return _mdbasInternalXpath; }
            set { _mdbasInternalXpath = value; }
        }

        /// <summary>
        /// Set separately after construction; the constructor does not fill it.
        /// </summary>
        [JsonProperty("relatedentity")]
        public MDBASObjectReference RelatedEntity { get; set; }

        public MDBASXpath(string referencedElement, Guid? guidContextEntity, Guid? guidScopeDefinition, bool isScope)
        {
            _mdbasInternalXpath = new MDBASInternalXpath(referencedElement, guidContextEntity, guidScopeDefinition, isScope);
        }

    }
    public class MDBASInternalXpath
    {

        MDBASRefXpath _MDBASRefXpath;

        public MDBASInternalXpath(string referencedElement, Guid? guidContextEntity, Guid? guidScopeDefinition, bool isScope)
        {
            _MDBASRefXpath = new MDBASRefXpath();
            _MDBASRefXpath.ReferencedElement = referencedElement;

            // Only one of the two GUIDs is kept. With isScope true, ScopeDefinition gets
            // guidScopeDefinition and ContextEntity stays null; with false it is the other way
            // round. GlobalContextEntity is never set here.
            if (isScope)
            {
                _MDBASRefXpath.ScopeDefinition = guidScopeDefinition;
            }
            else
            {
                _MDBASRefXpath.ContextEntity = guidContextEntity;
            }
        }

        [JsonProperty("baxpath")]
        public MDBASRefXpath MDBASRefXpath
        {
            get { return _MDBASRefXpath; }
            set { _MDBASRefXpath = value; }
        }
    }

    public class MDBASObjectReference
    {
        MDBASRefObjectReference _MDBASReference;
        public MDBASObjectReference(Guid referencedElement)
        {
            this._MDBASReference = new MDBASRefObjectReference
            {
                ReferencedElement = referencedElement
            };
        }
        [JsonProperty("baref")]
        public MDBASRefObjectReference MDBASReference
        {
            get { return _MDBASReference; }
            set { _MDBASReference = value; }
        }
    }

    /// <summary>
    /// Nullable GUIDs, so a reference can name a context entity, a scope definition or a global
    /// context entity while leaving the others null.
    /// </summary>
    public class MDBASRefBase
    {
        [JsonProperty("contextentity")]
        public Guid? ContextEntity { get; set; }

        [JsonProperty("scopedefinition")]
        public Guid? ScopeDefinition { get; set; }

        [JsonProperty("globalcontextentity")]
        public Guid? GlobalContextEntity { get; set; }
    }

    public class MDBASRefXpath : MDBASRefBase
    {
        [JsonProperty("xpath")]
        public string ReferencedElement;
    }

    public class MDBASRefFilter : MDBASRefBase
    {
        [JsonProperty("filter")]
        public string ReferencedElementFilter;
    }

    public class MDBASRefObjectReference
    {
        [JsonProperty("ref")]
        public Guid? ReferencedElement;
    }
}
