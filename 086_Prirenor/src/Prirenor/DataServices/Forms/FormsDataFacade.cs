using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Forms.Comparers;
using Prirenor.BusinessEntities.Forms.Runtime;
using Prirenor.BusinessEntities.Globalization;
using Prirenor.BusinessEntities.Reports.Runtime;
using Prirenor.BusinessEntities.Scopes;
using Prirenor.DA.Defs;
using Prirenor.DataServices.Globalization;
using Prirenor.Persistence;
using Prirenor.Persistence.Exceptions;
using Prirenor.Persistence.Parameter;
using Prirenor.BusinessEntities.ECM;

namespace Prirenor.DataServices.Forms
{
	public sealed class FormsDataFacade : BaseDataFacade
	{
		internal FormsDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}

		public Form GetForm(PrirenorId idForm)
		{
			return GetForm(idForm, true);
		}

		/// <summary>
		/// Get form from Guid
		/// </summary>
		/// <param name="formGuid"></param>
		/// <returns></returns>
		public Form GetFormByGuid(Guid formGuid)
		{
			Form form = _persistenceManager.Load<Form>(formGuid, false);

			return form;
		}

		/// <summary>
		/// Returns the form with all its relationships
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="loadAllRelations"></param>
		/// <returns></returns>
		public Form GetForm(PrirenorId idForm, bool loadAllRelations)
		{
			return GetForm(idForm, loadAllRelations, true);
		}

		/// <summary>
		/// Returns the form with all its relationships
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="loadAllRelations"></param>
		/// <returns></returns>
		public Form GetForm(PrirenorId idForm, bool loadAllRelations, bool bLoadFormClass)
		{
			// The false passed to Load here matches the one used by the other single-entity
			// loaders in this class.
			Form form = _persistenceManager.Load<Form>(idForm, false);
			if (form == null)
			{
				return null;
			}

			if (bLoadFormClass)
			{
				form.FormClass = _persistenceManager.Load<FormClass>(form.IdFormClass);
			}

			if (loadAllRelations)
			{
				// Get renders
				form.Renders = _persistenceManager.Query<Render>("idForm = " + form.Id);

				foreach (var render in form.Renders)
				{
					render.Group = _persistenceManager.Load<RenderGroup>(render.IdRenderGroup, false);
					render.Tab = _persistenceManager.Load<RenderTab>(render.IdRenderTab, false);

					//Validations
					render.Validations = _persistenceManager.Query<RenderValidation>("idRender = " + render.Id);

					//Behaviours
					render.Behaviours = _persistenceManager.Query<RenderBehaviour>("idRender = " + render.Id);

					//Actions and targets
					render.Actions = _persistenceManager.Query<RenderAction>("idRender = " + render.Id);

					//Advanced configuration
					render.RenderEx = _persistenceManager.LoadFirst<RenderEx>("idRender = " + render.Id);

					//Actions
					render.Form = form;
					foreach (RenderAction act in render.Actions)
					{
						act.Targets = _persistenceManager.Query<RenderActionTarget>("idRenderAction = " + act.Id);
					}
				}
			}

			return form;
		}

		/// <summary>
		/// Retrieves the total versions that contains a form with its formClass id
		/// </summary>
		/// <param name="idFormClass">idFormClass</param>
		/// <returns>total versions</returns>
		public int GetFormVersionsCount(int idFormClass)
		{
			// This counts every version of the class, including ones that are not reusable.
			return Convert.ToInt32(_persistenceManager.Aggregate<Form>(EAggregateFunction.Count, "id", string.Format("idFormClass = {0}", idFormClass)));
		}

		/// <summary>
		/// Returns all forms associated with a specific scope definition
		/// </summary>
		/// <param name="idScopeDefinition"></param>
		/// <returns></returns>
		public List<Form> GetFormsByScopeDefinition(int idScopeDefinition)
		{
			return _persistenceManager.Query<Form>(string.Format("FormClass.idScopeDefinition = {0}", idScopeDefinition));
		}

		/// <summary>
		/// Retrieves the forms by an entity
		/// </summary>
		/// <param name="idEntity">id Entity</param>
		/// <param name="bIsQueryForm"></param>
		/// <returns>list of forms</returns>
		public List<Form> GetFormsByEntity(int idEntity, bool bIsQueryForm)
		{
			// Only reusable forms whose class has no scope definition are returned, so
			// scope-specific forms stay hidden here.
			return _persistenceManager.Query<Form>(string.Format("FormClass.idEntity = {0} AND isQueryForm = {1} AND FormClass.IdScopeDefinition IS NULL AND IsReusable = true", idEntity, bIsQueryForm));
		}

		/// <summary>
		/// Retrieves the administrable forms by an entity
		/// </summary>
		/// <param name="idEntity">id Entity</param>
		/// <returns>list of forms</returns>
		public List<Form> GetAdministrableFormsByEntity(int idEntity)
		{
			// Unlike GetFormsByEntity, this does not filter on IsReusable.
			return _persistenceManager.Query<Form>(string.Format("FormClass.idEntity = {0} AND isQueryForm = false AND FormClass.IdScopeDefinition IS NULL", idEntity));
		}

		/// <summary>
		/// Retrieves forms and widgets available for scope selectors
		/// </summary>
		/// <param name="idEntity">id Entity</param>
		/// <returns>list of forms</returns>
		public List<Form> GetFormElements(int idEntity, bool bIncludeAdministrableForms, bool bIncludeQueryForms, bool bIncludeWizardForms)
		{
			// Each boolean is matched exactly, not as an "include" switch, so passing false
			// excludes forms that have the flag set.
			String query = string.Format("FormClass.idEntity = {0} AND FormClass.IdScopeDefinition IS NULL " +
								/*Reusable*/ " AND IsReusable = true " +
								/*AdministrableForms */ "  AND IsAdministrable = {1} " +
								/*QueryForms*/ " AND isQueryForm = {2} " +
								/*WizardForms*/ " AND IsWizard = {3} ", idEntity, bIncludeAdministrableForms, bIncludeQueryForms, bIncludeWizardForms);
			return _persistenceManager.Query<Form>(query);
		}

		/// <summary>
		/// Retrieves the forms by an task
		/// </summary>
		/// <param name="idTask">id Task</param>
		/// <returns>list of forms</returns>
		public List<Form> GetFormsByTask(int idTask)
		{
			return _persistenceManager.Query<Form>(string.Format("RelatedTask.Id = {0}", idTask));
		}

		/// <summary>
		/// This walks upward recursively through every render that displays this form. Each form
		/// is collected once, even when several renders or paths reach it or display forms form a
		/// cycle.
		/// </summary>
		public List<Form> GetParentForms(int idForm)
		{
			return GetParentForms(idForm, new HashSet<int>());
		}

		private List<Form> GetParentForms(int idForm, HashSet<int> visited)
		{
			List<Form> parentforms = new List<Form>();
			//consultar si el formulario corresponde a algun displayForm de renders que sea grid o fieldset
			List<Render> renderswithparentform = _persistenceManager.Query<Render>(string.Format("IdDisplayForm = {0}", idForm));
			foreach (Render render in renderswithparentform)
			{
				if (!visited.Add(render.IdForm))
				{
					continue;
				}
				// GetForm returns null when the parent form is missing, so the list can contain
				// null entries.
				parentforms.Add(GetForm(render.IdForm, false));

				//comprobamos si este form tambien tiene parent forms
				List<Form> parentformsOfParents = GetParentForms(render.IdForm, visited);
				parentforms.AddRange(parentformsOfParents);
			}
			return parentforms;
		}

		public List<FormClass> GetFormClassByEntity(int idEntity)
		{
			return _persistenceManager.Query<FormClass>(string.Format("IdEntity = {0} ", idEntity));
		}

		public List<FormClass> GetFormClassByEntityWithoutScopeDef(int idEntity)
		{
			return _persistenceManager.Query<FormClass>(string.Format("IdEntity = {0} and IdScopeDefinition is null", idEntity));
		}

		public List<Render> GetRendersUsingThisForm(int idDisplayForm)
		{
			return _persistenceManager.Query<Render>(string.Format("IdDisplayForm = {0}", idDisplayForm));
		}

		/// <summary>
		/// Tries to get the guidForm from it id.
		/// </summary>
		/// Returns guid empty on error
		/// <param name="idForm"></param>
		/// <returns></returns>
		public Guid TryGetGuidFormFromId(int idForm)
		{
			Guid guidForm;

			if (!TryGetGuidFormFromId(idForm, out guidForm))
				guidForm = Guid.Empty;

			return guidForm;
		}

		/// <summary>
		/// Tries to get the idForm from its Guid.
		/// </summary>
		/// Returns -1 on error
		/// <param name="guidForm"></param>
		/// <returns></returns>
		public int TryGetIdFormFromGuid(Guid guidForm)
		{
			int idForm;

			if (!TryGetIdFormFromGuid(guidForm, out idForm))
				idForm = -1;

			return idForm;
		}

		/// <summary>
		/// Tries to get the guidForm from it id.
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="guidForm">out param</param>
		/// <returns></returns>
		public bool TryGetGuidFormFromId(int idForm, out Guid guidForm)
		{
			Form form;

			bool stat = TryGetFormFromId(idForm, out form);
			guidForm = stat ? form.Guid : Guid.Empty;

			return stat;
		}

		/// <summary>
		/// Tries to get the idForm from its Guid.
		/// </summary>
		/// <param name="guidForm"></param>
		/// <param name="idForm">out param</param>
		/// <returns></returns>
		public bool TryGetIdFormFromGuid(Guid guidForm, out int idForm)
		{
			Form form;

			// This routes through the PrirenorId overload with a Guid, so the lookup goes through
			// GetForm rather than GetFormByGuid.
			bool stat = TryGetFormFromId(guidForm, out form);
			idForm = stat ? form.Id : -1;

			return stat;
		}

		/// <summary>
		/// Retrieves a form from an Id. Returns null on error.
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="loadAllRelations"></param>
		/// <param name="loadFormClass"></param>
		/// <returns></returns>
		public Form TryGetFormFromId(PrirenorId idForm, bool loadAllRelations = false, bool loadFormClass = false)
		{
			Form form;
			if (!TryGetFormFromId(idForm, out form, loadAllRelations, loadFormClass))
				form = null;

			return form;
		}

		/// <summary>
		/// Tries to retrieve a form from an id.
		/// Returns true if OK, or false otherwise
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="loadAllRelations"></param>
		/// <param name="form"></param>
		/// <returns></returns>
		public bool TryGetFormFromId(PrirenorId idForm, out Form form, bool loadAllRelations = false, bool loadFormClass = false)
		{
			// This goes through DataContext instead of calling GetForm directly, and always passes
			// the requested flags on.
			form = DataContext.Forms.GetForm(idForm, loadAllRelations, loadFormClass);
			return form != null;
		}

		/// <summary>
		/// Gets the specified render
		/// </summary>
		/// <param name="idRender"></param>
		/// <returns></returns>
		public Render GetRender(int idRender)
		{
			return GetRender(idRender, false);
		}

		/// <summary>
		/// Retrieves a render from it identifier
		/// </summary>
		/// <param name="idRender"></param>
		/// <param name="bLoadAllRelations"></param>
		public Render GetRender(int idRender, bool bLoadAllRelations)
		{
			Render render = _persistenceManager.Load<Render>(idRender, false);

			if (render != null)
			{
				//Always returns the Render EX element
				render.RenderEx = _persistenceManager.LoadFirst<RenderEx>("idRender = " + render.Id);
			}

			if (render != null && bLoadAllRelations)
			{
				//Loads validations
				render.Validations = _persistenceManager.Query<RenderValidation>("idRender = " + render.Id);
				// The validation, behaviour and action lists are sorted by Id so they come back in
				// a stable, creation-ordered sequence.
				render.Validations.Sort(delegate(RenderValidation p1, RenderValidation p2)
				{
					return p1.Id.CompareTo(p2.Id);
				});

				//Loads Behaviours
				render.Behaviours = _persistenceManager.Query<RenderBehaviour>("idRender = " + render.Id);
				render.Behaviours.Sort(delegate(RenderBehaviour p1, RenderBehaviour p2)
				{
					return p1.Id.CompareTo(p2.Id);
				});

				//Loads actions
				render.Actions = _persistenceManager.Query<RenderAction>("idRender = " + render.Id);

				// The 20 selects render labels. DeleteRender removes render labels with 63, so the
				// two calls use different numbers.
				render.LocalizationResources = _persistenceManager.Query<LocalizationResourceMDData>(String.Format("idLgMetadata = 20 and idSurrogateKey = {0}", render.Id));

				//Loads targets and sorts actions
				foreach (RenderAction act in render.Actions)
				{
					act.Targets = _persistenceManager.Query<RenderActionTarget>("idRenderAction = " + act.Id);
				}
				render.Actions.Sort(delegate(RenderAction p1, RenderAction p2)
				{
					return p1.Id.CompareTo(p2.Id);
				});
			}

			return render;
		}

		/// <summary>
		/// Retrieves the renders by the group
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="idGroup"></param>
		/// <returns></returns>
		public List<Render> GetRendersByGroup(int idForm, int idGroup)
		{
			List<Render> list = _persistenceManager.Query<Render>(String.Format("idForm = {0} AND idRenderGroup = {1}", idForm, idGroup));

			return list;
		}

		/// <summary>
		/// Retrieves the renders by the tab
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="idTab"></param>
		/// <returns></returns>
		public List<Render> GetRendersByTab(int idForm, int idTab)
		{
			List<Render> list = _persistenceManager.Query<Render>(String.Format("idForm = {0} AND idRenderTab = {1}", idForm, idTab));

			return list;
		}

		/// <summary>
		/// Retrieves the renders from a form
		/// </summary>
		/// <param name="idForm"></param>
		/// <returns></returns>
		public List<Render> GetRendersByForm(int idForm)
		{
			// Get all renders
			List<Render> list = _persistenceManager.Query<Render>(String.Format("idForm = {0}", idForm));
			// RenderComparer fixes the display order, which the tab and group builders rely on to
			// pick the first occurrence.
			list.Sort(new RenderComparer());

			// Load extended properties
			foreach (var render in list)
			{
				render.RenderEx = _persistenceManager.LoadFirst<RenderEx>(String.Format("idRender = {0}", render.Id));
			}

			// Return results
			return list;
		}

		/// <summary>
		/// Retrieves the renders according to the values passed
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="idTab"></param>
		/// <param name="idGroup"></param>
		/// <param name="bIgnoreTabs"></param>
		/// <returns></returns>
		public List<Render> GetRendersByTabAndGroup(int idForm, int idTab, int idGroup, bool bIgnoreTabs)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@idForm", EDataType.Int, 0, idForm));
			// When the group id is 0 the parameter is flagged through its boolean argument instead
			// of being passed as the value 0.
			parameters.Add(new VisionParameter("@idGroup", EDataType.Int, 0, (idGroup == 0), idGroup));
			List<Render> list;

			if (!bIgnoreTabs)
			{
				// The tab parameter uses the same zero flag as the group parameter.
				parameters.Add(new VisionParameter("@idTab", EDataType.Int, 0, idTab == 0, idTab));
				list = _persistenceManager.Query<Render>("IdForm = @idForm AND IdRenderTab = @idTab AND IdRenderGroup = @idGroup", parameters);
			}
			else
			{
				// No tab info is required
				list = _persistenceManager.Query<Render>("IdForm = @idForm AND IdRenderGroup = @idGroup", parameters);
			}


			// Sort renders
			list.Sort(new RenderComparer());

			// Load extended properties
			foreach (var render in list)
			{
				render.RenderEx = _persistenceManager.LoadFirst<RenderEx>(String.Format("idRender = {0}", render.Id));
			}

			// Return results
			return list;
		}

		/// <summary>
		/// Retrieves the renders according to its required attribute
		/// </summary>
		/// <param name="required"></param>
		/// <returns></returns>
		public List<Render> GetRequiredRenders(int required)
		{
			return _persistenceManager.Query<Render>(String.Format("Required = {0}", required));
		}

		/// <summary>
		/// Retrieves the renders according to its visible attribute
		/// </summary>
		/// <param name="visible"></param>
		/// <returns></returns>
		public List<Render> GetVisibleRenders(int visible)
		{
			return _persistenceManager.Query<Render>(String.Format("Visible = {0}", visible));
		}

		/// <summary>
		/// Retrieves the renders according to its editable attribute
		/// </summary>
		/// <param name="editable"></param>
		/// <returns></returns>
		public List<Render> GetEditableRenders(int editable)
		{
			return _persistenceManager.Query<Render>(String.Format("Editable = {0}", editable));
		}

        /// <summary>
        /// Retrieves the renders according to its button rule
        /// </summary>
        /// <param name="idButtonRule"></param>
        /// <returns></returns>
        public List<Render> GetButtonRuleRenders(Guid idButtonRule)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@guidButtonRule", EDataType.Guid, 0, idButtonRule));
			return _persistenceManager.Query<Render>("IdButtonRule = @guidButtonRule", parameters);
		}
		
		/// <summary>
		/// Get renders fields of type Form where displayform = idForm and Reports type = 22
		/// </summary>
		/// <param name="idForm">This parameter is used to identify those fields that uses the form that the guid belongs to</param>
		/// <returns></returns>
		public List<Render> GetParentRendersFoSearchForm(int idForm)
		{
			// The 22 marks the render type that refers to a search form through idDisplayForm.
			return _persistenceManager.Query<Render>(String.Format("RenderType = 22 and idDisplayForm = {0}", idForm));
		}

		/// <summary>
		/// Retreives a given RenderGroup using its id
		/// </summary>
		/// <param name="idGroup"></param>
		/// <returns></returns>
		public RenderGroup GetRenderGroup(int idGroup)
		{
			return _persistenceManager.Load<RenderGroup>(idGroup, false);
		}

		/// <summary>
		/// Retreives a given RenderTab using its id
		/// </summary>
		/// <param name="idTab"></param>
		/// <returns></returns>
		public RenderTab GetRenderTab(int idTab)
		{
			return _persistenceManager.Load<RenderTab>(idTab, false);
		}

		/// <summary>
		/// Retrieves the tabs of a given form
		/// </summary>
		/// <param name="idForm"></param>
		/// <returns></returns>
		public List<RenderTab> GetTabsByForm(int idForm)
		{
			List<RenderTab> list = new List<RenderTab>();
			List<int> ids = new List<int>();

			// Tabs are collected in render order, each at most once, keyed by the tab id. An id
			// whose tab fails to load is still recorded, so it is not tried again.
			List<Render> renders = _persistenceManager.Query<Render>(String.Format("idForm = {0}", idForm));

			// Sort renders
			renders.Sort(new RenderComparer());
			foreach (Render render in renders)
			{
				if (render.IdRenderTab != null)
				{
					if (!ids.Contains(render.IdRenderTab.Value))
					{
						RenderTab tab = _persistenceManager.Load<RenderTab>(render.IdRenderTab.Value, false);

						if (tab != null)
						{
							//Load localization
							tab.LocalizationResources = _persistenceManager.Query<LocalizationResourceMDData>(String.Format("idLgMetadata = 24 AND idSurrogateKey = {0}", tab.Id));

							list.Add(tab);
						}

						ids.Add(render.IdRenderTab.Value);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Get Groups of containers form with the possibility to filter by Tab
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="idTab"></param>
		/// <returns></returns>
		public List<RenderGroup> GetGroupsByContainer(int idForm, int idTab)

		{
			List<RenderGroup> list = new List<RenderGroup>();
			List<int> ids = new List<int>();
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@idForm", EDataType.Int, 0, idForm));
			parameters.Add(new VisionParameter("@idTab", EDataType.Int, 0, idTab == 0, idTab));
			// Only renders on the given tab are considered, with idTab 0 handled through the
			// parameter's flag.
			List<Render> renders = _persistenceManager.Query<Render>("IdForm = @idForm AND IdRenderTab = @idTab", parameters);

			// Sort renders
			renders.Sort(new RenderComparer());
			foreach (Render render in renders)
			{
				if (render.IdRenderGroup != null)
				{
					if (!ids.Contains(render.IdRenderGroup.Value))
					{
						RenderGroup group = _persistenceManager.Load<RenderGroup>(render.IdRenderGroup.Value, false);

						if (group != null)
						{
							//Order
							group.Order = render.Order;

							//Localization resourses
							group.LocalizationResources = _persistenceManager.Query<LocalizationResourceMDData>(String.Format("idLgMetadata = 23 AND idSurrogateKey = {0}", group.Id));

							list.Add(group);
						}

						ids.Add(render.IdRenderGroup.Value);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Retrieves all available user fields
		/// </summary>
		/// <returns></returns>
		public List<UserField> GetAllUserFields()
		{
			return _persistenceManager.Query<UserField>(String.Empty);
		}

		/// <summary>
		/// Gets a given user field by it id
		/// </summary>
		/// <param name="idUserField"></param>
		/// <returns></returns>
		public UserField GetUserField(int idUserField)
		{
			return _persistenceManager.Load<UserField>(idUserField, false);
		}

		/// <summary>
		/// Gets user field using its guid
		/// </summary>
		/// <param name="guidUserField"></param>
		/// <returns></returns>
		public UserField GetUserField(Guid guidUserField)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@guid", EDataType.Guid, 0, guidUserField));

			List<UserField> ret = _persistenceManager.Query<UserField>(String.Format("Guid = @guid"), parameters);

			// Only the first match is returned when several user fields share a Guid, and null
			// when none do.
			if (ret.Count > 0)
			{
				return ret[0];
			}
			return null;
		}

		/// <summary>
		/// Retrieves user field attributes types
		/// </summary>
		/// <param name="idUserField"></param>
		/// <returns></returns>
		public List<UserFieldAttributeType> GetUserFieldAttributeTypes(int idUserField)
		{
			return _persistenceManager.Query<UserFieldAttributeType>(String.Format("idUserField = {0}", idUserField));
		}

		/// <summary>
		/// Retrieves user field parameters associated to a given user field
		/// </summary>
		/// <param name="idUserField"></param>
		/// <returns></returns>
		public List<UserFieldParameter> GetUserFieldParameters(int idUserField)
		{
			return _persistenceManager.Query<UserFieldParameter>(String.Format("idUserField = {0}", idUserField));
		}

		/// <summary>
		/// Gets the render type associated to a user field
		/// </summary>
		/// <param name="idUserField"></param>
		/// <returns></returns>
		public int GetRenderTypeIdForUserField(int idUserField)
		{
			// This throws when no render type is linked to the user field, because LoadFirst's
			// result is dereferenced directly.
			return _persistenceManager.LoadFirst<RenderTypeTable>(String.Format("idUserField = {0}", idUserField)).Id;
		}

		/// <summary>
		/// Gets all available query forms plus their relevant relationships whenever
		/// </summary>
		/// <returns></returns>
		public List<QueryForm> GetAllQueryForms()
		{
			return _persistenceManager.Query<QueryForm>(String.Empty);
		}

		/// <summary>
		/// Return true if there is another grid displaying a given form, otherwise returns false
		/// </summary>
		/// <param name="idForm"></param>
		/// <param name="idGridRender"></param>
		/// <returns></returns>
		public bool IsDisplayedByOtherGrids(int idForm, int idGridRender)
		{
			// The grid render itself is excluded, so a count above zero means some other render
			// still displays the form.
			return Convert.ToInt32(_persistenceManager.Aggregate<Render>(EAggregateFunction.Count, "id", String.Format("idDisplayForm = {0} AND Id <> {1}", idForm, idGridRender))) > 0;
		}

		/// <summary>
		/// Persistes a given form and its relationships
		/// </summary>
		/// <param name="form"></param>
		/// <returns></returns>
		public Form PersistForm(Form form)
		{
			//Saves formclass
			form.IdFormClass = (int)_persistenceManager.CreateOrUpdate(form.FormClass);
			//Saves the form version
			_persistenceManager.CreateOrUpdate(form);

			return form;
		}

		/// <summary>
		/// Persists the given render
		/// </summary>
		/// <param name="render"></param>
		public Render PersistRender(Render render)
		{
			//Save render
			try
			{
				_persistenceManager.CreateOrUpdate(render);
			}
			catch (DatabaseOperationException ex)
			{
				// A clash on RENDER_UKG means a render with the same Guid already exists. The
				// incoming render takes over that row's Id and is saved again as an update. If no
				// row is found by Guid, nothing is saved and no error is raised. Every other
				// database error is rethrown unchanged.
				if (ex.InnerException.Message.Contains("RENDER_UKG"))
				{
					//if there is a duplicate Guid, Load by Guid and retry save
					List<VisionParameter> parameters = new List<VisionParameter>();
					parameters.Add(new VisionParameter("@guid", EDataType.Guid, 0, render.Guid));

					Render existingRender = _persistenceManager.LoadFirst<Render>("guid = @guid", parameters);
					if(existingRender != null)
					{
						render.Id = existingRender.Id;
						_persistenceManager.CreateOrUpdate(render);						
					}
				}
				else
				{
					throw;
				}
			}

			// Save Render Extended
			if (render.RenderEx != null)
			{
				var renderEx = _persistenceManager.LoadFirst<RenderEx>(String.Format("idRender = {0}", render.Id));
				if (renderEx == null)
				{
					renderEx = new RenderEx();
					renderEx.IdRender = render.Id;
				}
				renderEx.Xml = render.RenderEx.Xml;

				// An empty Xml counts as "no extended properties". A stored row is deleted, and a
				// new unsaved one (Id 0) is simply dropped. In that case render.RenderEx keeps the
				// caller's object.
				if (renderEx.Xml.Length > 0)
				{
					_persistenceManager.CreateOrUpdate(renderEx);
					render.RenderEx = renderEx;
				}
				else if (renderEx.Id > 0)
				{
					// Delete Render Extended
					_persistenceManager.Delete(renderEx);
				}
			}

			return render;
		}

		/// <summary>
		/// Persists a rendeAction and its targets
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public RenderAction PersistRenderAction(RenderAction action)
		{
			_persistenceManager.CreateOrUpdate(action);
			//Save targets
			foreach (var t in action.Targets)
			{
				t.IdRenderAction = action.Id;
				_persistenceManager.CreateOrUpdate(t);
			}
			return action;
		}

		/// <summary>
		/// Persists a render behaviour
		/// </summary>
		/// <param name="behaviour"></param>
		/// <returns></returns>
		public RenderBehaviour PersistRenderBehaviour(RenderBehaviour behaviour)
		{
			_persistenceManager.CreateOrUpdate(behaviour);
			return behaviour;
		}

		/// <summary>
		/// Persists a render validation
		/// </summary>
		/// <param name="validation"></param>
		/// <returns></returns>
		public RenderValidation PersistRenderValidation(RenderValidation validation)
		{
			_persistenceManager.CreateOrUpdate(validation);
			return validation;
		}

		/// <summary>
		/// Saves the given render tab
		/// </summary>
		/// <param name="tab"></param>
		/// <returns></returns>
		public RenderTab PersistRenderTab(RenderTab tab)
		{
			//Save tab
			_persistenceManager.CreateOrUpdate(tab);

			return tab;
		}

		/// <summary>
		/// Saves the given render group
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		public RenderGroup PersistRenderGroup(RenderGroup group)
		{
			//Save Group
			_persistenceManager.CreateOrUpdate(group);

			return group;
		}

		/// <summary>
		/// Saves the given localizationResource
		/// </summary>
		/// <param name="localization"></param>
		/// <returns></returns>
		public LocalizationResourceMDData PersistRenderLocalizationResources(LocalizationResourceMDData localization)
		{
			//Save localization
			_persistenceManager.CreateOrUpdate(localization);

			return localization;
		}

		/// <summary>
		/// Cleans the metadata for the specified form
		/// </summary>
		/// <param name="idForm"></param>
		public void CleanFormMetadata(int idForm)
		{
			_persistenceManager.Delete<FormMD>(String.Format("idForm = {0}", idForm));
		}

		/// <summary>
		/// Cleans the metadata for the forms related to an entity
		/// </summary>
		/// <param name="idEntity"></param>
		public void CleanFormMetadataByEntity(int idEntity)
		{
			_persistenceManager.Delete<FormMD>(string.Format("idEntity = {0}", idEntity));
		}

		public void CleanAllFormMetadata()
		{
			// An empty filter removes cached metadata for every form.
			_persistenceManager.Delete<FormMD>("");
		}

		/// <summary>
		/// Deletes a given form and its parent class whether there is not other forms that uses it
		/// </summary>
		/// <param name="idForm"></param>
		public void DeleteForm(Int32 idForm)
		{
			// The form is loaded up front because its IdFormClass is needed after the form row
			// itself has been deleted.
			Form form = _persistenceManager.Load<Form>(idForm);

			//Loads all form renders and deletes them
			List<Render> renders = this.GetRendersByForm(idForm);

			foreach (var render in renders)
			{
				this.DeleteRender(render.Id);
			}

			//Find an unlink all children form with this parent version, it can be correctly used for future versioning
			var childForms = _persistenceManager.Query<Form>(String.Concat("idFormParentVersion = ", idForm));
			foreach (var childForm in childForms)
			{
				childForm.IdFormParentVersion = null;
				_persistenceManager.Update(childForm);
			}

			//Deletes the form
			_persistenceManager.Delete<Form>(idForm);

			//If the formclass hasn't any other versions, then delete it too
			if (Convert.ToInt32(_persistenceManager.Aggregate<Form>(EAggregateFunction.Count, "id", String.Concat("idFormClass = ", form.IdFormClass, " AND id <> ", idForm))) == 0)
			{
				_persistenceManager.Delete<FormClass>(form.IdFormClass);
			}
		}

		/// <summary>
		/// Deletes a given render and all its children elements
		/// </summary>
		/// <param name="idRender"></param>
		public void DeleteRender(int idRender)
		{
			// Saves the button interface id for deletion
			Render render = _persistenceManager.Load<Render>(idRender);

			// Delete render localization resoruces
			GlobalizationDataFacade globalizationFacade = new GlobalizationDataFacade(_persistenceManager, null);

			//Delete user cache
			_persistenceManager.Delete<UserCache>("idRender = " + idRender);
			//Delete validation localization resources
			foreach (var render_validation in _persistenceManager.Query<RenderValidation>("idRender = " + idRender))
			{
				globalizationFacade.DeleteMDData(151, render_validation.Id);
			}

			//Deletes all validation related to the render
			_persistenceManager.Delete<RenderValidation>("idRender = " + idRender);
			_persistenceManager.Delete<RenderValidation>("idRender = " + idRender);

			//Deletes render behaviours
			_persistenceManager.Delete<RenderBehaviour>("idRender = " + idRender);

			//Deletes render action targets
			_persistenceManager.Delete<RenderActionTarget>("Action.idRender = " + idRender);

			//Deletes render actions
			_persistenceManager.Delete<RenderAction>("idRender = " + idRender);

			//Deletes render extended properties
			_persistenceManager.Delete<RenderEx>("idRender = " + idRender);

			// Delete query render values
			_persistenceManager.Delete<StoredQueryValue>("idRender = " + idRender);

			// ECM config
			_persistenceManager.Delete<ECMMetaData>("IdRender = " + idRender);

			//Deletes render localization resources
			globalizationFacade.DeleteMDData(63, idRender);

			//Deletes render
			_persistenceManager.Delete<Render>(idRender);

			// Deletes button interface that belongs to the render
			if (render.IdButtonInterface != null)
				DataContext.Integration.DeleteInterfaceInstance(render.IdButtonInterface.Value, false);

			
		}

		/// <summary>
		/// Deletes all queryForms associated with a scope definition
		/// </summary>
		/// <param name="scopeDefinition"></param>
		public void DeleteForms(ScopeDefinition scopeDefinition)
		{
			//QueryForm
			List<Form> queryForms = GetFormsByScopeDefinition(scopeDefinition.IdScopeDef);
			foreach (Form queryForm in queryForms)
			{
				DeleteForm(queryForm.Id);
			}
		}
	}
}
