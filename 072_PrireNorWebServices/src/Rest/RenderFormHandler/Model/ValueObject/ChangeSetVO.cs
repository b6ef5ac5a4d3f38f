/*
 * Holds the data of one change set as a plain set of properties. It carries a change set number
 * and its ChangeSetType, a workflow class id and a workflow id, and the offline form, process and
 * process path strings. Each property reads and writes only its own private field. There is no
 * validation, no derived value and no link between fields.
 */
using Prirenor.BusinessEntities.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Web.Services.Rest.RenderFormHandler.Model.ValueObject
{
    /// <summary>
    /// Mutable value object. Any combination of values can be set, and a new instance starts with
    /// zeros, nulls and the enum's zero value.
    /// </summary>
    public class ChangeSetVO
    {
        /// <summary>
        /// The integer fields default to 0, so an unset id looks the same as one explicitly set to
        /// 0.
        /// </summary>
        private int _changeSet;
        /// <summary>
        /// Until it is assigned, this field holds the ChangeSetType value whose underlying number
        /// is 0.
        /// </summary>
        private ChangeSetType _changeSetType;
        private int _idWFClass;
        private int _idWorkFlow;
        /// <summary>
        /// The three string fields start as null, not empty, so readers must handle null until a
        /// value is assigned.
        /// </summary>
        private string _offlineForm;
        private string _process;
        private string _processPath;

        /// <summary>
        /// Gets or sets ChangeSet.
        /// </summary>
        public int ChangeSet
        {
            get 
            { 
                return _changeSet;
            }

            set
            {
               _changeSet = value; 
            }
        }

        /// <summary>
        /// Gets or sets ChangeSetType.
        /// </summary>
        public ChangeSetType ChangeSetType
        {
            get 
            {
                return _changeSetType; 
            }

            set 
            { 
                _changeSetType = value;
            }
        }

        /// <summary>
        /// Gets or sets IdWFClass.
        /// </summary>
        public int IdWFClass
        {
            get 
            { 
                return _idWFClass; 
            }

            set
            {
                _idWFClass = value; 
            }
        }

        /// <summary>
        /// Gets or sets IdWorkFlow.
        /// </summary>
        public int IdWorkFlow
        {
            get 
            { 
                return _idWorkFlow;
            }

            set 
            { 
                _idWorkFlow = value;
            }
        }

        /// <summary>
        /// Gets or sets OfflineForm.
        /// </summary>
        public string OfflineForm
        {
            get
            {
                return _offlineForm;
            }

            set 
            { 
                _offlineForm = value;
            }
        }

        /// <summary>
        /// Gets or sets Process.
        /// </summary>
        public string Process
        {
            get
            {
                return _process;
            }

            set
            {
                _process = value;
            }
        }

        /// <summary>
        /// Gets or sets ProcessPath.
        /// </summary>
        public string ProcessPath
        {
            get
            {
                return _processPath;
            }

            set
            {
                _processPath = value;
            }
        }
    }
}
