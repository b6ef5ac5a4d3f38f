using System.Collections.Generic;

namespace Vision.DA
{
	/// <summary>
	/// Summary description for Command.
	/// </summary>
	public class ProviderCommand
	{
        /// <summary>
        /// Starts out as an empty string, not null, so callers can append to it without a null
        /// check.
        /// </summary>
        private string m_sCommandText;
        /// <summary>
        /// The list is created once and exposed with no setter, so callers fill it in place.
        /// </summary>
        private List<IParameter> m_arrParameters;

        /// <summary>
        /// Instancia una nueva instancia del objeto ProviderCommand
        /// </summary>
        public ProviderCommand()
		{
            this.m_sCommandText = string.Empty;
            this.m_arrParameters = new List<IParameter>();
		}

        /// <summary>
        /// Obtiene o establece el texto de la instrucción SQL para ejecutar el origen de datos
        /// </summary>
        public string CommandText
        {
            get { return this.m_sCommandText;  }
            set { this.m_sCommandText = value; }
        }

        /// <summary>
        /// Obtiene el valor arreglo de parámetros
        /// </summary>
        public List<IParameter> Parameters
        { get { return this.m_arrParameters; } }
	}

}
