/*
 * Control that holds a render GUID, a render type, and lists of runtime validations, server grid
 * validations and actions on top of BasicControl. The lists are exposed by reference, so callers
 * fill them in place. Clone gives the copy new lists holding clones of each item, so adding to or
 * removing from a clone's lists does not touch the source. OverwriteRuntimeGuid replaces the
 * render GUID with a fresh random one.
 */
using System;
using System.Collections.Generic;

using PrireNor.Render.JQuery.Metadata;
using PrireNor.Defs.Validations.Runtime;
using Prirenor.BusinessEntities.Forms;


namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// RenderControl
    /// </summary>
    [Serializable]
    public class  RenderControl: BasicControl, ICloneable
    {
        private RenderType _renderType;

        private string _guidRender;

        /// <summary>
        /// These lists are initialized inline, so each starts empty rather than null when the
        /// constructor runs.
        /// </summary>
        private List<RuntimeValidation> _validations = new List<RuntimeValidation>();
        private List<RuntimeGridValidation> _serverValidations = new List<RuntimeGridValidation>();
        private List<RuntimeAction> _actions = new List<RuntimeAction>();

        public RenderControl(string guidRender, RenderType renderType, ControlDefinition xmlDefinition)
            : base(xmlDefinition)
        {
            _guidRender = guidRender;
            _renderType = renderType;
        }

        public string GuidRender
        {
            get
            {
                return _guidRender;
            }

            private set
            {
                _guidRender = value;
            }
        }

        public RenderType RenderType
        {
            get
            {
                return _renderType;
            }

        }

        public List<RuntimeAction> Actions
        {
            get
            {
                return _actions;
            }
        }

        public List<RuntimeValidation> Validations
        {
            get
            {
                return _validations;
            }
        }

        public List<RuntimeGridValidation> ServerValidations
        {
            get
            {
                return _serverValidations;
            }
        }

        public override object Clone()
        {
            // The three lists are replaced on the result before any items are added, so the loops
            // never append to lists the result may share with the source.
            var result = base.Clone() as RenderControl;
            result._validations = new List<RuntimeValidation>();
            foreach (var item in Validations)
            {
                // The as cast yields null if an item's Clone returns another type, and that null
                // would then be added to the list.
                result.Validations.Add(item.Clone() as RuntimeValidation);
            }

            result._actions = new List<RuntimeAction>();
            foreach (var item in Actions)
            {
                result.Actions.Add(item.Clone() as RuntimeAction);
            }

            result._serverValidations = new List<RuntimeGridValidation>();
            foreach (var item in ServerValidations)
            {
                result.ServerValidations.Add(item.Clone() as RuntimeGridValidation);
            }

            return result;
        }

        /// <summary>
        /// Change guid render of control
        /// That is necessary to recalculate facets and include an action
        /// </summary>
        public void OverwriteRuntimeGuid()
        {
            //Overwrite Guid Active
            GuidRender = Guid.NewGuid().ToString();
        }
     }
}
