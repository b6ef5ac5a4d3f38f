/*
 * Holds compile-time string constants for assembly attributes, such as edition, version, company
 * and product, plus suffixes marking an Express, Enterprise or debug build.
 */
namespace Vision.Defs
{
	public class CAssemblyInfoConstants
	{
		private const string sIdEdition = "20";

		public const string AssemblyEdition = "Enterprise";

		private const string sBuildNumber = "03";
		public const string AssemblyVersion = "9.1.8.2003";
		public const string AssemblyCompany = "Contoso Ltd";
		public const string AssemblyProduct = "Prirenor";
		public const string AssemblyCopyright = "Contoso Ltd";

		public const string AssemblyTrademark = "";
		public const string AssemblyCulture = "";

		#region "Client Get Frameworks Info"

		/// <summary>
		/// Each suffix begins with a space so it can be appended directly to other text.
		/// </summary>
		public const string Express = " (Xpress AnyCPU)";
		public const string Enterprise = " (Enterprise AnyCPU)";
		public const string Debug = " DEBUG";

		#endregion "Client Get Frameworks Info"
	}
}
