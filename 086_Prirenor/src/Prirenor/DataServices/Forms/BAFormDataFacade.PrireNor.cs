/*
 * Reads and writes forms, their renders, render types, search forms and the condition and result
 * renders of search forms, all through the persistence manager inherited from the base facade.
 * Single items are looked up either by integer id or by a guid, and the guid usually travels as
 * text. Every method that returns a list of renders builds a parameter list, runs a filtered query
 * and sorts the result in place with the comparer for that entity before returning it. The
 * optional render loading for forms and search forms appends those sorted lists to the collections
 * of the loaded object. The bulk render delete for a form first clears parent links and only then
 * removes the rows.
 */
using System;
using System.Collections.Generic;
using Vision.Defs;
using Vision.Persistence;
using Prirenor.BusinessEntities.Forms.Comparers;
using PrireNor.BusinessEntities.Forms;
using Vision.Persistence.Parameter;
using PrireNor.Commons;
using BAForm = Prirenor.BusinessEntities.Forms.BAForm;
using BARender = Prirenor.BusinessEntities.Forms.BARender;
using BASearchForm = Prirenor.BusinessEntities.Forms.BASearchForm;
using BASearchRender = Prirenor.BusinessEntities.Forms.BASearchRender;
using BASearchRenderResult = Prirenor.BusinessEntities.Forms.BASearchRenderResult;
using RenderTypeTable = Prirenor.BusinessEntities.Forms.RenderTypeTable;

namespace PrireNor.DataServices.Forms
{
    /// <summary>
    /// Holds no fields of its own, so every call goes straight to the persistence manager and
    /// nothing is cached between calls.
    /// </summary>
    public class BAFormDataFacade : BaseDataFacade
    {
        #region Constructors        

        /// <summary>
        /// Being internal, it can only be built inside this assembly, and both arguments go
        /// unchanged to the base class.
        /// </summary>
        internal BAFormDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }
        #endregion
        #region Form Logic

        /// <summary>
        /// Loads the form by primary key and, when loadRenders is true, attaches every render whose
        /// idBAForm matches, already sorted.
        /// </summary>
        public BAForm GetBAForm(int idForm, bool loadRenders)
        {
            BAForm theForm = _persistenceManager.Load<BAForm>(idForm, false);

            if (loadRenders)
            {
                List<BARender> theRenders = this.GetBARendersInForm(idForm);
                // AddRange appends rather than replaces, so any entries already in Renders stay in
                // front of the sorted renders.
                theForm.Renders.AddRange(theRenders);
            }
            return theForm;
        }

        /// <summary>
        /// Same as the id overload, but it finds the form by its Guid column compared as text, and
        /// it fetches the renders through their GuidForm column instead of the numeric form id.
        /// </summary>
        public BAForm GetBAForm(string formGuid, bool loadRenders)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guid", EDataType.Text, 0, formGuid));
            BAForm theForm = _persistenceManager.LoadFirst<BAForm>("Guid = @guid", parameters);

            if (loadRenders)
            {
                List<BARender> theRenders = this.GetBARendersInForm(formGuid);
                theForm.Renders.AddRange(theRenders);
            }
            return theForm;
        }

        /// <summary>
        /// Binds a typed Guid parameter instead of text and never loads renders, whatever the
        /// caller needs.
        /// </summary>
        public BAForm GetBAFormByGuid(Guid formGuid)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guid", EDataType.Guid, 0, formGuid));
            BAForm theForm = _persistenceManager.LoadFirst<BAForm>("guid = @guid", parameters);
            return theForm;
        }

        #endregion

        #region Render Logic

        public BARender GetBARender(int idRender)
        {
            return _persistenceManager.Load<BARender>(idRender);
        }

        /// <summary>
        /// LoadFirst returns only the first row whose Guid text equals the argument.
        /// </summary>
        public BARender GetBARender(string guidRender)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidRender", EDataType.Text, 0, guidRender));
            return _persistenceManager.LoadFirst<BARender>("Guid = @guidRender", parameters);
        }

        /// <summary>
        /// Returns every render of the form, nested ones included, because the filter ignores
        /// IdParentRender; the list is sorted in place by BARenderComparer.
        /// </summary>
        public List<BARender> GetBARendersInForm(int idForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            List<BARender> theRenders = _persistenceManager.Query<BARender>("idBAForm = @idBAForm", parameters);
            theRenders.Sort(new BARenderComparer());
            return theRenders;
        }

        public List<BARender> GetBARendersInForm(string guidForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidForm", EDataType.Text, 0, guidForm));
            List<BARender> theRenders = _persistenceManager.Query<BARender>("GuidForm = @guidForm", parameters);
            theRenders.Sort(new BARenderComparer());
            return theRenders;
        }

        /// <summary>
        /// Returns only the direct children of one container render, by matching IdParentRender,
        /// not the whole subtree.
        /// </summary>
        public List<BARender> GetBARendersInContainer(int idParentRender)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idParentRender", EDataType.Int, 0, idParentRender));
            List<BARender> theRenders = _persistenceManager.Query<BARender>("IdParentRender = @idParentRender", parameters);
            theRenders.Sort(new BARenderComparer());
            return theRenders;
        }

        /// <summary>
        /// Text counterpart of the container lookup; it filters on the GuidParent column.
        /// </summary>
        public List<BARender> GetBARendersInContainer(string guidParentRender)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidParentRender", EDataType.Text, 0, guidParentRender));
            List<BARender> theRenders = _persistenceManager.Query<BARender>("GuidParent = @guidParentRender", parameters);
            theRenders.Sort(new BARenderComparer());
            return theRenders;
        }

        /// <summary>
        /// Narrows to one form, one parent and one render type at once.
        /// </summary>
        public List<BARender> GetBARendersInContainer(int idForm, int? idParentRender, int idRenderType)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            // The extra boolean is !idParentRender.HasValue, so a null parent builds the parameter
            // with that flag true and a null value, and a parent of 5 gives a false flag and the
            // value 5.
            parameters.Add(new VisionParameter("@idParentRender", EDataType.Int, 0, !idParentRender.HasValue, idParentRender));
            parameters.Add(new VisionParameter("@RenderType", EDataType.Int, 0, idRenderType));

            List<BARender> theRenders = _persistenceManager.Query<BARender>("idBAForm = @idBAForm AND IdParentRender = @idParentRender AND RenderType = @RenderType", parameters);
            theRenders.Sort(new BARenderComparer());
            return theRenders;
        }

        public List<BARender> GetBARendersInContainer(string guidForm, string guidParentRender, int idRenderType)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidForm", EDataType.Text, 0, guidForm));
            // Here the flag is String.IsNullOrEmpty, so both null and "" set it, while any other
            // string sets it false and is passed as is.
            parameters.Add(new VisionParameter("@guidParentRender", EDataType.Text, 0, String.IsNullOrEmpty(guidParentRender), guidParentRender));
            parameters.Add(new VisionParameter("@RenderType", EDataType.Int, 0, idRenderType));

            List<BARender> theRenders = _persistenceManager.Query<BARender>("GuidForm = @guidForm AND GuidParent = @guidParentRender AND RenderType = @RenderType", parameters);
            theRenders.Sort(new BARenderComparer());
            return theRenders;
        }

        /// <summary>
        /// Plain primary key load of one render type row.
        /// </summary>
        public RenderTypeTable GetRenderType(int idRenderType)
        {
            return _persistenceManager.Load<RenderTypeTable>(idRenderType);
        }

        #endregion

        #region CRUD Form Logic

        /// <summary>
        /// Whatever int CreateOrUpdate returns is dropped here, while the search form counterparts
        /// hand it back to the caller.
        /// </summary>
        public void CreateOrUpdateBAForm(BAForm form)
        {
            _persistenceManager.CreateOrUpdate(form);
        }

        public void CreateBARender(BARender render)
        {
            _persistenceManager.CreateEntity(render);
        }

        public void UpdateBARender(BARender render)
        {
            _persistenceManager.Update(render);
        }

        /// <summary>
        /// Only ids above zero are saved, so an id of 0 or below is ignored without any error, and
        /// this method cannot add a new render type.
        /// </summary>
        public void UpdateRenderType(RenderTypeTable renderType)
        {
            if (renderType.Id > 0)
            {
                _persistenceManager.CreateOrUpdate(renderType);
            }
        }

        /// <summary>
        /// Deletes a form
        /// </summary>
        /// <param name="idForm">BAForm id</param>
        public void DeleteForm(int idForm)
        {
            _persistenceManager.Delete<BAForm>(idForm);
        }

        public void DeleteRender(int idRender)
        {
            _persistenceManager.Delete<BARender>(idRender);
        }
        #endregion
        #region CRUD Search Logic
        /// <summary>
        /// Deletes all the renders referenced to a form
        /// </summary>

        public void DeleteAllRendersInForm(int idForm)
        {
            // The same parameter list serves both the query and the final filtered delete.
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            List<BARender> formsRenders = this._persistenceManager.Query<BARender>("idBAForm = @IdBAForm", parameters);
            // Clearing the parent link on every render first means that no render left in the form
            // points at another one when the bulk delete runs.
            foreach (BARender render in formsRenders)
            {
                //first unlink containers
                render.IdParentRender = null;
                // This costs one update per render plus one delete, so a form with 3 renders takes
                // 3 updates and then 1 delete.
                this._persistenceManager.Update(render);
            }
            //once unlinked, delete
            this._persistenceManager.Delete<BARender>("idBAForm = @IdBAForm", parameters);
        }

        /// <summary>
        /// Deletes all the condition renders referenced to a search form
        /// </summary>

        public void DeleteAllConditionRendersInSearchForm(int idForm)
        {
            // Removes only the condition renders; the search form row and its result renders stay
            // until the matching calls are made.
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            this._persistenceManager.Delete<BASearchRender>("idBASearchForm = @IdBAForm", parameters);
        }

        /// <summary>
        /// Deletes all the result renders referenced to a search form
        /// </summary>

        public void DeleteAllResultRendersInSearchForm(int idForm)
        {
            // Mirrors the condition delete, with the same idBASearchForm filter, but on the result
            // render entity.
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBAForm", EDataType.Int, 0, idForm));
            this._persistenceManager.Delete<BASearchRenderResult>("idBASearchForm = @IdBAForm", parameters);
        }
        #endregion
        #region Search
        /// <summary>
        /// Passes back the int result of CreateOrUpdate unchanged; the three search save methods
        /// differ only in the entity type.
        /// </summary>
        public int CreateOrUpdateBASearchForm(BASearchForm searchForm)
        {
            return _persistenceManager.CreateOrUpdate(searchForm);
        }

        public int CreateOrUpdateBASearchRender(BASearchRender searchRender)
        {
            return _persistenceManager.CreateOrUpdate(searchRender);
        }

        public int CreateOrUpdateBASearchRenderResult(BASearchRenderResult searchRenderResult)
        {
            return _persistenceManager.CreateOrUpdate(searchRenderResult);
        }

        #endregion

        #region Obtain reks

        /// <summary>
        /// Loads by primary key, and FillSearchFormRenders adds the condition and result renders
        /// when asked.
        /// </summary>
        public BASearchForm GetBASearchForm(int idSearchForm, bool loadRenders)
        {
            BASearchForm searchForm = _persistenceManager.Load<BASearchForm>(idSearchForm, false);

            if (loadRenders)
            {
                // The helper mutates and returns the same instance, so this reassignment leaves
                // the reference unchanged.
                searchForm = FillSearchFormRenders(searchForm);
            }
            return searchForm;
        }

        public BASearchForm GetBASearchForm(string guidSearchForm, bool loadRenders)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guid", EDataType.Text, 0, guidSearchForm));
            BASearchForm searchForm = _persistenceManager.LoadFirst<BASearchForm>("Guid = @guid", parameters);

            if (loadRenders)
            {
                searchForm = FillSearchFormRenders(searchForm);
            }
            return searchForm;
        }

        /// <summary>
        /// Several search forms can belong to one entity, so a list comes back, possibly empty when
        /// nothing matches.
        /// </summary>
        public List<BASearchForm> GetBASearchFormByEntity(int idEntity, bool loadRenders)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdEnt", EDataType.Int, 0, idEntity));
            List<BASearchForm> searchForms = _persistenceManager.Query<BASearchForm>("IdEnt = @IdEnt", parameters);

            if (loadRenders)
            {
                // Each form is filled in place and the helper's return value can be ignored; N
                // forms cost 2N further queries.
                foreach (BASearchForm searchForm in searchForms)
                {
                    FillSearchFormRenders(searchForm);
                }
            }
            return searchForms;
        }

        public List<BASearchForm> GetBASearchFormByEntity(string guidEntity, bool loadRenders)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidEnt", EDataType.Int, 0, guidEntity));
            // Filters on the GuidEnt column with the string argument.
            List<BASearchForm> searchForms = _persistenceManager.Query<BASearchForm>("GuidEnt = @guidEnt", parameters);

            if (loadRenders)
            {
                foreach (BASearchForm searchForm in searchForms)
                {
                    FillSearchFormRenders(searchForm);
                }
            }
            return searchForms;
        }

        /// <summary>
        /// Runs two queries keyed on searchForm.Id, condition renders first and then result
        /// renders, and appends each sorted list to the matching collection of the passed object.
        /// </summary>
        private BASearchForm FillSearchFormRenders(BASearchForm searchForm)
        {
            List<BASearchRender> conditionRenders = this.GetBASearchRendersInForm(searchForm.Id);
            searchForm.ConditionRenders.AddRange(conditionRenders);

            List<BASearchRenderResult> resultRenders = this.GetBASearchRendersResultInForm(searchForm.Id);
            searchForm.ResultRenders.AddRange(resultRenders);

            return searchForm;
        }

        /// <summary>
        /// Sorted in place with BASearchRenderComparer before returning.
        /// </summary>
        public List<BASearchRender> GetBASearchRendersInForm(int idSearchForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBASearchForm", EDataType.Int, 0, idSearchForm));
            List<BASearchRender> theRenders = _persistenceManager.Query<BASearchRender>("idBASearchForm = @idBASearchForm", parameters);
            theRenders.Sort(new BASearchRenderComparer());
            return theRenders;
        }

        /// <summary>
        /// Uses the same idBASearchForm filter as the condition query but on the result entity,
        /// sorted by BASearchRenderResultComparer.
        /// </summary>
        public List<BASearchRenderResult> GetBASearchRendersResultInForm(int idSearchForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBASearchForm", EDataType.Int, 0, idSearchForm));
            List<BASearchRenderResult> theRenders = _persistenceManager.Query<BASearchRenderResult>("idBASearchForm = @idBASearchForm", parameters);
            theRenders.Sort(new BASearchRenderResultComparer());
            return theRenders;
        }

        #endregion

    }
}
