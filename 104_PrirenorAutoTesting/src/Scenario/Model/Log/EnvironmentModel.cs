using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Logger;
using Vision.Settings;

namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    /// <summary>
    /// Snapshot of the product and machine environment written into execution logs.
    /// </summary>
    class EnvironmentModel
    {
        /// <summary>
        /// Gets or sets the assembly prodcut version.
        /// </summary>
        /// <value>
        /// The assmbly product.
        /// </value>
        public string AssemblyProduct { get; set; }

        public string AssemblyVersion { get; set; }

        public string ApplicationContext { get; set; }

        /// <summary>
        /// Gets or sets the platform.
        /// </summary>
        /// <value>
        /// The platform.
        /// </value>
        public string Platform { get; set; }

        /// <summary>
        /// Gets or sets the OS version.
        /// </summary>
        /// <value>
        /// The OS version.
        /// </value>
        public string OSVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the machine.
        /// </summary>
        /// <value>
        /// The name of the machine.
        /// </value>
        public string MachineName { get; set; }

        /// <summary>
        /// Gets or sets the processor count.
        /// </summary>
        /// <value>
        /// The processor count.
        /// </value>
        public int ProcessorCount { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the name of the user domain.
        /// </summary>
        /// <value>
        /// The name of the user domain.
        /// </value>
        public string UserDomainName { get; set; }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public string Date { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentModel" /> class.
        /// </summary>
        public EnvironmentModel()
        {
            // The product name and assembly version are fixed strings, not read from the assembly.
            AssemblyProduct = "Prirenor";
            ApplicationContext = CAppSettings.PrireNorApplicationContext.ToString();
            AssemblyVersion = "10.7.0.3158";
            // Platform has the form "CLR " followed by the runtime version, for example "CLR
            // 4.0.30319.42000".
            Platform = "CLR " + Environment.Version;
            OSVersion = Environment.OSVersion.ToString();
            MachineName = Environment.MachineName;
            ProcessorCount = Environment.ProcessorCount;
            UserName = Environment.UserName;
            UserDomainName = Environment.UserDomainName;
            // Local time with no offset, captured when the instance is constructed, not when
            // GetInfo is called.
            Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public string GetInfo()
        {
            // The insertion order of these keys sets the order in which DictionaryWriter renders
            // them.
            return new DictionaryWriter(new Dictionary<string, string>
            {
                {"AssemblyProduct", AssemblyProduct},
                {"ApplicationContext", ApplicationContext},
                {"AssemblyVersion", AssemblyVersion},
                {"Platform", Platform},
                {"OSVersion", OSVersion},
                {"MachineName", MachineName},
                {"ProcessorCount", ProcessorCount.ToString()},
                {"UserName", UserName},
                {"UserDomainName", UserDomainName},
                {"Date",Date}
            }).ToString();
        }
    }
}
