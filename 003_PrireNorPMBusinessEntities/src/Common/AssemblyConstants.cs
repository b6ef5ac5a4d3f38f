using System;

namespace PrireNor.PM.BusinessEntities.Common
{
	/// <summary>
	/// Class that contains all constants of assemblies of modeler
	/// </summary>
    public class AssemblyConstants
    {
		/// <summary>
		/// The modeler update file
		/// </summary>
		public const string MODELER_INFO_FILE = "http://www.prirenor.example/modelerupdate/modelerinfo.xml";

		#region Modeler Constants

        /// <summary>
        /// The assembly title.
        /// </summary>
        public const string ASSEMBLY_TITLE = "Prirenor Process Modeler";

        /// <summary>
        /// The assembly description.
        /// </summary>
		public const string ASSEMBLY_DESCRIPTION = @"Prirenor Process Modeler";

        /// <summary>
        /// The assembly configuration.
        /// </summary>
        public const string ASSEMBLY_CONFIGURATION = "";

        /// <summary>
        /// The assembly company.
        /// </summary>
        public const string ASSEMBLY_COMPANY = "Prirenor Ltd";

        /// <summary>
        /// The assembly product.
        /// </summary>
        public const string ASSEMBLY_PRODUCT = "Prirenor Process Modeler";

        /// <summary>
        /// The assembly copyright.
        /// </summary>
        public const string ASSEMBLY_COPYRIGHT = @"Copyright © Prirenor Ltd 2002-2013";

        /// <summary>
        /// The assembly trademark.
        /// </summary>
        public const string ASSEMBLY_TRADEMARK = @"";

        /// <summary>
        /// The assembly culture.
        /// </summary>
        public const string ASSEMBLY_CULTURE = "";

		/// <summary>
		/// The assembly version.
		/// </summary>
        public const string ASSEMBLY_VERSION = "2.5.1.1";

		/// <summary>
		/// The assembly version extension
		/// </summary>
		public const string ASSEMBLY_VERSION_EXT = " ";

		/// <summary>
		/// The 32-bit platform
		/// </summary>
		public const string ASSEMBLY_32_PLATFORM = "32-bit";

		/// <summary>
		/// The 64-bit platform
		/// </summary>
		public const string ASSEMBLY_64_PLATFORM = "64-bit";

		/// <summary>
		/// The bas assembly title.
		/// </summary>
		public const string BAS_ASSEMBLY_TITLE = "PrireNor.PM.BAS";

		/// <summary>
		/// The bas assembly description.
		/// </summary>
		public const string BAS_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler BAS";

		/// <summary>
		/// The businessentities assembly title.
		/// </summary>
		public const string BUSINESSENTITIES_ASSEMBLY_TITLE = "PrireNor.PM.BusinessEntities";

		/// <summary>
		/// The businessentities assembly description.
		/// </summary>
		public const string BUSINESSENTITIES_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler Business Entities";

		/// <summary>
		/// The businesslogic assembly title.
		/// </summary>
		public const string BUSINESSLOGIC_ASSEMBLY_TITLE = "PrireNor.PM.BusinessLogic";

		/// <summary>
		/// The businesslogic assembly description.
		/// </summary>
		public const string BUSINESSLOGIC_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler Business Logic";

		/// <summary>
		/// The persistence assembly title.
		/// </summary>
		public const string PERSISTENCE_ASSEMBLY_TITLE = "PrireNor.PM.Persistence";

		/// <summary>
		/// The persistence assembly description.
		/// </summary>
		public const string PERSISTENCE_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler Persistence";

		/// <summary>
		/// The resources assembly title.
		/// </summary>
		public const string RESOURCES_ASSEMBLY_TITLE = "PrireNor.PM.Resources";

		/// <summary>
		/// The resources assembly description.
		/// </summary>
		public const string RESOURCES_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler Resources";

		/// <summary>
		/// The ui assembly title.
		/// </summary>
		public const string UI_ASSEMBLY_TITLE = "PrireNor.PM.UI";

		/// <summary>
		/// The ui assembly description.
		/// </summary>
		public const string UI_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler User Interface";


		/// <summary>
		/// The ui controls assembly title.
		/// </summary>
		public const string UI_CONTROLS_ASSEMBLY_TITLE = "PrireNor.PM.UI.Controls";

		/// <summary>
		/// The ui controls assembly description.
		/// </summary>
		public const string UI_CONTROLS_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler User Interface Controls";

		/// <summary>
		/// The unittest assembly title.
		/// </summary>
		public const string UNITTEST_ASSEMBLY_TITLE = "PrireNor.PM.UnitTest";

		/// <summary>
		/// The unittest assembly description.
		/// </summary>
		public const string UNITTEST_ASSEMBLY_DESCRIPTION = "Prirenor Process Modeler Unit Test";

		#endregion

		#region Global vars
		
		/// <summary>
		/// Assembly release date
		/// </summary>
		public static DateTime ASSEMBLY_RELEASE_DATE
		{
			// This is computed on each call from the assembly file's last write time, so it can
			// change if the file is touched.
			get
			{
				// If the file location cannot be read, the fixed fallback date in the catch is
				// returned.
				try
				{
					System.Reflection.Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
					System.IO.FileInfo fileInfo = new System.IO.FileInfo(thisAssembly.Location);
					return fileInfo.LastWriteTime;
				}
				catch { return new DateTime(2011, 08, 09); }
				
			}
	
		}

		public const string VERSION_FILE = "3";

		#endregion
	}
}
