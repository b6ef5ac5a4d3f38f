/*
 * Describes one case as a display row: path, process, case number and radicate number, and the
 * list of work items that make up its state. It also holds creation, solution and optional
 * state-expiry dates, a description, a favorite flag and favorite id, and a state color. Further
 * members are the CanWorkOnIt, IsOpen and HasGlobalForm flags and a string-to-string dictionary in
 * XPathValues. Properties are plain get/set over the fields.
 */
using System;
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    public class CasesData
    {
        private string _Path;
        private string _Process;
        private int _caseNumber;
        /// <summary>
        /// State is a list, so one case can carry several WorkItemInfo entries; the parameterless
        /// constructor starts it empty.
        /// </summary>
        private List<WorkItemInfo> _State;
        private DateTime _CreationDate;
        /// <summary>
        /// Only the state expiry is nullable. CreationDate and SolutionDate are non-nullable, so an
        /// unset SolutionDate reads as DateTime.MinValue rather than null.
        /// </summary>
        private Nullable<DateTime> _StateExpiresOn;
        private DateTime _SolutionDate;
        private string _Description;
        private Boolean _IsFavorite;
        private String _RadNumber;
        private string _stateColor;
        private Boolean _canWorkOnIt;
        private Boolean _isOpen;
        /// <summary>
        /// The favorite id is kept as a string, not a Guid, so no format check happens here.
        /// </summary>
        private string _guidFavorite;
        private Boolean _hasGlobalForm;
        /// <summary>
        /// Both keys and values are strings, and nothing here restricts their contents.
        /// </summary>
        private Dictionary<string, string> _XPathValues;

        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
            }
        }

        public string Process
        {
            get
            {
                return _Process;
            }
            set
            {
                _Process = value;
            }
        }

        public int CaseNumber
        {
            get
            {
                return _caseNumber;
            }
            set
            {
                _caseNumber = value;
            }
        }

        public List<WorkItemInfo> State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return _CreationDate;
            }

            set
            {
                _CreationDate = value;
            }
        }

        public Nullable<DateTime> StateExpiresOn
        {
            get
            {
                return _StateExpiresOn;
            }

            set
            {
                _StateExpiresOn = value;
            }
        }

        public DateTime SolutionDate
        {
            get
            {
                return _SolutionDate;
            }

            set
            {
                _SolutionDate = value;
            }
        }

        public string Description {
            get {
                return _Description;
            }

            set {
                _Description = value;
            }
        }

        public Boolean IsFavorite
        {
            get
            {
                return _IsFavorite;
            }

            set
            {
                _IsFavorite = value;
            }
        }

        public string RadNumber {
            get
            {
                return _RadNumber;
            }
            set
            {
                _RadNumber = value;
            }
        }

        public String StateColor {
            get { return _stateColor; }
            set { _stateColor = value; }
        }

        public Boolean CanWorkOnIt {
            get
            {
                return _canWorkOnIt;
            }
            set { _canWorkOnIt = value; }
        }

        public Boolean IsOpen {
            get
            {
                return _isOpen;
            }
            set { _isOpen = value; }
        }

        public string GuidFavorite {
            get
            {
                return _guidFavorite;
            }

            set
            {
                _guidFavorite = value;
            }
        }

        public bool HasGlobalForm {
            get
            {
                return _hasGlobalForm;
            }

            set
            {
                _hasGlobalForm = value;
            }
        }

        public Dictionary<string, string> XPathValues {
            get
            {
                return _XPathValues;
            }

            set
            {
                _XPathValues = value;
            }
        }

        /// <summary>
        /// Creates an empty State list and XPathValues dictionary, so a row built this way can be
        /// filled with Add calls. All other members keep their defaults (null, 0, false,
        /// DateTime.MinValue).
        /// </summary>
        public CasesData()
        {
            _State = new List<WorkItemInfo>();
            _XPathValues = new Dictionary<string, string>();
        }

        /// <summary>
        /// Assigns every field directly from its argument, in field order. Unlike the parameterless
        /// constructor, it does not replace a null state or xpathValues with an empty collection,
        /// so those members stay null if null is passed.
        /// </summary>
        public CasesData(string path,
                         string process,
                         int caseNumber,
                         List<WorkItemInfo> state,
                         DateTime creationDate,
                         Nullable<DateTime> stateExpiresOn,
                         DateTime solutionDate,
                         string description,
                         Boolean isFavorite,
                         string radNumber,
                         string stateColor,
                         Boolean canWorkOnIt,
                         Boolean isOpen,
                         string guidFavorite,
                         bool hasGlobalForm,
                         Dictionary<string,
                         string> xpathValues)
        {
            // Neighbouring arguments of the same type, such as path and process, radNumber and
            // stateColor, or canWorkOnIt and isOpen, can be swapped without a compile error, so
            // callers must match them by position.
            _Path = path;
            _Process = process;
            _caseNumber = caseNumber;
            _State = state;
            _CreationDate = creationDate;
            _StateExpiresOn = stateExpiresOn;
            _SolutionDate = solutionDate;
            _Description = description;
            _IsFavorite = isFavorite;
            _RadNumber = radNumber;
            _stateColor = stateColor;
            _canWorkOnIt = canWorkOnIt;
            _isOpen = isOpen;
            _guidFavorite = guidFavorite;
            _hasGlobalForm = hasGlobalForm;
            _XPathValues = xpathValues;
        }
    }
}
