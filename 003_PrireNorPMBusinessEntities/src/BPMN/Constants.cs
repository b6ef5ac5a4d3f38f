/*
 * Assembly metadata strings held as compile-time constants so one place supplies the title,
 * product, company and version; because they are const, each referencing assembly copies the
 * values in when it is compiled.
 */
namespace PrireNor.PM.BusinessEntities.BPMN
{
    public class Constants
    {
        public const string ASSEMBLY_TITLE = "PrireNor Process Modeler";
        public const string ASSEMBLY_DESCRIPTION = "PrireNor Process Modeler";
        public const string ASSEMBLY_CONFIGURATION = "";
        public const string ASSEMBLY_COMPANY = "PrireNor";
        public const string ASSEMBLY_PRODUCT = "PrireNor Process Modeler";
        public const string ASSEMBLY_COPYRIGHT = "";
        public const string ASSEMBLY_TRADEMARK = "";
        public const string ASSEMBLY_CULTURE = "";
        public const string ASSEMBLY_VERSION = "1.0.0.0";
	}
}
