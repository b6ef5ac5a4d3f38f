using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace PrireNor.Defs
{
    /// <summary>
    /// Value type, so plain assignment copies every field but shares the objects behind the
    /// object-typed fields. Clone adds separate copies of the four script collections only.
    /// </summary>
    public struct SPropertyForm : ICloneable
    {
        /// <summary> Render ID </summary>
        public int idRender;

        /// <summary> Attribute ID in the WFClass </summary>
        public int idAttrib;

        /// <summary> Type of the value inside </summary>
        public Guid? idContentType;

        public int idFact;

        /// <summary> Render name</summary>
        public string sName;

        /// <summary> Render Display Name <summary>
        public string sDisplayName;

        /// <summary> Render Description <summary>
        public string sDescription;

        /// <summary> Render Help Text <summary>
        public string sHelpText;

        /// <summary> Render Type </summary>
        public int iType;

        /// <summary> Form for includes </summary>
        public object idDisplayForm;

        /// <summary> Text render max length </summary>
        public int iMaxLength;

        /// <summary> Related Entity identifier </summary>
        public object idEntRelated;

        /// <summary> Related attribute to show on the structure/combobox </summary>
        public object idDisplayAttrib;

        /// <summary> OrderBy attribute identifier </summary>
        public object idOrderByAttrib;

        /// <summary> Filter by attribute </summary>
        public object sFilterAttrib;

        /// <summary> Element current control dependency </summary>
        public object sDependsOnField;

        /// <summary> Element parent control dependency </summary>
        public object sDependsToField;

        /// <summary> Prefix to be added to the input control name </summary>
        public string sNamePrefix;

        /// <summary> Prefix to be added to the fields name of the runtime enviroment </summary>
        public string sEntityContext;

        /// <summary> :: Required property start :: </summary>
        /// <summary> Determine if the control is required or not </summary>
        public bool isRequired;

        /// <summary> Determine if the control is required or not inside a Guid container</summary>
        public Guid iRequired;
        /// <summary> :: Required property end :: </summary>

        /// <summary> :: Editable property start :: </summary>
        /// <summary> Determine if the control is editable or not </summary>
        public bool isEditable;

        /// <summary> Determine if the control is editable or not inside a Guid container</summary>
        public Guid iEditable;
        /// <summary> :: Editable property end :: </summary>

        /// <summary> :: Visible property start :: </summary>
        /// <summary> Determine if the control is visible according to rules </summary>
        public bool isVisible;

        /// <summary> Determine if the control is visible according to rules  inside a Guid container</summary>
        public Guid iVisible;
        /// <summary> :: Visible property end :: </summary>

        /// <summary> Display type </summary>
        public int iTypeDisplayField;

        /// <summary> Line brealk structure property </summary>
        public int iLineBreak;

        /// <summary> Determine if the element should submit  </summary>
        public int iSubmitOnChange;

        /// <summary> Alignment of the caption </summary>
        public byte iLabelAlign;

        /// <summary> Alignment of the control </summary>
        public byte iValueAlign;

        /// <summary> Determine if the render has required behavious that can effect the control </summary>
        public bool bHasRequiredBehaviour;

        /// <summary> Button rule rule </summary>
        public Guid idButtonRule;

        /// <summary> Button interface </summary>
        public object idButtonInterface;

        public object idUserField;

        /// <summary> Tab identifier that the control belongs to </summary>
        public int idRenderTab;

        /// <summary> Group identifier that the control belongs to </summary>
        public int idRenderGroup;

        /// <summary> Determine wether the information on this control should be retrieved, if it was editable or it should not be checked </summary>
        public int idScopeItemDef;

        /// <summary> Determine wether the control value is already set in the object and it isn't retrieved from the context </summary>
        public bool m_isFixedValue;

        /// <summary> Holds the enum value of the control displayed </summary>
        public object m_oValue;

        /// <summary> Determine wether the object to hold the info value is a date and the hours should show  </summary>
        public bool bReadOnlyGridEdition;

        /// <summary> Determine whether the form has server rendering behaviours </summary>
        public bool bHasActionBehavioursOrValidations;

        /// <summary> Render extra properties </summary>
        public object oRenderEx;

        /// <summary> Server side value validations </summary>
        public object oarrSysValScript;

        /// <summary> Server side value validations </summary>
        public object oarrUserValScript;

        /// <summary> Server side behaviour rules </summary>
        public object oarrBvrScript;

        /// <summary> Server side action scripts </summary>
        public object oarrActScript;

        public string sXPath;

        /// <summary>
        /// Indicate if the current render value is a fixed value and not
        /// required to query it from the context
        /// </summary>
        public bool isFixedValue
        {
            get
            {
                return m_isFixedValue;
            }
            // Turning the flag off also drops any stored value, so a later re-enable starts from
            // null rather than a stale value.
            set
            {
                m_isFixedValue = value;
                if (!m_isFixedValue)
                    m_oValue = null;
            }
        }

        /// <summary>
        /// Value to be setted to the field if a property FixedValue is been set
        /// </summary>
        public object oValue
        {
            get
            {
                return m_oValue;
            }
            // Order matters for callers: isFixedValue must be set true before oValue is assigned,
            // or this throws. With object initializers, list isFixedValue first.
            set
            {
                if (m_isFixedValue)
                    m_oValue = value;
                else
                    throw new Exception(
                        "The property must be marked as FixedValue, before trying to put this value");
            }
        }

        #region Javascript access to properties

        /// <summary>
        /// Provides access to the Ex property return a generic object for Javascript access
        /// </summary>
        public Hashtable RenderEx { get { return (Hashtable)oRenderEx; } }

        /// <summary>
        /// Provides access to the validations to be realized before submitting a form
        /// </summary>
        public StringCollection arrSysValScript { get { return (StringCollection)oarrSysValScript; } }

        /// <summary>
        /// Provides access to the validations to be realized before submitting the form
        /// </summary>
        public StringCollection arrUserValScript { get { return (StringCollection)oarrUserValScript; } }

        /// <summary>
        /// Provides access to the validations to be realized before saving the form
        /// </summary>
        public StringCollection arrBvrScript { get { return (StringCollection)oarrBvrScript; } }

        /// <summary>
        /// Provides access to the acions to be realized on the form submitting to the AutoComplete webservice
        /// </summary>
        public StringCollection arrActScript { get { return (StringCollection)oarrActScript; } }

        #endregion

        /// <summary>
        /// Implementa los Members de la interface IClone
        /// </summary>
        public object Clone()
        {
            // oRenderEx and m_oValue are copied by reference, so the clone shares them with the
            // source. Only the four script collections get new instances.
            return new SPropertyForm()
            {
                idRender = this.idRender,
                idAttrib = this.idAttrib,
                idContentType = this.idContentType,
                idFact = this.idFact,
                sName = this.sName,
                sDisplayName = this.sDisplayName,
                sDescription = this.sDescription,
                sHelpText = this.sHelpText,
                iType = this.iType,
                idDisplayForm = this.idDisplayForm,
                iMaxLength = this.iMaxLength,
                idEntRelated = this.idEntRelated,
                idDisplayAttrib = this.idDisplayAttrib,
                idOrderByAttrib = this.idOrderByAttrib,
                sFilterAttrib = this.sFilterAttrib,
                sDependsOnField = this.sDependsOnField,
                sDependsToField = this.sDependsToField,
                sNamePrefix = this.sNamePrefix,
                sEntityContext = this.sEntityContext,
                iRequired = this.iRequired,
                isRequired = this.isRequired,
                iEditable = this.iEditable,
                isEditable = this.isEditable,
                iVisible = this.iVisible,
                isVisible = this.isVisible,
                iTypeDisplayField = this.iTypeDisplayField,
                iLineBreak = this.iLineBreak,
                iSubmitOnChange = this.iSubmitOnChange,
                iLabelAlign = this.iLabelAlign,
                iValueAlign = this.iValueAlign,
                bHasRequiredBehaviour = this.bHasRequiredBehaviour,
                idButtonRule = this.idButtonRule,
                idButtonInterface = this.idButtonInterface,
                idUserField = this.idUserField,
                idRenderTab = this.idRenderTab,
                idRenderGroup = this.idRenderGroup,
                idScopeItemDef = this.idScopeItemDef,
                m_isFixedValue = this.m_isFixedValue,
                m_oValue = this.m_oValue,
                bReadOnlyGridEdition = this.bReadOnlyGridEdition,
                bHasActionBehavioursOrValidations = this.bHasActionBehavioursOrValidations,
                sXPath = this.sXPath,
                oRenderEx = this.oRenderEx,
                oarrSysValScript = CloneCollection((StringCollection)this.oarrSysValScript),
                oarrUserValScript = CloneCollection((StringCollection)this.oarrUserValScript),
                oarrBvrScript = CloneCollection((StringCollection)this.oarrBvrScript),
                oarrActScript = CloneCollection((StringCollection)this.oarrActScript)
            };
        }

        /// <summary>
        /// A null source stays null rather than becoming an empty collection. Items are copied in
        /// order, and duplicates and null entries are kept.
        /// </summary>
        private StringCollection CloneCollection(StringCollection originalCollection)
        {
            if (originalCollection == null)
                return null;
            var newCollection = new StringCollection();
            foreach (var item in originalCollection)
            {
                newCollection.Add(item);
            }
            return newCollection;
        }
    }
}
