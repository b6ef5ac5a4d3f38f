using System;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains a helper information 
    /// for process information
    /// </summary>
    [Serializable]
    public class ProcessVO
    {
        private int idProcess;
        private string processName;
        private string processDisplayName;
        /// <summary>
        /// Unlike the other Guid members here, this value is kept as a string and is not parsed.
        /// </summary>
        private string guidWFClass;

        /// <summary>
        /// IdProcess.
        /// </summary>
        public int IdProcess
        {
            get{ return idProcess; }
        }

        /// <summary>
        /// Process Name.
        /// </summary>
        public string ProcessName
        {
            get { return processName; }
        }

        /// <summary>
        /// Process Display Name.
        /// </summary>
        public string ProcessDisplayName
        {
            get { return processDisplayName; }
        }

        /// <summary>
        /// GuidWFClass.
        /// </summary>
        public string GuidWFClass
        {
            get { return guidWFClass; }
            set { guidWFClass = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idProcess"></param>
        /// <param name="processName"></param>
        /// <param name="processDisplayName"></param>
        /// <param name="guidWFClass"></param>
        public ProcessVO(int idProcess, string processName, string processDisplayName, string guidWFClass)
        {
            // Only GuidWFClass can change after construction; the other fields are read-only.
            this.idProcess = idProcess;
            this.processName = processName;
            this.processDisplayName = processDisplayName;
            this.guidWFClass = guidWFClass;
        }
    }
}
