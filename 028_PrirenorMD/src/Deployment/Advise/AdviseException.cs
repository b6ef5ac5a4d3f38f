using System;
using System.Runtime.Serialization;

namespace Prirenor.MD.Deployment.Advise
{
    /// <summary>
    /// Excepciones generadas en el tratamiento de asesorías
    /// </summary>
    public class AdviseException :System.ApplicationException
    {

        /// <summary>
        /// Lets handlers reach the single errors and warnings behind the message. Null when a
        /// constructor without a list was used. The constructor taking only a list uses the
        /// resource default text as its message.
        /// </summary>
        readonly private AdviseDictionary _adviseList;
        #region Public properties

        /// <summary>
        /// Get advise list
        /// </summary>
        public AdviseDictionary AdviseList
        {
            // May be null; check before reading.
            get { return _adviseList; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Advise exception constructor
        /// </summary>
        public AdviseException()
          : base()
        {
        }

        /// <summary>
        /// Advise exception constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        public AdviseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Advise exception constructor
        /// </summary>
        /// <param name="oAdviseList">Advise lits</param>
        public AdviseException(AdviseDictionary oAdviseList)
            : this(PrirenorObjectsErrorMessages.CAdviseException_DefaultText, oAdviseList)
        {
        }

        /// <summary>
        /// Advise exception constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="inner">Insert exception</param>
        public AdviseException(string message, Exception inner)
            : base(message, inner)
        {
        }


        /// <summary>
        /// Advise exception constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="oAdviseList">Advise list</param>
        public AdviseException(string message, AdviseDictionary oAdviseList)
            : this(message)
        {
            // Kept by reference, so later changes to the list show through AdviseList.
            _adviseList = oAdviseList;
        }

        /// <summary>
        /// Advise exception constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="inner">Insert exception</param>
        /// <param name="oAdviseList">Advise list</param>
        public AdviseException(string message, Exception inner, AdviseDictionary oAdviseList)
            : this(message, inner)
        {
            _adviseList = oAdviseList;
        }

        /// <summary>
        /// Load information about serialization object
        /// </summary>
        /// <param name="info">Serialization information </param>
        /// <param name="context">Serialization context</param>
        protected AdviseException(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

    }
}
