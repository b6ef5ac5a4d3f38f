/*
 * Base for history log actions. It holds the order, id, scope id and the persisted and disabled
 * flags behind get and set methods. It also writes them to JSON with a hook for subclass fields,
 * and supports cloning.
 */
using System;

using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog {
	public class ScopeAction : IScopeAction, ICloneable {
        public ScopeAction()
		{ }

        private int order;
		private int id;
		private long _idScope;
		private bool persisted;
		private bool disabled;

		public int getOrder() {
			return order;
		}

		public void setOrder(int order) {
			this.order = order;
		}

		public int getId() {
			return id;
		}

		public void setId(int id) {
			this.id = id;
		}

		public bool getPersisted() {
			return persisted;
		}

		public void setPersisted(bool persisted) {
			this.persisted = persisted;
		}

		public void setIdScope(long idScope) {
			_idScope = idScope;
		}

		public long getIdScope() {
			return _idScope;
		}

		public void setDisabled(bool disabled) {
			this.disabled = disabled;
		}

		public bool isDisabled() {
			return disabled;
		}

        public string ToJSON()
        {
            JSONObject valuesObject = new JSONObject();

            // Stores the runtime type, not the declared one. A SetXPathEntityAction, for example,
            // writes "PrireNor.PAL.historylog.SetXPathEntityAction".
            valuesObject.put("type", this.GetType().FullName);
            valuesObject.put("id", this.id);
            valuesObject.put("idScope", this._idScope);
            valuesObject.put("disabled", this.disabled);
            valuesObject.put("persisted", this.persisted);
            valuesObject.put("order", this.order);

            this.AddJSONValues(ref valuesObject);

            return valuesObject.ToString();
        }

        /// <summary>
        /// Hook for subclasses to append their own fields after the base ones. SetXPathEntityAction
        /// calls base first and then adds its entity fields.
        /// </summary>
        public virtual void AddJSONValues(ref JSONObject valuesobject)
        {

        }

		#region ICloneable Members

		/// <summary>
		/// This is a shallow copy, so reference-typed fields declared by subclasses stay shared
		/// with the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
