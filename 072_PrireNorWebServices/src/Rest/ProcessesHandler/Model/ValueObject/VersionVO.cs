/*
 * Pairs a workflow class id with a list of version strings. The list reference is stored as given,
 * not copied, and the parameterless constructor leaves it null.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that represents the version of the offline form
    /// </summary>
    public class VersionVO
    {
        private int _idWFClass;
        private List<string> _version;
        /// <summary>
        /// IdWFClass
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

        public List<string> Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public VersionVO() { }
        public VersionVO(int idWFClass, List<string> version)
        {
            IdWFClass = idWFClass;
            Version = version;
        }

    }
}
