using System;

namespace PrireNor.Defs.BAEnvironment
{

    /// <summary>
    /// This class represents a Prirenor Business Environment
    /// </summary>
    public class BusinessEnvironment
    {
        private int m_iId;
        private string m_sEnvName;
        private EnvironmentType m_eEnvType;
        private bool m_bIsCurrentEnv;

        /// <summary>
        /// Gets the Business Environment Identifier
        /// </summary>
        public int Id
        {
            get { return m_iId; }
        }

        /// <summary>
        /// Gets the Business Environment Name
        /// </summary>
        public string EnvName
        {
            get { return m_sEnvName; }
        }

        /// <summary>
        /// Gets the Business Environment Type
        /// </summary>
        public EnvironmentType EnvType
        {
            get { return m_eEnvType; }
        }

        /// <summary>
        /// Gets whether or not the Business Environment is the enabled as current environment i.e. being edited
        /// in the Prirenor Studio application
        /// </summary>
        public bool IsCurrentEnv
        {
            get { return m_bIsCurrentEnv; }
        }

        /// <summary>
        /// Builds an instance of type BusinessEnvironment with the given values
        /// </summary>
        /// <param name="id">The id of the Business Environment being built</param>
        /// <param name="name">The name of the Business Environment being built</param>
        /// <param name="environmentType">The type of the Business Environment being built</param>
        /// <param name="isCurrent">True: if this Business Environment is the one currently enabled in Studio for edition, false otherwise</param>
        public BusinessEnvironment(int id, string name, EnvironmentType environmentType, bool isCurrent)
        {
            // All fields are read-only after construction; IsCurrentEnv cannot be changed on an
            // existing instance.
            m_iId = id;
            m_sEnvName = name;
            m_eEnvType = environmentType;
            m_bIsCurrentEnv = isCurrent;
        }
    }
}
