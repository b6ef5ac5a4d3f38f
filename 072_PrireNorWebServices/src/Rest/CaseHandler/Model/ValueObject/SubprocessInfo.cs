/*
 * Plain data holder for a subprocess of a case: its case id, RadNumber, display name and open
 * flag, plus three lists of customized fields, data and data types. All members are simple get/set
 * pairs with no validation, and every reference member starts null.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class SubprocessInfo
    {
        private int _idCase;
        private string _radNumber;
        private string _displayName;
        private bool _isOpen;
        /// <summary>
        /// The three customized lists are independent objects. Nothing here checks that their
        /// lengths match or that any one of them is set.
        /// </summary>
        private List<string> _customizedFields;
        private List<object> _customizedData;
        private List<string> _customizedDataTypes;

        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }
        public string RadNumber
        {
            get
            {
                return _radNumber;
            }
            set
            {
                _radNumber = value;
            }
        }
        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                _isOpen = value;
            }
        }
        /// <summary>
        /// The getter returns the stored list itself, not a copy, so a caller that adds to it
        /// changes this object's contents.
        /// </summary>
        public List<string> CustomizedFields
        {
            get
            {
                return _customizedFields;
            }
            set
            {
                _customizedFields = value;
            }
        }
        /// <summary>
        /// Items are typed object, so each entry keeps whatever runtime type the caller put in.
        /// </summary>
        public List<object> CustomizedData
        {
            get
            {
                return _customizedData;
            }
            set
            {
                _customizedData = value;
            }
        }
        public List<string> CustomizedDataTypes
        {
            get
            {
                return _customizedDataTypes;
            }
            set
            {
                _customizedDataTypes = value;
            }
        }
    }
}
