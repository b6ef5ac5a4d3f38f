using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using PrireNor.BusinessEntities.Forms;
using PrireNor.BusinessEntities.Forms.Comparers;
using Prirenor.BusinessEntities.Forms.Runtime;
using PrireNor.BusinessEntities.Scopes;
using PrireNor.Commons;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Persistence.Exceptions;
using Vision.Settings;
using Vision.Trace;
using Vision.Defs;
using PrireNor.DataServices.Globalization;
using System.Web;
using PrireNor.BusinessEntities.Globalization;
using PrireNor.BusinessEntities.ECM;
using Form = Prirenor.BusinessEntities.Forms.Form;
using FormClass = Prirenor.BusinessEntities.Forms.FormClass;
using QueryForm = Prirenor.BusinessEntities.Forms.QueryForm;
using RenderTypeTable = Prirenor.BusinessEntities.Forms.RenderTypeTable;
using PrirenorForms = Prirenor.BusinessEntities.Forms;

namespace PrireNor.DataServices.Forms
{
	/// <summary>
	/// Included forms	
	/// </summary>
	public sealed class FormsDataFacade : BaseDataFacade
	{
		/// <summary>
		/// Sort delegate for Render validations
		/// </summary>
		/// <param name="p1">Render Validation 1</param>
		/// <param name="p2">Render Validation 2</param>
		/// <returns>Compare Value</returns>
		private static Comparison<RenderValidation> OnRV = delegate(
			RenderValidation p1, RenderValidation p2)
		{
			return p1.Id.CompareTo(p2.Id);
		};

		/// <summary>
		/// Sort delegate for Render Behaviour
		/// </summary>
		/// <param name="p1">Render Behaviour 1</param>
		/// <param name="p2">Render Behaviour 2</param>
		/// <returns>Compare Value</returns>
		private static Comparison<RenderBehaviour> OnRB = delegate(
			RenderBehaviour p1, RenderBehaviour p2)
		{
			return p1.Id.CompareTo(p2.Id);
		};

		/// <summary>
		/// Sort delegate for Render Action
		/// </summary>
		/// <param name="p1">Render Action 1</param>
		/// <param name="p2">Render Action 2</param>
		/// <returns>Compare Value</returns>
		private static Comparison<RenderAction> OnRA = delegate(
			RenderAction p1, RenderAction p2)
		{
			return p1.Id.CompareTo(p2.Id);
		};


		/// <summary>
		/// Initializes a new instance of the <see cref="T:FormsDataFacade"/> class.
		/// </summary>
		/// <param name="persistenceManager">Persistence manager</param>		
		/// <param name="parentDataContext">Context</param>
		internal FormsDataFacade(IPersistenceManager persistenceManager,
			CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext)
		{
		}

		#region Forms

		/// <summary>
		/// Gets the form.
		/// </summary>
		/// <param name="idForm">the id of the form.</param>
		/// <returns>a form entity object or <b>null</b> if the entity no longer exists.</returns>
        public Form GetForm(PrirenorId idForm)
        {
            return this.GetForm(idForm, true);
        }

        /// <summary>
        /// Gets a form from his guid
        /// </summary>
        /// <param name="formGuid">Form Guid</param>
        /// <returns>Form selected</returns>
        public Form GetFormByGuid(Guid formGuid)
        {
            return this._persistenceManager.Load<Form>(formGuid, false);
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <param name="idForm">the id of the form</param>
        /// <param name="loadAllRelations">if true, will load all the latest
        ///  actions - targets - renders - behaviours - validations - interfaces</param>
        /// <returns>a form entity object or <b>null</b> if the entity no longer exists.</returns>
        public Form GetForm(PrirenorId idForm, bool loadAllRelations)
        {
            return this.GetForm(idForm, loadAllRelations, true);
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <param name="idForm">the id of the form</param>
        /// <param name="loadAllRelations">if true, will load all the latest
        ///  actions - targets - renders - behaviours - validations - interfaces</param>
        /// <returns>a form entity object or <b>null</b> if the entity no longer exists.</returns>
        public Form GetForm(PrirenorId idForm, bool loadAllRelations, bool bLoadFormClass)
        {
            Form form = _persistenceManager.Load<Form>(idForm);

            if (form == null)
            {
                return null;
            }

            // Loads the form class
            if (bLoadFormClass)
            {
                form.FormClass = _persistenceManager.Load<FormClass>(form.IdFormClass);
            }

            // Loads all the relations related to the form
            if (loadAllRelations)
            {
                // Each render gets its group, tab, validations, behaviours, actions, extra data
                // and a back reference to this form; this costs several queries per render, and
                // one more per action for its targets.
                form.Renders = this._persistenceManager.Query<PrirenorForms.Render>("idForm = " + form.Id);

                foreach (PrirenorForms.Render render in form.Renders)
                {
                    render.Group = _persistenceManager.Load<PrirenorForms.RenderGroup>(render.IdRenderGroup);
                    render.Tab = _persistenceManager.Load<PrirenorForms.RenderTab>(render.IdRenderTab);
                    render.Validations = this._persistenceManager.Query<PrirenorForms.RenderValidation>("idRender = " + render.Id);
                    render.Behaviours = this._persistenceManager.Query<PrirenorForms.RenderBehaviour>("idRender = " + render.Id);
                    render.Actions = this._persistenceManager.Query<PrirenorForms.RenderAction>("idRender = " + render.Id);
                    render.RenderEx = this._persistenceManager.LoadFirst<PrirenorForms.RenderEx>("idRender = " + render.Id);
                    // Back reference to the owning form, so code holding only a render can reach
                    // its form.
                    render.Form = form;

                    foreach (PrirenorForms.RenderAction action in render.Actions)
                    {
                        action.Targets = this._persistenceManager.Query<PrirenorForms.RenderActionTarget>("idRenderAction = " + action.Id);
                    }
                }                
            }

            return form;
        }

		/// <summary>
		/// Gest the form versions count 
		/// </summary>
		/// <param name="idFormClass">Form Class id</param>
		/// <returns>Form version count</returns>
		public int GetFormVersionsCount(int idFormClass)
		{
			return Convert.ToInt32(this._persistenceManager.Aggregate<Form>(EAggregateFunction.Count, "id", 
				string.Format( "idFormClass = {0}", idFormClass)));
		}

		/// <summary>
		/// Gets forms by scope definition
		/// </summary>
		/// <param name="idScopeDefinition">Scope definition id</param>
		/// <returns>Forms list</returns>	
		public List<Form> GetFormsByScopeDefinition(int idScopeDefinition)
		{
			List<Form> forms = this._persistenceManager.Query<Form>(string.Format(
				"FormClass.idScopeDefinition = {0}", idScopeDefinition)); 

			return forms;
		}

		/// <summary>
		/// Gets the forms by entity, this method is used when you don't want
		/// to load all the forms relations
		/// </summary>
		/// <param name="idEntity">the id of the entity to filter</param>
		/// <param name="bIsQueryForm">Specifies if the query is a query or display form</param>
		/// <returns>a collection of forms that match the specified requirements</returns>	
		public List<Form> GetFormsByEntity(int idEntity, bool bIsQueryForm)
		{
			List<Form> forms = this._persistenceManager.Query<Form>(string.Format(
				"FormClass.idEntity = {0} AND isQueryForm = {1} AND FormClass.IdScopeDefinition IS NULL AND IsReusable = true" +
				"", idEntity, bIsQueryForm));
			return forms;
		}

		/// <summary>
		/// Gets the administrable forms by specified entity, 
		/// this method is used in the forms/menu edition
		/// </summary>		
		/// <param name="idEntity">the id of the entity to filter</param>
		/// <returns>a collection of forms that match the specified requirements</returns>
		public List<Form> GetAdministrableFormsByEntity(int idEntity)
		{
			return this._persistenceManager.Query<Form>(string.Format(
				"FormClass.idEntity = {0} AND isQueryForm = false AND FormClass.IdScopeDefinition IS NULL", idEntity));
		}

		/// <summary>
		/// Gets all reusable forms and clases,
		/// this method is used for full projects export
		/// </summary>
		/// <returns>a collection of forms that match the specified requirements</returns>		
		public List<Form> GetFormElements (int idEntity, 
			bool bIncludeAdministrableForms,
			bool bIncludeQueryForms, bool bIncludeWizardForms)
		{
			string whereClause = string.Format("FormClass.idEntity = {0} " +
					"AND FormClass.IdScopeDefinition IS NULL " +
					" AND IsReusable = true " +
					"  AND IsAdministrable = {1}" +
					"  AND isQueryForm = {2}" +
					"  AND IsWizard = {3} "
					, idEntity
					, bIncludeAdministrableForms
					, bIncludeQueryForms
					, bIncludeWizardForms);

			List<Form> forms = this._persistenceManager.Query<Form>(whereClause);
			
			
			return forms;
		}
  

		/// <summary>
		/// Gets the forms related to the specified task
		/// </summary>
		/// <param name="idTask">The task </param>
		/// <returns>a collection of forms that match the specified requirements</returns>
		public List<Form> GetFormsByTask(int idTask)
		{
			return this._persistenceManager.Query<Form>(string.Format(
				"RelatedTask.Id = {0}", idTask));
		}

		/// <summary>
		/// Gets the parents forms associated to the specified form.
		/// this method is used when you need to export all 
		/// forms elements
		/// </summary>
		/// <param name="idForm">the id of the form.</param>
		/// <returns>a collection of forms that match the specified requirements</returns>
		public List<Form> GetParentForms(int idForm)
		{
			return this.GetParentForms(idForm, new HashSet<int>());
		}

		/// <summary>
		/// Gets the parent forms, skipping forms already collected.
		/// </summary>
		/// <param name="idForm">the id of the form.</param>
		/// <param name="visited">ids of the forms already collected.</param>
		/// <returns>a collection of forms that match the specified requirements</returns>
		private List<Form> GetParentForms(int idForm, HashSet<int> visited)
		{
			List<Form> formList = new List<Form>();

			List<Render> renders = this._persistenceManager.Query<Render>(string.Format(
				"IdDisplayForm = {0}", idForm));

			foreach (Render render in renders)
			{
				// Recursion walks up through every form that shows this one in a render. Each
				// form is collected once, so shared parents and cycles are visited only once.
				if (!visited.Add(render.IdForm))
				{
					continue;
				}
				formList.Add(this.GetForm(render.IdForm, false));
				formList.AddRange(this.GetParentForms(render.IdForm, visited));
			}

			return formList;
		}

		/// <summary>
		/// Gets the forms classes  by specified entity, 
		/// this method is used in the forms/menu edition
		/// </summary>
		/// <param name="idEntity">the id of the entity to filter</param>
		/// <returns>a collection of formsclasses that match the specified requirements</returns>
		public List<FormClass> GetFormClassByEntity(int idEntity)
		{
			List<FormClass> forms = this._persistenceManager.Query<FormClass>(string.Format(
				"IdEntity = {0} ", idEntity));
			return forms;
		}

		/// <summary>
		/// Gets the forms classes without scope definition  by specified entity, 
		/// this method is used in the forms/menu edition
		/// </summary>
		/// <param name="idEntity">the id of the entity to filter</param>
		/// <returns>a collection of formsclasses that match the specified requirements</returns>		
		public List<FormClass> GetFormClassByEntityWithoutScopeDef(int idEntity)
		{
			List<FormClass> formclasses = this._persistenceManager.Query<FormClass>(string.Format(
				"IdEntity = {0} and IdScopeDefinition is null", idEntity));
			return formclasses;
		}

		/// <summary>
		/// Gets all renders that are using the specified form as displayform
		/// </summary>
		/// <param name="idDisplayForm">the id of the display form</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetRendersUsingThisForm(int idDisplayForm)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"IdDisplayForm = {0}", idDisplayForm));
		}

		/// <summary>
		/// Tries the get the associated global form from the specified id.
		/// If the form is not found, then an empty guid is returned.
		/// </summary>
		/// <param name="idForm">the id of the form.</param>
		/// <returns>the associated guid or an empty guid if there is not a form using the
		/// specified id.</returns>
		public Guid TryGetGuidFormFromId(int idForm)
		{
			Guid guidForm;

			if (!this.TryGetGuidFormFromId(idForm, out guidForm))
			{
				guidForm = Guid.Empty;
			}

			return guidForm;
		}

		/// <summary>
		/// Tries to get the associated form id from the specified global id.
		/// If the form is not found, then -1 is returned.
		/// </summary>
		/// <param name="guidForm">the global form id.</param>
		/// <returns>the associated id or _1 if there is not a form using the
		/// specified global id.</returns>
		public int TryGetIdFormFromGuid(Guid guidForm)
		{
			int idForm;

			if (!this.TryGetIdFormFromGuid(guidForm, out idForm))
			{
				idForm = -1;
			}

			return idForm;
		}

		/// <summary>
		/// Tries the get the associated global form from the specified id.
		/// </summary>
		/// <param name="idForm">the id of the form.</param>
		/// <param name="guidForm">the global id of the form.</param>
		/// <returns><b>true</b> if the form is found, <b>false</b> otherwise.</returns>
		public bool TryGetGuidFormFromId(int idForm, out Guid guidForm)
		{
			Form form;
			// Delegates to the form lookup without relations; the form class is not loaded either,
			// since the optional default is false.
			bool bFormFound = this.TryGetFormFromId(idForm, out form, false);
			guidForm = bFormFound ? form.Guid : Guid.Empty;
			return bFormFound;
		}

		/// <summary>
		/// Tries to get the associated form id from the specified global id.
		/// </summary>
		/// <param name="guidForm">the global form id.</param>
		/// <param name="idForm">the associated id of the form with the specified id.</param>
		/// <returns>true if the form was found and false otherwise.</returns>
		public bool TryGetIdFormFromGuid(Guid guidForm, out int idForm)
		{
			Form form;
			bool bFormFound = this.TryGetFormFromId(guidForm, out form, false);
			idForm = bFormFound ? form.Id : -1;
			return bFormFound;
		}

        /// <summary>
        /// Tries to get the form with the specified id.
        /// </summary>
        /// <param name="idForm">The id of the form</param>
        /// <param name="loadAllRelations">Indicates if load all relations</param>
        /// <param name="loadFormClass">Indicates if load formclass</param>
        /// <returns>the form, or null if the form was not found.</returns>
        public Form TryGetFormFromId(PrirenorId idForm, bool loadAllRelations = false, bool loadFormClass=false)
		{
			Form form;
			if (!this.TryGetFormFromId(idForm, out form, loadAllRelations, loadFormClass))
			{
				form = null;
			}

			return form;
		}

		/// <summary>
		/// Tries to get the form with the specified id.
		/// </summary>
		/// <param name="idForm">the id of the form.</param>
		/// <param name="form">the form entity object; whether or not the form was loaded or not.</param>
		/// <returns>true if the form was found and false otherwise.</returns>
        public bool TryGetFormFromId(PrirenorId idForm, out Form form, bool loadAllRelations = false, bool loadFormClass=false)
		{
			// Goes through DataContext.Forms rather than calling GetForm directly, so the lookup
			// uses the context's form facade.
			form = this._parentDataContext.Forms.GetForm(idForm, loadAllRelations, loadFormClass);
			return form != null;
		}

		#endregion

		#region Renders

		/// <summary>
		/// Gets the specified render.
		/// </summary>
		/// <param name="idRender">the id of the render</param>
		/// <returns>a render entity object or <b>null</b> if there is not a render 
		/// with the specified id.</returns>
		public Render GetRender(int idRender)
		{
			return this.GetRender(idRender, false);
		}

		/// <summary>
		/// Gets the specified render.
		/// </summary>
		/// <param name="idRender">the id of the render</param>
		/// <param name="bLoadAllRelations">specifies if there should be loaded all render relations</param>
		/// <returns>a render entity object or <b>null</b> if there is not a render 
		/// with the specified id.</returns>
		public Render GetRender(int idRender, bool bLoadAllRelations)
		{
			Render render = _persistenceManager.Load<Render>(idRender);

			if (render != null)
			{
				render.RenderEx = this._persistenceManager.LoadFirst<RenderEx>("idRender = " + render.Id);
			}

			if (render != null && bLoadAllRelations)
			{
				render.Validations = this._persistenceManager.Query<RenderValidation>("idRender = " + render.Id);
				// Sorts the validations by the id
				render.Validations.Sort(OnRV);

				render.Behaviours = this._persistenceManager.Query<RenderBehaviour>("idRender = " + render.Id);
				// Sorts the behaviours by the id
				render.Behaviours.Sort(OnRB);

				render.Actions = this._persistenceManager.Query<RenderAction>("idRender = " + render.Id);

				//Localization Resources				
                render.LocalizationResources = this._persistenceManager.Query<LocalizationResourceMDData>(String.Format("idLgMetadata = {0} and idSurrogateKey = {1}", 20, render.Id));
				
                foreach (RenderAction action in render.Actions)
				{
					action.Targets = this._persistenceManager.Query<RenderActionTarget>(
						"idRenderAction = " + action.Id);
				}

				// Sorts the actions by the id
				render.Actions.Sort(OnRA);
			}

			return render;
		}

		/// <summary>
		/// Gets the renders bye group id
		/// </summary>
		/// <param name="idForm">the id of the form</param>
		/// <param name="idGroup">the id of the group</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetRendersByGroup(int idForm, int idGroup)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"idForm = {0} AND idRenderGroup = {1}", idForm, idGroup));
		}

		/// <summary>
		/// Gets the renders by tab id
		/// </summary>
		/// <param name="idForm">the id of the form</param>
		/// <param name="idTab">the id of the tab</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetRendersByTab(int idForm, int idTab)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"idForm = {0} AND idRenderTab = {1}", idForm, idTab));
		}

		/// <summary>
		/// Gets the renders by form id
		/// </summary>
		/// <param name="idForm">the id of the form</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetRendersByForm(int idForm)
		{
			List<Render> renders = this._persistenceManager.Query<Render>(string.Format(
				"idForm = {0}", idForm));

			//Sort by Order
			renders.Sort(new RenderComparer());

			// Loads the extra info for each render
			foreach (Render render in renders)
			{
				render.RenderEx = this._persistenceManager.LoadFirst<RenderEx>(
					string.Format("idRender = {0}", render.Id));
			}

			return renders;
		}

		/// <summary>
		/// Gets the renders by tab id
		/// </summary>
		/// <param name="idForm">the id of the form</param>
		/// <param name="idTab">the id of tab</param>
		/// <param name="idGroup">the id of the group</param>
		/// <param name="bIgnoreTabs">flag to indicate if we should take tabs into account</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetRendersByTabAndGroup(int idForm, int idTab, int idGroup, bool bIgnoreTabs)
		{
			#region Query Params & Elements

			List<VisionParameter> lstParameters = new List<VisionParameter>();
			lstParameters.Add(new VisionParameter("@idForm", EDataType.Int, 0, idForm));
			// The extra flag makes the parameter null when the id is 0, so 0 here means "no group"
			// rather than an id of 0.
			lstParameters.Add(new VisionParameter("@idGroup", EDataType.Int, 0, idGroup == 0, idGroup));

			List<Render> renders;

			if (!bIgnoreTabs)
			{
				// Same rule for the tab: an idTab of 0 is sent as null.
				lstParameters.Add(new VisionParameter("@idTab", EDataType.Int, 0, idTab == 0, idTab));
				renders = this._persistenceManager.Query<Render>("IdForm = @idForm AND " +
					"IdRenderTab = @idTab AND IdRenderGroup = @idGroup", lstParameters);
			}
			else
			{
				// With bIgnoreTabs the tab is left out of the filter, so renders in any tab with
				// this group match.
				renders = this._persistenceManager.Query<Render>("IdForm = @idForm AND " +
					"IdRenderGroup = @idGroup", lstParameters);
			}

			#endregion

			//Sort by Order
			renders.Sort(new RenderComparer());

			// Loads the extra info for each render
			foreach (Render render in renders)
			{
				render.RenderEx = this._persistenceManager.LoadFirst<RenderEx>(
					string.Format("idRender = {0}", render.Id));
			}

			return renders;
		}

		/// <summary>
		/// Gets the renders by their required property
		/// </summary>
		/// <param name="required">the required state of the render to filter</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetRequiredRenders(int required)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"Required = {0}", required));
		}

		/// <summary>
		/// Gets the renders by their visible property
		/// </summary>
		/// <param name="visible">the visible state of the render to filter</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetVisibleRenders(int visible)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"Visible = {0}", visible));
		}

		/// <summary>
		/// Gets the renders by their editable property
		/// </summary>
		/// <param name="editable">the editable state of the render to filter</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetEditableRenders(int editable)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"Editable = {0}", editable));
		}

		/// <summary>
		/// Gets all renders using the specifies button rule id
		/// </summary>
		/// <param name="idButtonRule">the id of the button rule to filter</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetButtonRuleRenders(int idButtonRule)
		{
			return this._persistenceManager.Query<Render>(string.Format(
				"IdButtonRule = {0}", idButtonRule));
		}

		/// <summary>
		/// Gets the candidates renders for does parentForms
		/// </summary>
		/// <param name="idForm">the id of the form to filter</param>
		/// <returns>a collection of renders that match the specified requirements</returns>
		public List<Render> GetParentRendersFoSearchForm(int idForm)
		{
			// RenderType 22 is the render type this filter looks for, limited to renders that
			// display the given form.
			return _persistenceManager.Query<Render>(string.Format(
				"RenderType = 22 and idDisplayForm = {0}", idForm));
		}

		#endregion

		#region RenderGroup

		/// <summary>
		/// Gets the render group for editing
		/// </summary>
		/// <param name="idGroup">the id of the group to load</param>
		/// <returns>a render group object or <b>null</b>
		/// if a tab with the specified id was not found.</returns>
		public RenderGroup GetRenderGroup(int idGroup)
		{
			return this._persistenceManager.Load<RenderGroup>(idGroup);
		}

		#endregion

		#region RenderTab

		/// <summary>
		/// Gets the render tab for editing
		/// </summary>
		/// <param name="idTab">the id of the tab to load</param>
		/// <returns>a render tab object or <b>null</b> if a tab with the specified
		/// id was not found.</returns>
		public RenderTab GetRenderTab(int idTab)
		{
			return this._persistenceManager.Load<RenderTab>(idTab);
		}

		/// <summary>
		/// Gets the tabs names by form id.
		/// </summary>
		/// <param name="idForm">the id of the form</param>
		/// <returns>a collection of render tabs that match the specified requirements.</returns>
		public List<RenderTab> GetTabsByForm(int idForm)
		{
			List<RenderTab> renderTabs = new List<RenderTab>();
			List<int> namesIds = new List<int>();

			List<Render> renders = this._persistenceManager.Query<Render>(string.Format(
				"idForm = {0}", idForm));

			//Sort by Order
			renders.Sort(new RenderComparer());

			foreach (Render render in renders)
			{
				//Loads the RenderTab if needed
				if (render.IdRenderTab!= null && !namesIds.Contains(render.IdRenderTab.Value))
				{
					RenderTab renderTab = this._persistenceManager.Load<RenderTab>((int)render.IdRenderTab);
					if (renderTab!=null)
                    {
                        // Metadata type 24 selects tab translations.
                        renderTab.LocalizationResources = this._persistenceManager.Query<LocalizationResourceMDData>(String.Format("idLgMetadata = {0} AND idSurrogateKey = {1}", 24, renderTab.Id));
						renderTabs.Add(renderTab);
                    }
					namesIds.Add((int)render.IdRenderTab);
				}
			}

			return renderTabs;
		}

		#endregion

		#region RenderGroups

		/// <summary>
		/// Gets the groups by form and container (tab) id
		/// </summary>
		/// <param name="idForm">the id of the form</param>
		/// <param name="idTab">the id of the tab</param>
		/// <returns>a collection of RenderGroup</returns>
		public List<RenderGroup> GetGroupsByContainer(int idForm, int idTab)
		{
			List<RenderGroup> cRenderGroups = new List<RenderGroup>();
			List<int> cIds = new List<int>();

			//Parameter declaration
			List<VisionParameter> lstParameters = new List<VisionParameter>();
			lstParameters.Add(new VisionParameter("@idForm", EDataType.Int, 0, idForm));
			// An idTab of 0 is sent as null, which selects renders that have no tab.
			lstParameters.Add(new VisionParameter("@idTab", EDataType.Int, 0, idTab == 0, idTab));

			//Queries
			List<Render> cRenders = this._persistenceManager.Query<Render>("IdForm = @idForm AND " +
				"IdRenderTab = @idTab", lstParameters);

			//Sort by Order
			cRenders.Sort(new RenderComparer());

			foreach (Render render in cRenders)
			{
				if (render.IdRenderGroup != null && !cIds.Contains(render.IdRenderGroup.Value))
				{
					//Load Render Group
					RenderGroup renderGroup = _persistenceManager.Load<RenderGroup>(render.IdRenderGroup.Value);

					//Only add to list if de the RenderGroup Exist
					if (renderGroup != null)
					{
						// A group takes the Order of the first render in it after sorting, so
						// groups follow render order.
						renderGroup.Order = render.Order;
                        // Metadata type 23 selects group translations.
                        renderGroup.LocalizationResources = _persistenceManager.Query<LocalizationResourceMDData>(String.Format("idLgMetadata = {0} AND idSurrogateKey = {1}", 23, renderGroup.Id));

						//Resources and values are asssigned correctly in load process, no necesity to update the group
						cRenderGroups.Add(renderGroup);
					}
					cIds.Add(render.IdRenderGroup.Value);
				}
			}

			return cRenderGroups;
		}

		#endregion

		#region User Fields

		/// <summary>
		/// Gets all user fields.
		/// </summary>
		/// <returns>a collection of user fields</returns>
		public List<UserField> GetAllUserFields()
		{
			return this._persistenceManager.Query<UserField>(string.Empty);
		}

		/// <summary>
		/// Gets the user field due to its id.
		/// </summary>
		/// <param name="idUserField">the id of the user field.</param>
		/// <returns>a user field object or <b>null</b> if a user field using the
		/// specified id couldn't be found.</returns>
		public UserField GetUserField(int idUserField)
		{
			return this._persistenceManager.Load<UserField>(idUserField);
		}

		/// <summary>
		/// Gets the user field due to its guid.
		/// </summary>
		/// <param name="guidUserField">the guid of the user field.</param>
		/// <returns>a user field object or <b>null</b> if a user field using the
		/// specified guid couldn't be found.</returns>
		public UserField GetUserField(Guid guidUserField)
		{
			//Parameter declaration
			List<VisionParameter> lstParameters = new List<VisionParameter>();
			lstParameters.Add(new VisionParameter("@guid", EDataType.Guid, 0, guidUserField));

			List<UserField> lstUserFields = this._persistenceManager.Query<UserField>("Guid = @guid", lstParameters);
			// Returns the first match only; if more than one user field shares the Guid, the rest
			// are ignored.
			if (lstUserFields.Count > 0)
			{
				return lstUserFields[0];
			}
			return null;
		}

		/// <summary>
		/// Gets the user field attribute types.
		/// </summary>
		/// <param name="idUserField">the id of the user field.</param>
		/// <returns>a collection of attribute types associated to the
		/// specified user field.</returns>
		public List<UserFieldAttributeType> GetUserFieldAttributeTypes(int idUserField)
		{
			return this._persistenceManager.Query<UserFieldAttributeType>(
				string.Format("idUserField = {0}", idUserField));
		}


		/// <summary>
		/// Gets the user field parameters.
		/// </summary>
		/// <param name="idUserField">the id of the user field.</param>
		/// <returns>a collection of parameters associated to the
		/// specified user field.</returns>
		public List<UserFieldParameter> GetUserFieldParameters(int idUserField)
		{
			return this._persistenceManager.Query<UserFieldParameter>(
				string.Format("idUserField = {0}", idUserField));
		}

		/// <summary>
		/// Tries to get the render info of a user field render type
		/// </summary>
		/// <param name="idUserField">the id of the user field type</param>
		/// <returns>a render type info</returns>
		public int GetRenderTypeIdForUserField(int idUserField)
		{
			// Throws if no render type row exists for the user field, since Id is read from the
			// LoadFirst result with no null check.
			return this._persistenceManager.LoadFirst<RenderTypeTable>(
				string.Format("idUserField = {0}", idUserField)).Id;
		}

		#endregion

		#region Querys

		/// <summary>
		/// Returns all queries
		/// </summary>
		/// <returns></returns>
		public List<QueryForm> GetAllQueryForms()
		{
			return this._persistenceManager.Query<QueryForm>(string.Empty);
		}

		#endregion

		#region Save Methods

		/// <summary>
		/// Determines wether the specified form is displayed by other grids or not.
		/// </summary>
		/// <param name="idForm">The id of the form</param>
		/// <param name="idGridRender">The id of the grid render that owns the form</param>
		/// <returns>
		/// 	<c>true</c> if the specified id form is displayed by other grids; otherwise, <c>false</c>.
		/// </returns>
		public bool IsDisplayedByOtherGrids(int idForm, int idGridRender)
		{
			int count = Convert.ToInt32(this._persistenceManager.Aggregate<Render>(EAggregateFunction.Count,
				"id", string.Format("idDisplayForm = {0} AND Id <> {1}", idForm, idGridRender)));

			return count > 0;
		}
        
        /// <summary>
		/// Persist formclass and form
		/// </summary>
		/// <param name="form">Form to persist</param>
		/// <returns>Persisted form</returns>
		public Form PersistForm(Form form)
        {
            // The form class is saved first because the form needs the class id that this save
            // returns.
            form.IdFormClass = _persistenceManager.CreateOrUpdate(form.FormClass);
            _persistenceManager.CreateOrUpdate(form);
  
            return form;
        }

		/// <summary>
		/// Persist render with renderex data
		/// </summary>
		/// <param name="render">Render to persist</param>
		/// <returns>Persisted render</returns>
		public Render PersistRender(Render render)
		{
            try
            {
                _persistenceManager.CreateOrUpdate(render);
            }
            catch (DatabaseOperationException ex)
            {
                // A unique-key failure on RENDER_UKG means a render with this Guid already exists
                // under another id; the stored id is taken over and the save is retried as an
                // update. Any other database failure is rethrown unchanged.
                if (ex.InnerException.Message.Contains("RENDER_UKG"))
                {
                    /* Sometimes, development mode is automatically updating the renders, and the 
                     * forms designer doesn't know the latest guid, while the render already exists.
                     * This part tries to get the latest id assigned to that render
                     */

                    //Parameter declaration
                    List<VisionParameter> lstParameters = new List<VisionParameter>();
                    lstParameters.Add(new VisionParameter("@guid", EDataType.Guid, 0, render.Guid));

                    Render currentRender = this._persistenceManager.LoadFirst<Render>("guid = @guid", lstParameters);
                    // If no render with this Guid is found, the exception is swallowed and the
                    // method goes on with the unsaved render and its unchanged id.
                    if (currentRender != null)
                    {
                        render.Id = currentRender.Id;
                        _persistenceManager.CreateOrUpdate(render);
                    }
                }
                else
                {
                    throw;
                }
            }

			if (render.RenderEx != null)
			{
				RenderEx renderEx = this._persistenceManager.LoadFirst<RenderEx>(
					string.Format("idRender = {0}", render.Id));

				if (renderEx == null)
				{
					renderEx = new RenderEx();
					renderEx.IdRender = render.Id;
				}

				renderEx.Xml = render.RenderEx.Xml;

				// An empty Xml removes the extra row instead of saving it; a non-empty one is
				// saved and replaces the render's RenderEx so the caller sees the stored id.
				if (renderEx.Xml.Length > 0)
				{
					this._persistenceManager.CreateOrUpdate(renderEx);
					render.RenderEx = renderEx;
				}
                else if (renderEx.Id > 0)
                {
                    this._persistenceManager.Delete(renderEx);
                }
			}

			return render;
		}

		/// <summary>
		/// Persist render action with targets
		/// </summary>
		/// <param name="action">Action to persist</param>
		/// <returns>Persisted action</returns>
		public RenderAction PersistRenderAction(RenderAction action)
		{
			this._persistenceManager.CreateOrUpdate(action);

			// Each target takes the action's id after the action is saved, so new actions pass
			// their fresh id to their targets.
			foreach (RenderActionTarget target in action.Targets)
			{
				target.IdRenderAction = action.Id;
				this._persistenceManager.CreateOrUpdate(target);
			}

			return action;
		}

		/// <summary>
		/// Persist renderBehavior
		/// </summary>
		/// <param name="behaviour">Behaviour to persist</param>
		/// <returns>Persisted behaviour</returns>
		public RenderBehaviour PersistRenderBehaviour(RenderBehaviour behaviour)
		{
			this._persistenceManager.CreateOrUpdate(behaviour);

			return behaviour;
		}

		/// <summary>
		/// Persist render validation
		/// </summary>
		/// <param name="validation">Validation to persist</param>
		/// <returns>Persisted validation</returns>
		public RenderValidation PersistRenderValidation(RenderValidation validation)
		{
			this._persistenceManager.CreateOrUpdate(validation);

			return validation;
		}

		/// <summary>
		///  Persist render Tab
		/// </summary>
		/// <param name="tab">Tab to persist</param>
		/// <returns>Persisted tab</returns>
		public RenderTab PersistRenderTab(RenderTab tab)
		{
			this._persistenceManager.CreateOrUpdate(tab);

			return tab;
		}

		/// <summary>
		/// Persist render group
		/// </summary>
		/// <param name="group">Group to persist</param>
		/// <returns>Persisted group</returns>
		public RenderGroup PersistRenderGroup(RenderGroup group)
		{					
			this._persistenceManager.CreateOrUpdate(group);

			return group;
		}

		/// <summary>
		/// Persist render Localization
		/// </summary>
		/// <param name="localization">Localization resource to persist</param>
		/// <returns>Persisted localization resource</returns>
		public LocalizationResourceMDData PersistRenderLocalizationResources(LocalizationResourceMDData localization)
		{
			this._persistenceManager.CreateOrUpdate(localization);

			return localization;
		}

		/// <summary>
		/// Wherever a form has been updated, notify it to remove the cached form.
		/// </summary>
		/// <param name="idForm">The ID of the form being updated</param>
		public void CleanFormMetadata(int idForm)
		{
			// Removing the FormMD rows is how the cached metadata is cleared; the next read has to
			// rebuild it.
			this._persistenceManager.Delete<FormMD>(string.Format("idForm = {0}", idForm));
		}

		/// <summary>
		/// Wherever a form has been updated, notify it to remove the cached form, by entity
		/// </summary>
		/// <param name="idEntity">The ID of the entity being updated</param>
		public void CleanFormMetadataByEntity(int idEntity)
		{
			this._persistenceManager.Delete<FormMD>(string.Format("idEntity = {0}", idEntity));
		}

		/// <summary>
		/// Cleans all cache
		/// </summary>
		public void CleanAllFormMetadata()
		{
			// The empty filter means no condition, so every FormMD row is removed.
			this._persistenceManager.Delete<FormMD>("");
		}

		/// <summary>
		/// Deletes all form entries according to specified form id
		/// </summary>
		/// <param name="idForm">Form id to delete</param>
		public void DeleteForm(int idForm)
		{
			// Loaded before anything is deleted because its IdFormClass is needed after the form
			// row is gone; a missing form makes the later count step throw.
			Form formToDelete = this._persistenceManager.Load<Form>(idForm);

			// Renders go first so that no render rows keep pointing at a deleted form.
			List<Render> renders = this.GetRendersByForm(idForm);

			foreach (Render item in renders)
			{
				this.DeleteRender(item.Id);
			}

            //First, search any form whose indicates that this form is his version
		    List<Form> children = _persistenceManager.Query<Form>("idFormParentVersion = " + idForm);
		    // Forms that name this one as their parent version are detached before the delete, so
		    // no child keeps an id of a removed form.
		    foreach (Form child in children)
		    {
		        child.IdFormParentVersion = null;
                _persistenceManager.Update(child);
		    }
            
            //Deletes the forms
		    _persistenceManager.Delete<Form>(idForm);

			// Counts the other forms that still share the class; "id <> idForm" keeps the count
			// right even if the deleted row were still visible. With zero left the class is
			// removed too, so a class never outlives its last form.
			int count = Convert.ToInt32(this._persistenceManager.Aggregate<Form>(EAggregateFunction.Count, 
				"id", "idFormClass = " + formToDelete.IdFormClass + " AND id <> " + idForm));

			//Deletes the forms class
			if (count == 0)
			{
				this._persistenceManager.Delete<FormClass>(formToDelete.IdFormClass);
			}
		}

		/// <summary>
		/// Deletes all the elements within the render
		/// </summary>
		/// <param name="idRender">the id of the render to delete</param>
		public void DeleteRender(int idRender)
		{
			// Loaded before deletion because IdButtonInterface is read after the render row is
			// removed; an id with no render makes that read throw.
			Render deletedRender = _persistenceManager.Load<Render>(idRender);
			GlobalizationDataFacade globalization = new GlobalizationDataFacade(this._persistenceManager, null);
			
			this._persistenceManager.Delete<UserCache>(string.Format("idRender = {0}", idRender));

			List<RenderValidation> list = _persistenceManager.Query<RenderValidation>(string.Format(
				"idRender = {0}", idRender));
			// Translations of each validation are removed while the validation ids can still be
			// queried; after the validation delete below they could not be found.
			foreach (RenderValidation item in list)
			{
				globalization.DeleteMDData(151, item.Id);
			}
			this._persistenceManager.Delete<RenderValidation>(string.Format("idRender = {0}", idRender));

			this._persistenceManager.Delete<RenderValidation>(string.Format("idRender = {0}", idRender));
			this._persistenceManager.Delete<RenderBehaviour>(string.Format("idRender = {0}", idRender));
			// Targets are deleted through their action before the actions themselves, so no target
			// is left pointing at a removed action.
			this._persistenceManager.Delete<RenderActionTarget>(string.Format("Action.idRender = {0}", idRender));
			this._persistenceManager.Delete<RenderAction>(string.Format("idRender = {0}", idRender));
			this._persistenceManager.Delete<RenderEx>(string.Format("idRender = {0}", idRender));
			this._persistenceManager.Delete<BusinessEntities.Reports.Runtime.StoredQueryValue>(string.Format("idRender = {0}", idRender));
            this._persistenceManager.Delete<ECMMetaData>(String.Format("IdRender = {0}", idRender));


            // The render's own translations and the row itself are deleted last, after every row
            // that refers to the render by idRender.
            globalization.DeleteMDData(63, idRender);
			this._persistenceManager.Delete<Render>(idRender);

			// The button interface instance is removed only after the render, and only when one
			// was set.
			if (deletedRender.IdButtonInterface != null)
			{
				this._parentDataContext.Integration.DeleteInterfaceInstance(deletedRender.IdButtonInterface.Value, false);
			}
		}

		/// <summary>
		/// Deleted all forms and classes referenced by scope def
		/// </summary>
		/// <param name="scopeDefinition"></param>
		public void DeleteForms(ScopeDefinition scopeDefinition)
		{
			// Each form goes through DeleteForm, so its renders, child links and possibly its
			// class are removed as well.
			List<Form> forms = this.GetFormsByScopeDefinition(scopeDefinition.IdScopeDef);
			foreach (Form form in forms)
			{
				this.DeleteForm(form.Id);
			}
		}
		#endregion
	}
}
