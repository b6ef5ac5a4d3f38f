/*
 * Keeps the controls of the last rendered form in a session, keyed by render id. It also records
 * the case and workitem the form was rendered for. Later asynchronous requests can then evaluate a
 * single property without rebuilding the form.
 */
using System.Collections.Generic;

using PrireNor.PAL.Util;

namespace PrireNor.Render.Old.Metadata
{
    /// <summary>
    /// Represents the page cache for render requestes
    /// </summary>
    public class PageCache
    {
        private Dictionary<int, Control> _controls;
        private int _idCache;
        private long _idWorkitem;
        private int _idCase;

        /// <summary>
        /// Constructor
        /// </summary>
        public PageCache()
        {
            _controls = new Dictionary<int, Control>();
            // Each cache takes an identifier from BAKeyGenerator, converted to int; nothing in
            // this class reads it.
            _idCache = System.Convert.ToInt32(BAKeyGenerator.getKey());
        }

        /// <summary>
        /// Gets a control from the cache
        /// </summary>
        /// <param name="idRender">render identifier</param>
        /// <returns>Control associated to the key</returns>
        public Control GetControl(int idRender)
        {
            // Throws KeyNotFoundException when that render id was not cached.
            return _controls[idRender];
        }

        /// <summary>
        /// Gets or sets the workitem identifier
        /// </summary>
        public long IdWorkitem
        {
            get { return _idWorkitem; }
            set { _idWorkitem = value; }
        }

        /// <summary>
        /// Gets or sets the case identifier
        /// </summary>
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        /// <summary>
        /// Clears this cache
        /// </summary>
        public void Clear()
        {
            _controls.Clear();
        }

        /// <summary>
        /// Add new control to the cache
        /// </summary>
        /// <param name="control">control to cache</param>
        public void Add(Control control)
        {
            int key = control.IdRender;            
            // Dictionary.Add throws on a duplicate IdRender, so the cache must be cleared before a
            // form is loaded into it again.
            _controls.Add(key, control);
        }
    }
}
