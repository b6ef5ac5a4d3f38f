// Shape of the class that Visual Studio generates from Resources.resx (the templates' text);
// each property reads its string from the assembly's resources.
namespace PrireNor.Commons.DataBase.SchemaScriptGenerator.DBSqlServer
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PrireNor.Commons.DataBase.SchemaScriptGenerator.DBSqlServer.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string DropColumn
        {
            get { return ResourceManager.GetString("DropColumn", Culture); }
        }

        internal static string AddColumn
        {
            get { return ResourceManager.GetString("AddColumn", Culture); }
        }

        internal static string DropTable
        {
            get { return ResourceManager.GetString("DropTable", Culture); }
        }

        internal static string AddPrimaryKey
        {
            get { return ResourceManager.GetString("AddPrimaryKey", Culture); }
        }

        internal static string DropPrimaryKey
        {
            get { return ResourceManager.GetString("DropPrimaryKey", Culture); }
        }

        internal static string AlterColumn
        {
            get { return ResourceManager.GetString("AlterColumn", Culture); }
        }

        internal static string DropConstraint
        {
            get { return ResourceManager.GetString("DropConstraint", Culture); }
        }

        internal static string AddDefaultConstraint
        {
            get { return ResourceManager.GetString("AddDefaultConstraint", Culture); }
        }

        internal static string SelectConstraintsByTable
        {
            get { return ResourceManager.GetString("SelectConstraintsByTable", Culture); }
        }

        internal static string AddDefaultConstraintsToParameter
        {
            get { return ResourceManager.GetString("AddDefaultConstraintsToParameter", Culture); }
        }

        internal static string AddTable
        {
            get { return ResourceManager.GetString("AddTable", Culture); }
        }
    }
}
