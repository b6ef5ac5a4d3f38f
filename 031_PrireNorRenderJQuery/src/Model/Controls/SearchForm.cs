/*
 * Page control for a search form. Its GUID is the render GUID, and it carries a list of result
 * controls and a flag marking it as the default search form.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Metadata;
namespace PrireNor.Render.JQuery.Model.Controls
{
    [Serializable]
    
    public class SearchForm:PageControl, ICloneable
    {

        public string GuidSearchForm
        {
            get
            {
                return GuidRender;
            }
        }
        
        public List<BasicControl> Results
        {
            get { return _results; }
            set { _results = value; }
        }

        public bool DefaultSearchForm
        {
            get { return _defaultSearchForm; }
            set { _defaultSearchForm = value; }
        }

        private bool _defaultSearchForm;
        private List<BasicControl> _results = new List<BasicControl>();
 
        /// <summary>
        /// Create a search form definition
        /// </summary>
        public SearchForm(string idForm, ControlDefinition xmlDefinition)
            : base(idForm, xmlDefinition)
        {
            
        }

        /// <summary>
        /// Results gets a new list, so adding or removing controls on the clone leaves the source
        /// list alone. The BasicControl objects inside it are the same instances as in the source.
        /// </summary>
        public override object Clone()
        {
            var result = base.Clone() as SearchForm;
            result.Results = new List<BasicControl>(this._results);
            return result;
        }
    }
}
