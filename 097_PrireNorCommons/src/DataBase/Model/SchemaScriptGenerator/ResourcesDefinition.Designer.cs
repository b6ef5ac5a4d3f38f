// Shape of the class that Visual Studio generates from ResourcesDefinition.resx (the templates' text);
// each property reads its string from the assembly's resources.
namespace PrireNor.Commons.DataBase.Model.SchemaScriptGenerator
{
    using System.Globalization;
    using System.Resources;

    internal class ResourcesDefinition
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PrireNor.Commons.DataBase.Model.SchemaScriptGenerator.ResourcesDefinition", typeof(ResourcesDefinition).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string SColumnDbType
        {
            get { return ResourceManager.GetString("SColumnDbType", Culture); }
        }
    }
}
