using System.Reflection;
using PrireNor.Defs.BL;
using PrireNor.EntityManager.ClassGenerator;
using Prirenor.Settings;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the entity class generator (073's <see cref="EntityBuilder"/>).
    /// 037's BAGeneratedAssembly loads this class by name ("PrireNor.BL.CBLClassGenerator" in
    /// PrireNor.BL.dll) and invokes GetAssembly through reflection.
    /// </summary>
    public class CBLClassGenerator : IBLClassGenerator
    {
        /// <summary>
        /// The generated entities assembly (built once and cached by 073).
        /// </summary>
        public static Assembly GetAssembly()
        {
            return EntityBuilder.GetAssembly();
        }

        public void refreshClasses()
        {
            // The same folder 073 builds the entities assembly in.
            EntityBuilder.refreshClasses(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary));
        }
    }
}
