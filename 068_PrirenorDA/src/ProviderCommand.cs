using System.Collections.Generic;

namespace Prirenor.DA
{
    /// <summary>
    /// The Generic Command Object definition
    /// </summary>
    public class ProviderCommand
    {
        private string m_sCommandText;
        private List<IParameter> m_arrParameters;

        /// <summary>
        /// Constructor of the generic command
        /// </summary>
        public ProviderCommand()
        {
            m_sCommandText = string.Empty;
            // The parameter list starts empty and is never replaced, so callers add to Parameters
            // rather than assigning it.
            m_arrParameters = new List<IParameter>();
        }

        /// <summary>
        /// Gets or sets the Command Text
        /// </summary>
        public string CommandText
        {
            get { return m_sCommandText; }
            set { m_sCommandText = value; }
        }

        /// <summary>
        /// Gets the Parameters Array
        /// </summary>
        public List<IParameter> Parameters
        {
            get { return m_arrParameters; }
        }
    }
}
