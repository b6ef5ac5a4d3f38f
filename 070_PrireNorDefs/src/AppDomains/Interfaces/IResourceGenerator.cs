using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Reflection;

using Prirenor.Diagnostics;


namespace PrireNor.Defs.AppDomains.Interfaces {
    /// <summary>
    /// Interface implementation to generate resources for prirenor
    /// </summary>
    public interface IResourceGenerator {

        /// <summary>
        /// Creates the resource files using the definitions.
        /// </summary>
        ArrayList CreateResources();

        /// <summary>
        /// Compiles a Resource Assembly.
        /// </summary>
        /// <param name="sCulture">culture code.</param>
        void CompileAssembly(String sCulture);

        /// <summary>
        /// Compiles a Assembly with all resources defined.
        /// </summary>
        void CompileAssemblyResources();

        /// <summary>
        /// Creates the resource files, and the resource assembly for the cultures defined in the system.
        /// </summary>
        void CreateResourcesAndCompile();

    }
}
