/*
 * Reads, saves and deletes form definitions and their render rows through the shared persistence
 * manager inherited from BaseDataFacade. Forms and renders are looked up either by integer id or
 * by guid, and every render list is sorted with a dedicated comparer before it is returned. When
 * asked, the form getters attach renders by calling the render queries in this class: BAForm gets
 * one render list, and BASearchForm gets separate condition and result lists. Bulk render deletion
 * first clears each render's parent link and updates it, and only then deletes the rows.
 */
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Forms.Comparers;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using System;
using System.Collections.Generic;

namespace Prirenor.DataServices.Forms
{
    /// <summary>
    /// Data facade for BAForm entity and render
    /// </summary>
    public class BAFormDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Internal, so instances are created inside this assembly, which supplies the persistence
        /// manager and the parent data context that every query here runs against.
        /// </summary>
        internal BAFormDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) :
            base(persistenceManager, parentDataContext)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the BAForm entity given its id, optionally with its renders
        /// </summary>
        /// <param name="idForm">Form id</param>
        /// <param name="loadRenders">Whether the renders are loaded</param>
        /// <returns>Returns a BAForm entity</returns>
        public BAForm GetBAForm(int idForm, bool loadRenders)
        {
            // The form row is loaded first. Renders are fetched by a separate query only when
            // requested, so callers that pass false get a form with no renders added by this
            // method.
            BAForm form = _persistenceManager.Load<BAForm>(idForm, false);
            if (loadRenders)
            {
                // The render list is already sorted by GetBARendersInForm, so the form's Renders
                // collection gets them in comparer order.
                List<BARender> renders = GetBARendersInForm(idForm);
                form.Renders.AddRange(renders);
            }

            return form;
        }

        public BAForm GetBAForm(string formGuid, bool loadRenders)
        {
            // The guid is bound as text, matching the string argument. GetBAFormByGuid binds a
            // System.Guid with EDataType.Guid instead.
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guid", EDataType.Text, 0, formGuid));
            // LoadFirst takes a single row from the filtered query, so if several forms shared a
            // guid, only one would be returned.
            BAForm form = _persistenceManager.LoadFirst<BAForm>("Guid = @guid", pars);
            if (loadRenders)
            {
                // Renders are matched on their GuidForm column rather than on the numeric form id.
                // The two lookups therefore depend on different columns being filled.
                List<BARender> renders = GetBARendersInForm(formGuid);
                form.Renders.AddRange(renders);
            }

            return form;

        }

        /// <summary>
        /// Unlike the string overload, this one has no render-loading option and returns only the
        /// form row.
        /// </summary>
        public BAForm GetBAFormByGuid(Guid formGuid)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guid", EDataType.Guid, 0, formGuid));
            BAForm form = _persistenceManager.LoadFirst<BAForm>("guid = @guid", pars);
            return form;
        }


        /// <summary>
        /// Gets the BARender entity given the primary key specified
        /// </summary>
        /// <param name="idRender">Render id</param>
        /// <returns>Returns a BARender entity</returns>
        public BARender GetBARender(int idRender)
        {
            BARender render = _persistenceManager.Load<BARender>(idRender);

            return render;
        }

        public BARender GetBARender(string guidRender)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guidRender", EDataType.Text, 0, guidRender));
            // Looks up a render by its Guid column, bound as text. LoadFirst means only one match
            // is returned.
            BARender render = _persistenceManager.LoadFirst<BARender>("Guid = @guidRender", pars);

            return render;
        }

        /// <summary>
        /// Gets the renders from a form
        /// </summary>
        /// <param name="idForm">Form id</param>
        /// <returns>Returns a renders collection</returns>
        public List<BARender> GetBARendersInForm(int idForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            // Returns every render whose idBAForm matches, whatever its parent. Nested renders
            // come back in the same flat list.
            List<BARender> renders = _persistenceManager.Query<BARender>("idBAForm = @idBAForm", pars);
            // List.Sort applies BARenderComparer to the results, so the final order comes from
            // that comparer, not from the query.
            renders.Sort(new BARenderComparer());
            
            return renders;
        }

        /// <summary>
        /// Guid counterpart of the id-based query. It filters on GuidForm and uses the same
        /// comparer, so both overloads order their results the same way.
        /// </summary>
        public List<BARender> GetBARendersInForm(string guidForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guidForm", EDataType.Text, 0, guidForm));
            List<BARender> renders = _persistenceManager.Query<BARender>("GuidForm = @guidForm", pars);
            renders.Sort(new BARenderComparer());

            return renders;
        }

        /// <summary>
        /// Gets the renders from a container
        /// </summary>
        /// <param name="idParentRender">Parent render id</param>
        /// <returns>Returns a renders collection</returns>
        public List<BARender> GetBARendersInContainer(int idParentRender)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idParentRender", EDataType.Int, 0, idParentRender));
            // Returns only the direct children of the given render, matched through
            // IdParentRender, not deeper descendants.
            List<BARender> renders = _persistenceManager.Query<BARender>("IdParentRender = @idParentRender", pars);
            renders.Sort(new BARenderComparer());
            
            return renders;
        }

        public List<BARender> GetBARendersInContainer(string guidParentRender)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guidParentRender", EDataType.Text, 0, guidParentRender));
            // Guid counterpart that filters on GuidParent, bound as text.
            List<BARender> renders = _persistenceManager.Query<BARender>("GuidParent = @guidParentRender", pars);
            renders.Sort(new BARenderComparer());

            return renders;
        }

        /// <summary>
        /// Gets the renders from a container
        /// </summary>
        /// <param name="idForm">Form id</param>
        /// <param name="idParentRender">Parent render id</param>
        /// <param name="idRenderType">Render type id</param>
        /// <returns>Returns a renders collection</returns>
        public List<BARender> GetBARendersInContainer(int idForm, int? idParentRender, int idRenderType)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            // This VisionParameter overload takes an extra bool before the value. It is true
            // exactly when idParentRender has no value, e.g. null gives true with a null value,
            // and 5 gives false with 5.
            pars.Add(new VisionParameter("@idParentRender", EDataType.Int, 0, !idParentRender.HasValue, idParentRender));
            pars.Add(new VisionParameter("@RenderType", EDataType.Int, 0, idRenderType));
            // All three conditions must hold, so the result is limited to one form, one parent and
            // one render type at once.
            List<BARender> renders = _persistenceManager.Query<BARender>("idBAForm = @idBAForm AND IdParentRender = @idParentRender AND RenderType = @RenderType", pars);
            renders.Sort(new BARenderComparer());

            return renders;
        }

        public List<BARender> GetBARendersInContainer(string guidForm, string guidParentRender, int idRenderType)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guidForm", EDataType.Text, 0, guidForm));
            // Both null and "" set the flag, so an empty string is treated the same as a missing
            // parent guid.
            bool nullGuidParent = String.IsNullOrEmpty(guidParentRender);
            pars.Add(new VisionParameter("@guidParentRender", EDataType.Text, 0, nullGuidParent, guidParentRender));
            pars.Add(new VisionParameter("@RenderType", EDataType.Int, 0, idRenderType));
            // Same three-way filter as the id overload, but on GuidForm and GuidParent. The render
            // type is still matched by integer.
            List<BARender> renders = _persistenceManager.Query<BARender>("GuidForm = @guidForm AND GuidParent = @guidParentRender AND RenderType = @RenderType", pars);
            renders.Sort(new BARenderComparer());

            return renders;
        }

        public RenderTypeTable GetRenderType(int idRenderType)
        {
            RenderTypeTable renderType = _persistenceManager.Load<RenderTypeTable>(idRenderType);
            return renderType;
        }

        /// <summary>
        /// Creates or Updates a BAForm entity
        /// </summary>
        /// <param name="form">Form entity</param>
        public void CreateOrUpdateBAForm(BAForm form)
        {
            // Whether this inserts or updates is decided inside the persistence manager. This
            // method adds no check of its own.
            _persistenceManager.CreateOrUpdate(form);
        }

        /// <summary>
        /// Creates a BARender entity
        /// </summary>
        /// <param name="render">Render entity</param>
        public void CreateBARender(BARender render)
        {
            // Always takes the create path, unlike CreateOrUpdateBAForm, which lets the
            // persistence manager choose.
            _persistenceManager.CreateEntity(render);
        }

        /// <summary>
        /// Updates a BARender entity
        /// </summary>
        /// <param name="render">Render entity</param>
        public void UpdateBARender(BARender render)
        {
            // Always takes the update path.
            _persistenceManager.Update(render);
        }

        /// <summary>
        /// Saves a RenderTypeTable entity that already has an id
        /// </summary>
        /// <param name="renderType">RenderType entity</param>
        public void UpdateRenderType(RenderTypeTable renderType)
        {
            // Only entities with a positive Id are saved. An Id of 0 or -1 returns without writing
            // anything and without reporting it, so this method never creates a render type.
            if (renderType.Id > 0)
            {
                _persistenceManager.CreateOrUpdate(renderType);
            }
        }

        /// <summary>
        /// Deletes a form given the id
        /// </summary>
        /// <param name="idForm">Form id</param>
        public void DeleteForm(int idForm)
        {
            // Deletes only the form row by id. Its renders are not touched here;
            // DeleteAllRendersInForm removes them.
            _persistenceManager.Delete<BAForm>(idForm);
        }

        /// <summary>
        /// Deletes a render given the id
        /// </summary>
        /// <param name="idRender">Render id</param>
        public void DeleteRender(int idRender)
        {
            _persistenceManager.Delete<BARender>(idRender);
        }

        public void DeleteAllRendersInForm(int idForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));

            // The filter text writes @IdBAForm while the parameter is named @idBAForm. The same
            // list is reused for the delete below.
            List<BARender> rendersList = _persistenceManager.Query<BARender>("idBAForm = @IdBAForm", pars);
            foreach (BARender render in rendersList)
            {
                // Each render's parent link is cleared and saved before the bulk delete. This way
                // no remaining row in the form still references another render when the rows are
                // removed together.
                render.IdParentRender = null;
                _persistenceManager.Update(render);
            }

            // A single filtered delete removes every render of the form after the parent links
            // were cleared in the loop above.
            _persistenceManager.Delete<BARender>("idBAForm = @IdBAForm", pars);   //Delete renders
        }

        public void DeleteAllConditionRendersInSearchForm(int idForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            // Removes the condition renders of a search form by its id. No parent links are
            // cleared first, unlike the BARender case.
            _persistenceManager.Delete<BASearchRender>("idBASearchForm = @IdBAForm", pars);   //Delete renders
        }


        public void DeleteAllResultRendersInSearchForm(int idForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            // Removes the result renders of a search form, using the same filter column as the
            // condition renders but on the BASearchRenderResult type.
            _persistenceManager.Delete<BASearchRenderResult>("idBASearchForm = @IdBAForm", pars);   //Delete renders
        }

        /// <summary>
        /// Creates or Updates a BASearchForm entity
        /// </summary>
        /// <param name="searchForm">Search form entity</param>
        public int CreateOrUpdateBASearchForm(BASearchForm searchForm)
        {
            // Passes the persistence manager's integer result back unchanged. The BASearchRender
            // and BASearchRenderResult save methods below do the same.
            return _persistenceManager.CreateOrUpdate(searchForm);
        }

        /// <summary>
        /// Creates or Updates a BASearchRender entity
        /// </summary>
        /// <param name="searchRender">Search render entity</param>
        public int CreateOrUpdateBASearchRender(BASearchRender searchRender)
        {
            return _persistenceManager.CreateOrUpdate(searchRender);
        }

        /// <summary>
        /// Creates or Updates a BASearchRenderResult entity
        /// </summary>
        /// <param name="searchRenderResult">Search render result entity</param>
        public int CreateOrUpdateBASearchRenderResult(BASearchRenderResult searchRenderResult)
        {
            return _persistenceManager.CreateOrUpdate(searchRenderResult);
        }

        public BASearchForm GetBASearchForm(int idSearchForm, bool loadRenders)
        {
            BASearchForm form = _persistenceManager.Load<BASearchForm>(idSearchForm, false);
            if (loadRenders)
            {
                // FillSearchFormRenders returns the same instance it was given. Assigning the
                // result here changes nothing beyond clarity.
                form = FillSearchFormRenders(form);
            }

            return form;
        }

        public BASearchForm GetBASearchForm(string guidSearchForm, bool loadRenders)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guid", EDataType.Text, 0, guidSearchForm));
            // A guid lookup for the search form itself. FillSearchFormRenders still queries its
            // renders by the loaded form's numeric Id.
            BASearchForm form = _persistenceManager.LoadFirst<BASearchForm>("Guid = @guid", pars);
            if (loadRenders)
            {
                form = FillSearchFormRenders(form);
            }

            return form;
        }

        public List<BASearchForm> GetBASearchFormByEntity(int idEntity, bool loadRenders)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@IdEnt", EDataType.Int, 0, idEntity));
            // Several search forms can share an entity, so all matches are returned. With
            // loadRenders, each form's renders take two extra queries.
            List<BASearchForm> lForm = _persistenceManager.Query<BASearchForm>("IdEnt = @IdEnt", pars);
            if (loadRenders)
            {
                foreach (BASearchForm form in lForm)
                {
                    // The return value is ignored because FillSearchFormRenders modifies the form
                    // in place.
                    FillSearchFormRenders(form);
                }
            }

            return lForm;
        }

        public List<BASearchForm> GetBASearchFormByEntity(string guidEntity, bool loadRenders)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@guidEnt", EDataType.Int, 0, guidEntity));
            // Filters on the GuidEnt column. Otherwise it follows the same flow as the id-based
            // overload above.
            List<BASearchForm> lForm = _persistenceManager.Query<BASearchForm>("GuidEnt = @guidEnt", pars);
            if (loadRenders)
            {
                foreach (BASearchForm form in lForm)
                {
                    FillSearchFormRenders(form);
                }
            }

            return lForm;
        }

        /// <summary>
        /// Runs two queries keyed on searchForm.Id and appends their sorted results to
        /// ConditionRenders and ResultRenders. Calling it twice on one instance would append the
        /// rows a second time.
        /// </summary>
        private BASearchForm FillSearchFormRenders(BASearchForm searchForm)
        {
            List<BASearchRender> conditionRenders = GetBASearchRendersInForm(searchForm.Id);
            searchForm.ConditionRenders.AddRange(conditionRenders);

            List<BASearchRenderResult> resultRenders = GetBASearchRendersResultInForm(searchForm.Id);
            searchForm.ResultRenders.AddRange(resultRenders);
            return searchForm;
        }

        /// <summary>
        /// Obtiene los registros de los renders de condicion de un BASearchForm
        /// </summary>
        /// <param name="idSearchForm"></param>
        /// <returns></returns>
        public List<BASearchRender> GetBASearchRendersInForm(int idSearchForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBASearchForm", EDataType.Int, 0, idSearchForm));
            List<BASearchRender> renders = _persistenceManager.Query<BASearchRender>("idBASearchForm = @idBASearchForm", pars);
            // Condition renders are ordered by BASearchRenderComparer before being returned or
            // attached to a form.
            renders.Sort(new BASearchRenderComparer());
            return renders;
        }

        /// <summary>
        /// Obtiene los registros de los renders de resultado de un BASearchForm
        /// </summary>
        /// <param name="idSearchForm"></param>
        /// <returns></returns>
        public List<BASearchRenderResult> GetBASearchRendersResultInForm(int idSearchForm)
        {
            var pars = new List<VisionParameter>();
            pars.Add(new VisionParameter("@idBASearchForm", EDataType.Int, 0, idSearchForm));
            List<BASearchRenderResult> renders = _persistenceManager.Query<BASearchRenderResult>("idBASearchForm = @idBASearchForm", pars);
            // Result renders use their own comparer, BASearchRenderResultComparer, so their order
            // is defined separately from the condition renders.
            renders.Sort(new BASearchRenderResultComparer());
            return renders;
        }
        #endregion
    }
}
