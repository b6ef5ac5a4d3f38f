/*
 * Builds a form from its key and loads the resources for that key. Depending on the constructor
 * used, it then merges the task's buttons into the form, or rewrites the form's JSON as read-only.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using PrireNor.Defs.WFES;
using PrireNor.Defs.AppDomains.Interfaces;
using Newtonsoft.Json.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
	internal class MetadataStrategyForm : MetadataStrategy
	{
		public object CResourceCatalog { get; private set; }

		private Guid _key;
		private CTaskVO _task;
		private bool _readonlyForm;

		/// <summary>
		/// Leaves _readonlyForm false, so this path only adds task buttons.
		/// </summary>
		internal MetadataStrategyForm(Guid key, CTaskVO task)
		{
			_key = key;
			this._task = task;
		}
        
		/// <summary>
		/// Leaves _task null, so no task buttons are merged.
		/// </summary>
		internal MetadataStrategyForm(Guid key, bool readonlyForm)
        {
            _key = key;
            _readonlyForm = readonlyForm;
        }

		public override Form GetForm()
		{
			var form = GetFormById(_key);
			ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LoadSpecificResources(_key);

			if (_task != null)
			{
				MergeTaskButtonsIntoForm(form, _task.Guid);
			}

            if (_readonlyForm)
            {
                // form.Json must be valid JSON. It is parsed, marked read-only and serialized
                // back.
                var jsonObject = JObject.Parse(form.Json);
                form.Json = SetReadOnlyForm(jsonObject).ToString();
            }

            return form;
		}
	}
}
