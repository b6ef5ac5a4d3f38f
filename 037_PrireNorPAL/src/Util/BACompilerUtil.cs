/*
 * Compiles a set of C# source files into an assembly on disk, loads it, and logs the compiler
 * outcome. compile references a fixed list of libraries from the application's search directory.
 * DisplayCompilerResults then builds a text report and writes it to the log file whether or not
 * compilation succeeded. A failed build raises PrireNorRuntimeException whose inner
 * BABeanUtilsException carries that report in Source.
 */
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PrireNor.PAL.Util
{
	/// <summary>
	/// Description of BACompilerUtil.
	/// </summary>
	public class BACompilerUtil
	{
        private string outputAssembly;
        private string logFile;
        private string[] fileNames;
		
		public BACompilerUtil(string outputAssembly, string logFile, string[] fileNames)
		{
            this.outputAssembly = outputAssembly;
            this.logFile = logFile;
            this.fileNames = fileNames;
		}

		public Assembly compile()
		{
            var csc = new CSharpCodeProvider().CreateCompiler();

            var parms = new CompilerParameters();

            // Figure out the correct directory for the libraries/wherever
            var path = AppDomain.CurrentDomain.RelativeSearchPath;
            // RelativeSearchPath is null or empty when no private bin path is set, so the base
            // directory is used instead.
            if (path == null || path.Length == 0)
                path = AppDomain.CurrentDomain.BaseDirectory;
            // Adds a trailing separator so library file names can be appended directly, e.g. 'bin'
            // becomes 'bin\'.
            if (!path.EndsWith(@"\") && !path.EndsWith("/")) path += @"\";

            parms.ReferencedAssemblies.Add("System.Xml.dll");
            parms.ReferencedAssemblies.Add(path + "PrireNor.EntityManager.dll");
            parms.ReferencedAssemblies.Add(path + "PrireNor.PALII.dll");
            parms.ReferencedAssemblies.Add(path + "PrireNor.Defs.dll");
            parms.ReferencedAssemblies.Add(path + "PrireNor.Web.Interfaces.dll");
            parms.ReferencedAssemblies.Add(path + "PrireNor.Log.Extended.dll");
            parms.ReferencedAssemblies.Add(path + "Prirenor.DA.Defs.dll");
            parms.ReferencedAssemblies.Add(path + "PrireNor.Resources.dll");

            //Obtain the runtime directory
            string runtimeDir = RuntimeEnvironment.GetRuntimeDirectory();

            parms.GenerateExecutable = false;
            // GenerateInMemory is false, so the assembly exists as the OutputAssembly file, which
            // LoadFile then opens.
            parms.GenerateInMemory = false;
            parms.IncludeDebugInformation = true;
            parms.OutputAssembly = outputAssembly;
            var cr = csc.CompileAssemblyFromFileBatch(parms, fileNames);
            Assembly retAssembly = null;
            // HasErrors ignores warnings, so a build with only warnings still loads the assembly.
            if (!cr.Errors.HasErrors)
            {
                retAssembly = Assembly.LoadFile(outputAssembly);
            }

            // The report is built before the null check, so the log is written for failed builds
            // too.
            string details = DisplayCompilerResults(cr, logFile, retAssembly);

            // value must become a .net Assembly or the generation should not occur
            if (retAssembly == null)
            {
	            BABeanUtilsException be = new BABeanUtilsException();
	            be.Source  = details;    
	            throw new PrireNorRuntimeException("Could not Compile the PrireNor.EntityManager.Entities assembly.", be);
            }
            return retAssembly;
		}

        private static string DisplayCompilerResults(CompilerResults cr, string sLogFile, Assembly assembly)
        {
            string sBuf = "";

            // Display compilation errors. 
            if (cr.Errors.Count > 0)
            {
                // Errors.Count also counts warnings, so a warning-only build takes this branch and
                // its log holds the compiler output and warnings rather than the assembly name.
                for (int i = 0; i < cr.Output.Count; i++)
                {
                    sBuf = sBuf + cr.Output[i] + "\n";
                }

                for (int i = 0; i < cr.Errors.Count; i++)
                {
                    sBuf = sBuf + i + ": " + cr.Errors[i].ToString() + "\n";
                }
            }
            else
            {
                // Reached only when the error collection is empty, which means the build succeeded
                // and assembly is not null.
                sBuf = sBuf + "Compiler returned with result code: " + cr.NativeCompilerReturnValue + "\n";
                sBuf = sBuf + "Generated assembly name: " + assembly.FullName + "\n";

            }

            // An IOException while writing the log is ignored and the report is still returned;
            // other exceptions propagate to the caller.
            try
            {
                BAFileUtil.create(sLogFile, sBuf);
            }
            catch (System.IO.IOException)
            {
            }

            return sBuf;
        }
	}
}
