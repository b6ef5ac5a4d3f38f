/*
 * Keeps the server-side state of one rendered page. Controls are indexed twice, by their
 * GuidRender and by their full xpath. The cache also holds named context values, parameter states,
 * a form description, an organization id and links to a parent cache and to child caches.
 * RefeshRenderEngine creates or reuses an instance, sets it as the request's current cache and
 * then feeds every control of the response tree through AddControl. Later requests look controls
 * up by id or xpath, and a missing control throws ControlNotFoundException. Release tears down the
 * whole subtree of child caches.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using PrireNor.Render.JQuery.ExceptionManagement;
    using PrireNor.Render.JQuery.Model.Controls;
    using PrireNor.Render.JQuery.Model.Response.Context;
    using PrireNor.Render.JQuery.Trace;

    [Serializable]
    public class PageCache
    {
        /// <summary>
        /// Static, so the trace logger is not part of the serialized state.
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(PageCache));

        /// <summary>
        /// Controls keyed by GuidRender. A later control with the same key replaces the earlier
        /// one.
        /// </summary>
        private Dictionary<string, RenderControl> _jsonControls;
        /// <summary>
        /// Controls keyed by full xpath, that is the base xpath joined with the control's own
        /// xpath. One control can appear under several keys.
        /// </summary>
        private Dictionary<string, RenderControl> _namesMap;
        private ResponseContext _context;
        private FormDescription _formDescription;
        private PageCache parentPageCache;

        public IReadOnlyList<ParameterState> ParametersState
        {
            get { return _parametersState; }
        }

        public DateTime LastAccess
        {
            get { return _lastAccess; }
        }

        public PageCache ParentPageCache
        {
            get { return parentPageCache; }
            set { parentPageCache = value; }
        }

        public IReadOnlyList<PageCache> InnerInstances
        {
            get { return innerInstances; }
        }

        /// <summary>
        /// Inner caches are matched by this id in PageCacheExistsInInnerInstances, not by
        /// reference.
        /// </summary>
        internal string Id { get; private set; }

        public ResponseContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public FormDescription FormDescription
        {
            get { return _formDescription; }
            set { _formDescription = value; }
        }

        public IReadOnlyDictionary<string, object> ContextValues
        {
            get { return _contextValues; }
        }

        public int? OrganizationId { get; set; }

        private Dictionary<string, object> _contextValues = new Dictionary<string, object>();
        private List<ParameterState> _parametersState = new List<ParameterState>();
        /// <summary>
        /// Set at construction and moved forward only by UpdateAccessFlag.
        /// </summary>
        private DateTime _lastAccess = DateTime.Now;
        List<PageCache> innerInstances = new List<PageCache>();

        /// <summary>
        /// Both control maps start empty. Parameters, context values and children start empty
        /// through their field initializers.
        /// </summary>
        public PageCache(string id, ResponseContext context)
        {
            Id = id;

            _context = context;
            _jsonControls = new Dictionary<string, RenderControl>();
            _namesMap = new Dictionary<string, RenderControl>();
        }

        /// <summary>
        /// Detaches this cache from its parent first, then clears its own state and releases every
        /// child recursively.
        /// </summary>
        public void Release()
        {
            if (parentPageCache != null)
            {
                parentPageCache.RemoveInnerPageCache(this);
            }

            _jsonControls.Clear();
            _namesMap.Clear();
            _context = null;

            _contextValues.Clear();
            _parametersState.Clear();

            _formDescription = null;
            parentPageCache = null;

            // Each child is removed explicitly after its Release. A child whose ParentPageCache is
            // not this instance would not remove itself, and without the explicit removal the loop
            // would never end.
            while (innerInstances.Count > 0)
            {
                PageCache innerInstance = innerInstances[0];
                innerInstance.Release();
                innerInstances.Remove(innerInstance);
            }
        }

        /// <summary>
        /// Registers a control in both maps. baseXPath is the xpath of the enclosing grid, or an
        /// empty string outside grids.
        /// </summary>
        public void AddControl(RenderControl control, string baseXPath)
        {
            _log.LogParameters("AddControl", control);
            // PageControl instances are never indexed, so they cannot be found by id or xpath.
            if (!(control is PageControl))
            {
                // Controls without a GuidRender are skipped for the id map but can still be
                // indexed by xpath.
                if (control.GuidRender != null)
                {
                    if (!_jsonControls.ContainsKey(control.GuidRender))
                    {
                        _jsonControls.Add(control.GuidRender, control);
                    }
                    else
                    {
                        _jsonControls[control.GuidRender] = control;
                    }
                }

                // The list covers every xpath-typed property plus the plain "xpath" property, so a
                // control may register several xpaths.
                List<ControlProperty> xpathPropsList = control.GetXPathProperties();
                ControlProperty xpathProp = control.GetControlProperty("xpath");
                if (xpathProp != null)
                {
                    xpathPropsList.Add(xpathProp);
                }

                foreach (ControlProperty prop in xpathPropsList)
                {
                    // A value may arrive either as an XPathPropertyValue or as a plain string.
                    // When it is neither, xpath stays null before the concatenation.
                    var xpathValue = prop.Value as XPathPropertyValue;
                    string xpath = null;
                    if (xpathValue != null)
                    {
                        xpath = (string)xpathValue;
                    }

                    var controlXPath = prop.Value as string;
                    if (controlXPath != null)
                    {
                        xpath = controlXPath;
                    }

                    xpath = PAL.XPath.XPathUtil.ConcatXPath(baseXPath, xpath);

                    // A null result is not indexed.
                    if (xpath != null)
                    {
                        if (!_namesMap.ContainsKey(xpath))
                        {
                            _namesMap.Add(xpath, control);
                        }
                        else
                        {
                            //if render is defined as not editable, it must defined as dependent
                            if (_namesMap[xpath].RenderType == Prirenor.BusinessEntities.Forms.RenderType.Dependent && IsNotEditable(control))
                            {
                                // An existing dependent control keeps its slot when the new
                                // control for that xpath is marked not editable. In every other
                                // case the newer control wins.
                                continue;
                            }

                            _namesMap[xpath] = control;
                        }
                    }
                }
            }
        }

        private void AdjustPageCacheControl(RenderControl control)
        {
            var controlXPath = GetControlXPath(control);
            var pageCacheControlXPath = GetControlXPath(_jsonControls.FirstOrDefault(pageControl => pageControl.Key == control.GuidRender).Value);

            if (!string.IsNullOrEmpty(controlXPath) && !string.IsNullOrEmpty(pageCacheControlXPath) && controlXPath != pageCacheControlXPath)
            {
                control.OverwriteRuntimeGuid();
                _jsonControls.Add(control.GuidRender, control);
                return;
            }

            _jsonControls[control.GuidRender] = control;
        }

        /// <summary>
        /// True only when an "editable" property exists and is false. A missing property counts as
        /// editable, and a value that is not a bool throws InvalidCastException at the cast.
        /// </summary>
        private bool IsNotEditable(RenderControl control)
        {
            var editableValidation = control.Properties.FirstOrDefault(p => p.Name == "editable");
            return editableValidation != null && !(bool)editableValidation.Value;
        }

        /// <summary>
        /// Any exception while reading the property gives null instead of propagating.
        /// </summary>
        private static string GetControlXPath(RenderControl control)
        {
            try
            {
                _log.LogParameters("GetControlXPath", control);

                string xpath = Convert.ToString(control.GetPropertyValue("xpath"));

                _log.LogReturnValue("GetControlXPath", xpath);

                return xpath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Always strips predicate filters before the lookup.
        /// </summary>
        public RenderControl GetControlByXPath(string xpath)
        {
            return GetControlByXPath(xpath, true);
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Looks up by exact key after optional filter stripping, and throws
        /// ControlNotFoundException rather than returning null.
        /// </summary>
        public RenderControl GetControlByXPath(string xpath, bool deleteFilter)
        {
            _log.LogParameters("GetControlByXPath", xpath);

            if (deleteFilter)
            {
                // Removes bracketed predicates made only of letters, digits, underscore, dot,
                // equals, quotes and hyphen. For example "/a/b[1]/c" becomes "/a/b/c", while
                // "/a[@id]" stays unchanged because "@" is outside the character class.
                xpath = Regex.Replace(xpath, @"\[[_A-Za-z0-9.=""'-]*\]", "");
            }

            if (!_namesMap.ContainsKey(xpath))
            {
                _log.LogError("Control by xpath not found:" + xpath);
                throw new ControlNotFoundException("xpath: " + xpath);
            }

            RenderControl control = _namesMap[xpath];
            _log.LogReturnValue("GetControlByXPath", control);
            return control;
        }

        /// <summary>
        /// Exact match only. Unlike GetControlByXPath, no filters are stripped, so "/a/b[1]" is not
        /// found when only "/a/b" is indexed.
        /// </summary>
        public bool ControlByXPathExists (string xpath)
        {
            return _namesMap.ContainsKey(xpath);
        }

        /// <summary>
        /// Throws ControlNotFoundException for an unknown id. Use HasControlById to test first.
        /// </summary>
        public RenderControl GetControlById(string renderId)
        {
            _log.LogParameters("GetControlById", renderId);

            if (!_jsonControls.ContainsKey(renderId))
            {
                _log.LogError("Control by id not found:" + renderId);
                throw new ControlNotFoundException("id: " + renderId);
            }

            var control = _jsonControls[renderId];
            _log.LogReturnValue("GetControlById", control);

            return control;
        }

        internal void AddContextValue(string key, List<PrireNor.Defs.Validations.Runtime.RuntimeGridValidation> value)
        {
            _contextValues[key] = value;
        }

        internal void AddContextValue(string key, SearchFormMetadata value)
        {
            _contextValues[key] = value;
        }

        /// <summary>
        /// Returns null both for an absent key and for a key stored with a null value.
        /// </summary>
        public object GetContextValue(string key)
        {
            object value = null;
            if (_contextValues.ContainsKey(key))
            {
                value = _contextValues[key];
            }

            return value;
        }

        public void UpdateAccessFlag()
        {
            _lastAccess = DateTime.Now;
        }

        /// <summary>
        /// No duplicate check and no parent link is set here, so callers must set ParentPageCache
        /// themselves if Release should detach the child.
        /// </summary>
        public void AddInnerPageCache(PageCache pageCache)
        {
            innerInstances.Add(pageCache);
        }

        public void RemoveInnerPageCache(PageCache pageCache)
        {
            innerInstances.Remove(pageCache);
        }

        public bool HasControlById(string renderId)
        {
            return _jsonControls.ContainsKey(renderId);
        }

        /// <summary>
        /// Linear scan that returns the first entry matching both name and control guid, or null.
        /// Equal names under different controls are separate parameters.
        /// </summary>
        public ParameterState GetParameter(string name, string guidRender)
        {
            if (ParametersState != null)
            {
                foreach (var iterator in ParametersState)
                {
                    if (iterator.Name == name && iterator.ControlGuid == guidRender)
                    {
                        return iterator;
                    }
                }
            }

            return null;
        }

        internal void RemoveInnerInstance(PageCache newPageCache)
        {
            innerInstances.Remove(newPageCache);
        }

        internal void AddInnerInstance(PageCache newPageCache)
        {
            innerInstances.Add(newPageCache);
        }

        /// <summary>
        /// Compares by Id, so a different instance with the same id counts as present.
        /// </summary>
        internal bool PageCacheExistsInInnerInstances(PageCache newPageCache)
        {
            if (innerInstances == null)
            {
                return false;
            }
            if (!(innerInstances.Count > 0))
            {
                return false;
            }
            foreach (var innerInst in innerInstances)
            {
                if (innerInst.Id == newPageCache.Id)
                {
                    return true;
                }
            }

            return false;
        }

        internal void AddParametersState(ParameterState parameterState)
        {
            _parametersState.Add(parameterState);
        }

        /// <summary>
        /// Appends rather than replaces, so entries already present stay and duplicates are
        /// possible. GetParameter then returns the earliest one.
        /// </summary>
        internal void SetParametersStateFrom(IList<ParameterState> parametersState)
        {
            _parametersState.AddRange(parametersState);
        }

        /// <summary>
        /// Returns a copy of the values taken now. Controls added later do not appear in it.
        /// </summary>
        internal IReadOnlyList<RenderControl> GetRenderControlList()
        {
            return _jsonControls.Values.ToList().AsReadOnly();
        }
    }
}
