/*
 * Serializable description of a process. The id, name and display name are fixed by the
 * constructor and exposed read-only, while GuidWFClass is a plain string that can also be replaced
 * later through its setter.
 */
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class ProcessVO
    {
        #region Properties

        public int IdProcess
        {
            get { return idProcess; }
        }

        public string GuidWFClass
        {
            get { return guidWFClass; }
            set { guidWFClass = value; }
        }

        public string ProcessName
        {
            get { return processName; }
        }

        public string ProcessDisplayName
        {
            get { return processDisplayName; }
        }

        #endregion

        private int idProcess;
        private string processName;
        private string processDisplayName;
        private string guidWFClass;
        /// <summary>
        /// Stores the arguments as given, with no validation, so null names or a malformed GUID
        /// string are kept as they are.
        /// </summary>
        public ProcessVO(int idProcess, string processName, string processDisplayName, string guidWFClass)
        {
            this.idProcess = idProcess;
            this.processName = processName;
            this.processDisplayName = processDisplayName;
            this.guidWFClass = guidWFClass;
        }

    }
}
