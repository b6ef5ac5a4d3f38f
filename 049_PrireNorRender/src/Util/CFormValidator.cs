/*
 * Validates the grids of a form using a CFormValidationsInfo that is shared through the global
 * cache. It is keyed first by form id under "FGVI" and then by the visibleGrids string. The
 * constructor looks up or creates the per-form dictionary, then reuses or creates the entry for
 * visibleGrids. Each Validate call delegates to PerformGridValidations and exposes the message and
 * error ids it reports through read-only properties.
 */
using System.Collections.Generic;

using PrireNor.Rules;
using PrireNor.EntityManager;
using PrireNor.Defs;
using PrireNor.Cache;
using PrireNor.WFES;
using PrireNor.PAL;

namespace PrireNor.Render.Util {
    /// <summary>
    /// Class that encapsulates the UI to validate a form.
    /// </summary>
    public class CFormValidator {

        int m_idForm;
        CFormValidationsInfo m_oFormValidationsInfo;
        string m_sErrorMessage = null;
        int m_idRenderError;
        int m_idRenderValidationError;
        
        public string sErrorMessage {
            get { return m_sErrorMessage; }
        }
        public int idRenderError {
            get { return m_idRenderError; }
        }
        public int idRenderValidationError {
            get { return m_idRenderValidationError; }
        }

        /// <summary>
        /// A new entry is added to the cached dictionary in place. Every later validator with the
        /// same form id and visibleGrids string gets that same CFormValidationsInfo.
        /// </summary>
        public CFormValidator(int idForm, string visibleGrids)
        {
            this.m_idForm = idForm;
            //--Cache
            Dictionary<string, CFormValidationsInfo> _dict = (Dictionary<string, CFormValidationsInfo>)CCacheManager.GlobalCache.GetData("FGVI", m_idForm.ToString()); 
            if (_dict == null)
            {
                _dict = new Dictionary<string, CFormValidationsInfo>();
                CCacheManager.GlobalCache.Add("FGVI", m_idForm.ToString(), _dict);
            }
            if (_dict.ContainsKey(visibleGrids))
            {
                m_oFormValidationsInfo = _dict[visibleGrids];
                return;
            }

            //# new key
            CFormValidationsInfo oFormValidationsInfo = new CFormValidationsInfo(m_idForm, -1, visibleGrids, "");
            _dict.Add(visibleGrids, oFormValidationsInfo);           
            
            //# assing to field
            m_oFormValidationsInfo = oFormValidationsInfo;
        }

        public bool Validate(CEntity oEntity, ICredential oCredential) 
        {           
            // Reset before each call, so an id from an earlier validation is not reported again.
            // The message and m_idRenderValidationError are only changed by
            // PerformGridValidations.
            m_idRenderError = -1;
            return m_oFormValidationsInfo.PerformGridValidations(oEntity, oEntity, oCredential, ref m_sErrorMessage, ref m_idRenderError, ref m_idRenderValidationError);
        }

        public bool Validate(CAPIWorkItem apiWorkItem, IScopeable scope, CEntity PVEntity, string sXPathBase, ICredential oCredential)
        {
            m_idRenderError = -1;
            return m_oFormValidationsInfo.PerformGridValidations(apiWorkItem, scope, PVEntity, sXPathBase, oCredential, ref m_sErrorMessage, ref m_idRenderError, ref m_idRenderValidationError);
        }

    }
}
