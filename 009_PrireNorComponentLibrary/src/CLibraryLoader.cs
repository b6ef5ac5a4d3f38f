/*
 * Builds JScript .NET source for a rule context class plus one subclass per rule family, compiles
 * it with the CodeDom JScript provider into a DLL and invokes its methods by reflection. The
 * constructor syncs component library binaries to disk, loading each to add its reference and
 * class namespaces to the lists that feed imports and compiler references, so readConfiguration
 * must run before. Flag files make other processes wait during a build and mark a finished one. A
 * SHA-1 of the generated source against the saved copy decides between recompiling and loading the
 * newest DLL. Other members build SOAP proxies and test rule assemblies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Xml;

using System.IO;

using System.CodeDom;
using System.CodeDom.Compiler;

using System.Reflection;

using System.Resources;
using System.ComponentModel;
using System.Web;


//for compilation
using System.Security.Cryptography;
using System.Threading;
using System.Diagnostics.Eventing.Reader;

// Prirenor
using Prirenor.Settings;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using Prirenor.Metadata.BusinessRules;
using PrireNor.Defs;
using PrireNor.PAL.Util;

using DataContext = Prirenor.DataServices.DataContext;
using BAEnvironment = PrireNor.Defs.BAEnvironment;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ComponentLibrary
{
    /// <summary>
    /// Each instance owns its reference list, namespace list and loaded assembly, while the two
    /// static locks are shared by every instance in the process.
    /// </summary>
    public class CLibraryLoader {

        public const bool DEBUG = true;
        /// <summary>
        /// Set by the main constructor; ASSEMBLY_FILENAME is the first output name
        /// loadRuleContextAssembly tries, and the source file is where the generated code is saved
        /// so the next start can compare hashes against it.
        /// </summary>
        public String SOURCE_CODE_FILENAME;
        public String ASSEMBLY_FILENAME;
        public const String COMPLIBRARY_CONFIG_SECTION = "prireNorComponentLibrary";
        /// <summary>
        /// Stays empty until a compile under the fixed name fails; then it holds an underscore, a
        /// timestamp and '.dll' for the fallback output name.
        /// </summary>
        public String ASSEMBLY_SUFFIX = string.Empty;
        /// <summary>
        /// Type that exec and execMethodByName look up in the loaded assembly; the family classes
        /// live under PREFIX_NAME and extend it.
        /// </summary>
        public const String FULL_TYPE_NAME = "PrireNor.ComponentLibrary.CRuleContextJS";
        public const String PREFIX_NAME = "PrireNor.ComponentLibrary.";
        public const String TYPE_NAME = "CRuleContextJS";
        /// <summary>
        /// Class name given to the default family, and the class execLibraryRule falls back to when
        /// the family name is empty.
        /// </summary>
        public const String DEFAULT_PRIRENOR_FAMILY = "DefaultPrirenorFamily";
        public String IMPLEMENTATION_NAME;
        private CComponentLibrarySettings compSettings;
        /// <summary>
        /// The compiled or loaded rule context assembly; while it is null every exec method throws,
        /// which is the case for instances built by the testing constructors.
        /// </summary>
        private Assembly assembly;
        /// <summary>
        /// Seeded by readConfiguration, extended by LoadComponentLibrary and loadProxyClasses, and
        /// handed to the compiler by referenceAssemblies; entries are bare file names resolved
        /// through the /lib folders.
        /// </summary>
        private List<String> referencedAssemblies;
        /// <summary>
        /// Seeded by readConfiguration and extended with component library namespaces;
        /// getImportedNamespaces turns each entry into an import line of the generated code.
        /// </summary>
        private List<String> importedNamespaces;
 
        /// <summary>
        /// Output folder for generated source and DLL; the main constructor gives it a trailing
        /// separator because file names are appended by plain concatenation, and compileTestRule
        /// overwrites it.
        /// </summary>
        public String sAssemblyOutPath;

        /// <summary>
        /// Resource set holding the code templates (ClassTemplate, MethodTemplate, PackageTemplate,
        /// MainMethods, CommonMethods) that the generators fill with string.Format.
        /// </summary>
        private ResourceManager rm;
        private PrintError printError;
        private BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;

        private List<string> alLibraryImportedNamespaces = new List<string>();
        private List<string> alLibraryReferencedAssemblies = new List<string>();
        /// <summary>
        /// Proxy names whose source received a TypeName from AddTypeNameForAnonymous;
        /// loadProxyClasses does not regenerate these names again for the rest of this instance's
        /// life.
        /// </summary>
        private List<string> typeNameModifiedProxies = new List<string>();

        /// <summary>
        /// Static, so compiles of the context assembly are serialized across all instances in the
        /// process.
        /// </summary>
        private static object cacheLoadLock = new object();

        /// <summary>
        /// Static lock that serializes updateComponentLibraries, which writes library files into
        /// the shared bin folder.
        /// </summary>
        private static readonly object updateCompLibLock = new object();

        /// <summary>
        /// Outcome for one component library: the file name actually written, which may be a
        /// renamed copy, and whether it was rewritten.
        /// </summary>
        private class StringBool
        {
            public string NewFileName;
            public bool Recompile;
        }

        /// <summary>
        /// Order matters: templates and configuration are loaded, the in-progress flag is awaited,
        /// then either a full regeneration runs or the libraries are synced and the newest existing
        /// DLL is loaded.
        /// </summary>
        public CLibraryLoader(BAEnvironment.IBusinessEnvironmentService businessEnvironmentService) 
        {
            _businessEnvironmentService = businessEnvironmentService;
            // Verify if the flag files exists, this flag let us know if the
            // assembly must be compiled
            string folderCompileStatus = CPathManager.CombinePath(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.ComponentLibrary), string.Empty);
            // componentlibrary.flag marks that a build has already happened;
            // componentlibraryprocessing.flag exists only while some process is building and makes
            // others wait.
            string folderlibrarylock = System.IO.Path.Combine(folderCompileStatus, "componentlibrary.flag");
            String flagLoackFile = System.IO.Path.Combine(folderCompileStatus, "componentlibraryprocessing.flag");
            // The finally block removes the in-progress flag on every exit, including a failed
            // compile, so other processes do not wait until their timeout.
            try {
                // Load resource file
                rm = new ResourceManager("PrireNor.ComponentLibrary.Resources.LibraryCode", GetType().Assembly);

                // Set file names
                ASSEMBLY_FILENAME = "PrireNor.ComponentLibrary.CRuleContextJS.dll";
                SOURCE_CODE_FILENAME = "PrireNor.ComponentLibrary.CRuleContextJS.js";
                // The trailing separator is needed because ASSEMBLY_FILENAME and
                // SOURCE_CODE_FILENAME are appended to this path with a plain plus.
                sAssemblyOutPath = Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.ComponentLibrary) + System.IO.Path.DirectorySeparatorChar;

                // Read the library configuration from file
                readConfiguration();

                bool bThereIsLock = false;
                int iCounter = 0;
                // In a SaaS client environment the flag files are neither awaited nor written, and
                // the assembly is regenerated on every construction.
                var isSaasEnviroment = businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.SaaSClient;
                while (System.IO.File.Exists(flagLoackFile) && !isSaasEnviroment)
                {
                    bThereIsLock = true;
                    Thread.Sleep(300);
                    iCounter = iCounter + 1;
                    // The setting is in seconds and is turned into a count of 300 ms sleeps: 60
                    // gives Convert.ToInt32(60 / 0.3) = 200 waits, about 60 seconds; with no
                    // setting, 600 waits give 180 seconds. The setting is reread on each pass.
                    int compLibraryTimeOut = CSettingsFactory.Settings["ComponentLibraryGenerationTimeOut"] != null ? Convert.ToInt32(Convert.ToInt32(CSettingsFactory.Settings["ComponentLibraryGenerationTimeOut"])/0.3) : 600;
                    if (iCounter > compLibraryTimeOut) { // Timeout in 3 minutes
                        throw new ApplicationException(String.Format("The file {0} has been locked for more than 3 minutes, something is wrong. Please delete the temporary folder and restart the applicacion", flagLoackFile));
                    }
                }

                // Newest CRuleContextJS DLL in the output folder, timestamp-suffixed fallback
                // builds included, or null when there is none.
                string libraryFilePath = GetLibraryRulesDllPath(sAssemblyOutPath);
                bool librariesExists = libraryFilePath != null;

                // Recompiles if not exists the flag and the compiled assembly file
                if ((!bThereIsLock && !System.IO.File.Exists(folderlibrarylock)) || isSaasEnviroment || !librariesExists){
                    // The in-progress flag blocks other processes during this build, and the build
                    // flag sends later starts into the load-only branch.
                    if(!isSaasEnviroment)
                    {
                        var flagExecutingLockFileStream = File.Create(flagLoackFile);
                        flagExecutingLockFileStream.WriteByte((byte) 1);
                        flagExecutingLockFileStream.Flush();
                        flagExecutingLockFileStream.Close();
                        var flagExecutingFileStream = File.Create(folderlibrarylock);
                        flagExecutingFileStream.WriteByte((byte) 1);
                        flagExecutingFileStream.Flush();
                        flagExecutingFileStream.Close();
                    }

                    // True when any component library file was rewritten, which forces the context
                    // assembly to be recompiled even if its source hash is unchanged.
                    bool bLoadRulesLibrary = updateComponentLibraries();

                    // Load the rule assemblies
                    loadRuleAssemblies(bLoadRulesLibrary);
                }
                else {
                    // Test the context code against existing assembly file
                    updateComponentLibraries();
                    // Reached after waiting on another process's build or when the build flag
                    // already exists; the libraries are still synced, but the newest DLL is loaded
                    // without regenerating code.
                    assembly = Assembly.LoadFrom(libraryFilePath);
                }
            }
            catch(Exception) {
                throw;
            }
            finally{
                try
                {
                    // File.Delete does nothing for a missing file, and any other failure is
                    // swallowed so the constructor's own outcome is kept.
                    File.Delete(flagLoackFile);
                }
                catch
                {
                }
            }
        } 

        /// <summary>
        /// Loads templates and configuration and syncs component libraries, from tempPath when
        /// given, but never generates or loads the context assembly, so assembly stays null.
        /// </summary>
        public CLibraryLoader(Boolean bForTesting, string tempPath) {
                    
            //Accessing resources of the library ONLY for unit-testing
            rm = new ResourceManager("PrireNor.ComponentLibrary.Resources.LibraryCode", GetType().Assembly);
            readConfiguration();
            
            // When the domain's friendly name contains W3SVC in either case, output goes to the
            // configured component library folder; otherwise to the application base directory.
            if (AppDomain.CurrentDomain.FriendlyName.IndexOf("W3SVC") >= 0 || AppDomain.CurrentDomain.FriendlyName.IndexOf("w3svc")>=0){
                sAssemblyOutPath =  Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.ComponentLibrary);
            }else{
                sAssemblyOutPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            
            updateComponentLibraries(tempPath);
        }

        public CLibraryLoader(Boolean bForTesting)
            :this(bForTesting, string.Empty)
        {
        }
                
        /// <summary>
        /// Runs a CRuleContextJS method on a new instance, choosing the overload whose parameter
        /// types exactly match the runtime types of the arguments.
        /// </summary>
        internal object exec(string sMethodName, object[] paramlist) 
        {
            try {
                object result = null;
                
                if (assembly == null) {
                    throw new ApplicationException(CResources.GetResourceString("CLibraryLoader_NotGenerate", "Could not generate rule context assembly. There could be a compilation error or paths in config file are wrong."));
                }

                Type tp = assembly.GetType(FULL_TYPE_NAME);
                // Every argument must be non-null, because its runtime type is read to pick the
                // overload.
                Type[] targs = getTypeArray(paramlist);

                MethodInfo methinfo = tp.GetMethod(sMethodName, targs);
                if (methinfo == null) {
                    throw new ApplicationException("No method found in the LibraryCode for " + sMethodName + " and the given parameters");
                }

                // A new instance per call, so no instance state carries over between invocations.
                result = Activator.CreateInstance(tp);
                return methinfo.Invoke(result, paramlist);
            }
            catch(Exception e) {
                // getValideException throws the mapped validation or JScript error itself; when it
                // returns, the original exception propagates unchanged.
                if (e.InnerException != null) {
                    getValideException(e);
                }
                throw;
            }
        }
        /// <summary>
        /// Looks the method up by name only, so it must not be overloaded on the generated class or
        /// GetMethod throws AmbiguousMatchException; arguments are passed as given.
        /// </summary>
        internal object execMethodByName(string sMethodName, object[] paramlist) 
        {
            try {
                object result = null;
                object reflectResult = null;

                if (assembly == null) {
                     throw new ExceptionManagement.ComponentLibraryException(BaseApplicationException.ENumberError.COULD_NOT_GENERATE_RULE_CONTEXT, CResources.GetResourceString("CLibraryLoader_NotGenerate", "Could not generate rule context assembly. There could be a compilation error or paths in config file are wrong."));
                }

                Type tp = assembly.GetType(FULL_TYPE_NAME);
              
                MethodInfo methinfo = tp.GetMethod(sMethodName);
                if (methinfo == null) {
                    throw new ExceptionManagement.ComponentLibraryException(BaseApplicationException.ENumberError.METHOD_NOT_FOUND_IN_RULE_CONTEXT, "No method found in the LibraryCode for " + sMethodName + " and the given parameters");
                }

                result = Activator.CreateInstance(tp);
                reflectResult = methinfo.Invoke(result, paramlist);

                // A concatenation result from the JScript runtime is turned into a plain string so
                // callers receive System.String.
                if (reflectResult != null && reflectResult.GetType().FullName.Equals("Microsoft.JScript.ConcatString")) {
                    reflectResult = reflectResult.ToString();
                }
                return reflectResult;
            }
            catch (Exception e) {
                // Only an inner message that starts with the validation marker becomes a
                // CValidationException; everything else, including the reflection wrapper,
                // propagates unchanged.
                if (e.InnerException != null && e.InnerException.Message.StartsWith(CValidationException.ValidationExceptionMessage))
                {
                    throw new CValidationException(BaseApplicationException.ENumberError.LIBRARY_RULE_VALIDATION_EXCEPTION, e.InnerException.Message, false);
                }
                throw;
            }
        }


        /// <summary>
        /// Calls a rule on its family's generated class. The class is found by the exact name
        /// passed, while generated class names have spaces replaced with underscores.
        /// </summary>
        internal object execLibraryRule(string sFamilyName, string sRuleName, object[] paramlist)
        {
            try {
                object result = null;

                if (assembly == null) {
                    throw new ApplicationException(CResources.GetResourceString("CLibraryLoader_NotGenerate", "Could not generate rule context assembly. There could be a compilation error or paths in config file are wrong."));
                }

                // For family Sales the type looked up is PrireNor.ComponentLibrary.Sales; an empty
                // name gives PrireNor.ComponentLibrary.DefaultPrirenorFamily.
                Type tp = assembly.GetType(PREFIX_NAME + (sFamilyName.Length > 0 ? sFamilyName : DEFAULT_PRIRENOR_FAMILY));

                MethodInfo methinfo = tp.GetMethod(sRuleName);
                if (methinfo == null) {
                    throw new ApplicationException("No method found in the LibraryCode for " + sRuleName + " and the given parameters");
                }

                result = Activator.CreateInstance(tp);
                return methinfo.Invoke(result, paramlist);
            }
            catch (Exception e) {
                // Same validation mapping as execMethodByName: the marker must open the inner
                // message.
                if (e.InnerException != null && e.InnerException.Message.StartsWith(CValidationException.ValidationExceptionMessage)) {
                    throw new CValidationException(BaseApplicationException.ENumberError.LIBRARY_RULE_VALIDATION_EXCEPTION, e.InnerException.Message, false);
                }
                throw;
            }
        }

        /// <summary>
        /// Maps each argument to its runtime type for overload lookup; an empty array yields an
        /// empty type array, which matches a parameterless method.
        /// </summary>
        private System.Type[] getTypeArray(Object[] paramlist) 
        {
            System.Type[] result;
            
            if (paramlist.Length == 0) {
                result = new System.Type[0];
            }
            else{
                result = new System.Type[paramlist.Length];
                for (int i = 0; i < paramlist.Length; i++) {
                    // A null element throws NullReferenceException here.
                    result.SetValue(paramlist[i].GetType().UnderlyingSystemType, i);
                }
            }
            return result;
        }
        /// <summary>
        /// Forwards the flag to loadRuleContextAssembly, where true skips the source hash
        /// comparison.
        /// </summary>
        private void loadRuleAssemblies(bool bRecompile) 
        {
            loadRuleContextAssembly(bRecompile);
        }
        /// <summary>
        /// Emits one class per family. Only the default family also collects rules that have no
        /// family, so those rules always compile into DefaultPrirenorFamily.
        /// </summary>
        private String getRuleFamilyCode(Boolean testing)
        {
            StringBuilder sbRuleFamilyCode = new StringBuilder();
            // Families and rules are each read once, and rules are split per family in memory.
            var rulefamilies = getRuleFamiliesFromDatabase();
            var rules = getRulesFromDatabase();

            foreach (var drRuleFamily in rulefamilies)
            {
                // The default family is recognized by its GUID and always emitted as
                // DEFAULT_PRIRENOR_FAMILY, whatever its catalog name.
                var ruleFamilyname = drRuleFamily.Id == Prirenor.Metadata.BusinessRules.Rules.SystemRuleManager.GetGuidDefaultFamily() ? DEFAULT_PRIRENOR_FAMILY : drRuleFamily.CatalogName;

                List<Prirenor.Metadata.Rule> familyrules;
                if (drRuleFamily.Id == Prirenor.Metadata.BusinessRules.Rules.SystemRuleManager.GetGuidDefaultFamily())
                {
                    familyrules = rules.Where(r => r.Family == null || r.Family.Id == Prirenor.Metadata.BusinessRules.Rules.SystemRuleManager.GetGuidDefaultFamily()).ToList();
                }
                else
                {
                    // A rule whose family is not in the loaded family list lands in no class.
                    familyrules = rules.Where(r => (r.Family != null && r.Family.Id == drRuleFamily.Id)).ToList();
                }
                // testing is passed through so test builds declare the attribute table as null
                // instead of binding it to the running context.
                var singleRuleFamilyCode = getSingleRuleFamilyCode(testing, ruleFamilyname, familyrules);
                sbRuleFamilyCode.Append(singleRuleFamilyCode.ToString());
            }
            return sbRuleFamilyCode.ToString();
        }

        /// <summary>
        /// Builds one method per rule from MethodTemplate and wraps them in a ClassTemplate class
        /// extending CRuleContextJS; a family without rules still yields an empty class.
        /// </summary>
        private StringBuilder getSingleRuleFamilyCode(Boolean testing, string ruleFamilyName, List<Prirenor.Metadata.Rule> familyRules)
        {
            var sbRuleFamilyCode = new StringBuilder();

            foreach (var dr in familyRules)
            {
                StringBuilder sbParams = new StringBuilder();
                Int32 iParams = 1;
                // Joins parameter names with ', ': a, b, c give 'a, b, c'; no parameters give an
                // empty string.
                foreach (var param in dr.Params)
                {
                    // iParams reaches the count only on the last parameter, which is written
                    // without a trailing separator.
                    if (iParams == dr.Params.Count())
                    {
                        sbParams.AppendFormat("{0}", param.Name);
                    }
                    else
                    {
                        iParams++;
                        sbParams.AppendFormat("{0}, ", param.Name);
                    }
                }

                StringBuilder sbRuleMethod = new StringBuilder();

                string ruleContent = dr.Content;
                StringBuilder attributeRuleContent = new StringBuilder();
                string source = ruleContent;

                // Scan for prirenor expressions
                RegExpressions.Matches matches = RegExpressions.matchExpressions(ref source);
                bool matchFound = false;

                // Every occurrence of each match is replaced by an m_attributes lookup keyed by
                // the match without its first and last characters: a match made of x, n, a, m, e,
                // y becomes m_attributes["name"].
                while (matches.hasNext())
                {
                	string value = matches.nextValue();
                    source = source.Replace(value, string.Format("m_attributes[\"{0}\"]", value.Substring(1, value.Length - 2)));
                    matchFound = true;
                }

                // The attribute table is declared only when at least one expression was rewritten.
                if (matchFound)
                {
                    if (!testing)
                        attributeRuleContent.Insert(0, "var m_attributes = new CRuleAttributeHashTable(Me);\n");
                    else attributeRuleContent.Insert(0, "var m_attributes = null;\n");
                }

                source = attributeRuleContent.Append(source).ToString();
                
                // Fills the four MethodTemplate placeholders in order: catalog name with spaces as
                // underscores, parameter list, rule id and rewritten body.
                sbRuleMethod.AppendFormat(rm.GetString("MethodTemplate"), new object[]{dr.CatalogName.Replace(" ","_"), sbParams.ToString(), dr.Id, source});

                sbRuleFamilyCode.Append(sbRuleMethod);
            }
            
            StringBuilder sbRuleFamily = new StringBuilder();
            // The class name becomes 'Name extends CRuleContextJS', so each family inherits the
            // context members; the second and third placeholders stay empty.
            sbRuleFamily.AppendFormat(
				rm.GetString("ClassTemplate"),
				new object[] {ruleFamilyName.Replace(" ", "_") + " extends CRuleContextJS", string.Empty, string.Empty, sbRuleFamilyCode.ToString()});
            return sbRuleFamily;
        }

        /// <summary>
        /// Assembles the full source: a header comment, the import lines, two fixed imports, the
        /// base CRuleContextJS class with its main and common methods, then every family class, all
        /// inside PackageTemplate. Any change in rules, families or imported namespaces changes
        /// this text and thus its hash.
        /// </summary>
        private String generateJS()
        {
            StringBuilder sbFinalCode = new StringBuilder();
                     
            // Call for imported namespaces
            sbFinalCode.Append(
                "// Version: 11.2.0.2088 \n" +
                getImportedNamespaces()
				);

            // Add prirenor default imports
			sbFinalCode.Append("import PrireNor.ComponentLibrary; \r\n");
            sbFinalCode.Append("import Prirenor.Diagnostics.Collector; \r\n");

            // Create the global package code and code for every family
            StringBuilder sbRulesCode = new StringBuilder();
            sbRulesCode.AppendFormat(rm.GetString("ClassTemplate"), new object[]{TYPE_NAME, rm.GetString("MainMethods"), rm.GetString("CommonMethods"), string.Empty});
            sbRulesCode.Append(getRuleFamilyCode(false));

            sbFinalCode.AppendFormat(rm.GetString("PackageTemplate"), sbRulesCode.ToString());
            
            return (sbFinalCode.ToString());
        }

        /// <summary>
        /// Recompiles when asked, when no saved source exists, or when the SHA-1 of the new source
        /// differs from the saved file; otherwise loads the newest existing DLL.
        /// </summary>
        private void loadRuleContextAssembly(bool bRecompile) {
            // Obtain the complete code to generate the rule context
            String sCode = generateJS();

            // Define the output file
            string sSourceCodeFileName = sAssemblyOutPath + SOURCE_CODE_FILENAME;

            // If the source isn't there, recompile
            if (!System.IO.File.Exists(sSourceCodeFileName))
                bRecompile = true;

            // If the source is there, compare it
            if (!bRecompile)
            {
                // The text is hashed as UTF-8 and compared with the saved file's raw bytes;
                // compile writes that file with StreamWriter's default UTF-8 without a byte order
                // mark, so identical text gives identical hashes.
                byte[] source = System.Text.Encoding.UTF8.GetBytes(sCode);
                FileStream filestr = File.OpenRead(sSourceCodeFileName);
                bRecompile = getSHA1(source) != getSHA1(filestr);
                filestr.Close();
            }

			// If recompile, delete output directory
            if (bRecompile) {
                // Clears the output folder, keeping logs, trace files and flags, so older DLLs are
                // not picked later as the newest.
                configImplementationDirectory();
            }

            // Verify if there is en assembly
            var finalAssemblyName = GetLibraryRulesDllPath(sAssemblyOutPath);
            // A missing DLL forces compilation even when the source hash matched.
            if (finalAssemblyName != null && !bRecompile)
            {
                assembly = Assembly.LoadFrom(finalAssemblyName);
            }
            else
            {
                // The static lock keeps two instances from writing the same source and DLL files
                // at once.
                lock (cacheLoadLock)
                {
                    try
                    {
                        // Compile the code to an assembly
                        assembly = compile(sAssemblyOutPath + ASSEMBLY_FILENAME, sSourceCodeFileName, sCode, true);
                    }
                    catch
                    {
                        //if the original file generation fails, we try another time, at the reserved dll name changed adding a suffix defined by the date
                        string assemblyFileName = ASSEMBLY_FILENAME.Substring(0, ASSEMBLY_FILENAME.LastIndexOf(".dll"));
                        // Fallback after any failure of the first compile; a compiler error in the
                        // source fails again under the new name and propagates.
                        DateTime now = DateTime.Now;
                        ASSEMBLY_SUFFIX = "_" + now.ToString("MMddyyyyHHmmss") + ".dll";

                        // Replacing the whole string with itself plus the suffix just appends it,
                        // giving PrireNor.ComponentLibrary.CRuleContextJS_ plus 14 digits and
                        // .dll, which still matches the wildcard in GetLibraryRulesDllPath.
                        assemblyFileName = assemblyFileName.Replace(assemblyFileName, assemblyFileName + ASSEMBLY_SUFFIX);
                        assembly = compile(sAssemblyOutPath + assemblyFileName, sSourceCodeFileName, sCode, true);
                    }
                }
            }

        }

        /// <summary>
        /// Drops the last four characters, normally '.dll', and loads the rest as an assembly name:
        /// 'Foo.dll' becomes 'Foo'. Failures are rethrown with message and stack trace in the text,
        /// keeping the original's inner exception.
        /// </summary>
        public void loadAssembly(String sAssemblyName) {
            try {
                AppDomain.CurrentDomain.Load(sAssemblyName.Remove(sAssemblyName.Length - 4, 4));
            }
            catch(Exception e) {
                throw new Exception(e.Message + " " + e.StackTrace, e.InnerException);
            }
        }


        /// <summary>
        /// Writes sCode to sSrcCodeFileName, compiles that file with the JScript provider into
        /// sOutputAssembly on disk and returns the result; compiler errors become one
        /// ApplicationException listing line, column and text of each.
        /// </summary>
        private Assembly compile(String sOutputAssembly, String sSrcCodeFileName, String sCode, Boolean bIsContextCode) 
        {
            CompilerResults r = null;
            
            Microsoft.JScript.JScriptCodeProvider cp = new Microsoft.JScript.JScriptCodeProvider();
            ICodeCompiler icc = cp.CreateCompiler();
                        
            // Locate dll references
            CompilerParameters cpParams = new CompilerParameters();
            referenceAssemblies(ref cpParams, bIsContextCode);

            // Create dll file
            cpParams.GenerateExecutable = false;
            cpParams.GenerateInMemory = false;
            cpParams.TreatWarningsAsErrors = false;
            cpParams.IncludeDebugInformation = false;

            //Append path where the prirenor library resides for compiling rules. 
            String sLibPath = AppDomain.CurrentDomain.RelativeSearchPath != null && AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory) ? AppDomain.CurrentDomain.RelativeSearchPath : AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
            string sProxyPath = CPathManager.CombinePath(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.SOA), string.Empty);

            // Bare reference names are resolved in the bin folder, the SOA proxy folder and the
            // output folder; /fast- turns off JScript fast mode.
            cpParams.CompilerOptions = "/lib:" + sLibPath + "," + sProxyPath + "," + sAssemblyOutPath + " /target:library /fast-";
            cpParams.OutputAssembly = sOutputAssembly;

            // Create source code file and compile
                lock (this)
                {
                    var sourceWriterStream = new FileStream(sSrcCodeFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                    var sw = new StreamWriter(sourceWriterStream);
                    sw.Write(sCode);
                    sw.Close();
                    sourceWriterStream.Close();

                    var attemptCount = 0;
                    // IOExceptions are retried every 250 ms and the sixteenth is rethrown, about
                    // four seconds in; any other exception leaves at once.
                    while (r == null)
                    {
                        try
                        {
                            r = icc.CompileAssemblyFromFile(cpParams, sSrcCodeFileName);
                        }
                        catch (IOException)
                        {
                            attemptCount++;
                            Thread.Sleep(250);
                            if (attemptCount > 15)
                            {
                                throw;
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }

            // Verify code errors
            if (r.Errors.HasErrors) {
                // Only errors fail the build, warnings are ignored; each error adds one 'Error
                // Line,Column' entry.
                String sErrors = "";
                foreach (CompilerError ce in r.Errors) {
                    sErrors += "Error Line,Column:" + ce.Line + "," + ce.Column +  "\r\nError Description: " + ce.ErrorText + "\r\n" ;
                }
                throw new System.ApplicationException(string.Format(
                    CResources.GetResourceString(
                        "CLibraryLoader_NotGenerate2", "Could not generate assembly for [{0}]:\r\nErrors:\r\n{1}"),
                    sSrcCodeFileName, sErrors));
            }
            return r.CompiledAssembly;
        }

        // Database methods
        private List<Prirenor.Metadata.Rule> getRulesFromDatabase()
        {
            try
            {
                // Only rules of the PrireNor type are compiled into the family classes.
                return
                    ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.
                        GetRuleByType(Prirenor.Metadata.RuleType.PrireNor);
            }
            catch (Prirenor.DA.Exceptions.ProviderException)
            {
                throw;
            }
        }

        private List<Prirenor.Metadata.RuleFamily> getRuleFamiliesFromDatabase()
        {
            try
            {
                // The list includes the default family, which getRuleFamilyCode recognizes by
                // GUID.
                return
                    ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.
                        GetRuleFamiliesWithDefaultPrirenorFamily();
            }
            catch (Prirenor.DA.Exceptions.ProviderException)
            {
                throw;
            }
        }

        private List<Prirenor.Metadata.Rule> getRuleParamsFromDatabase()
        {
            try {
                // Loads every rule fully, with no filter on rule type.
                return ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetAll<Prirenor.Metadata.Rule>(Prirenor.Metadata.LoadType.FullLoad);
            }
            catch (Prirenor.DA.Exceptions.ProviderException)
            {
                throw;
            }
        }
        
        private List<Prirenor.BusinessEntities.Integration.InterfaceParameter> getInterfaceInstanceParams(string idInterface)
        {
            // The interface id arrives as text and must parse as an Int32, or Convert throws
            // FormatException.
            return DataContext.Integration.GetInterfaceParamsByIdInterface(Convert.ToInt32(idInterface));
        }


        /// <summary>
        /// Returns the hash as 40 lowercase hex characters, two per byte, so results can be
        /// compared as strings.
        /// </summary>
        private String getSHA1(byte[] bytes)
        {
            SHA1Managed sha1 = new SHA1Managed();
            byte[] hash = sha1.ComputeHash(bytes);

            StringBuilder formatted = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                formatted.AppendFormat("{0:x2}", hash[i]);
            }
            return formatted.ToString();
        }
        /// <summary>
        /// Hashes from the stream's current position to its end; callers pass freshly opened
        /// streams, so the whole file is hashed.
        /// </summary>
        private String getSHA1(FileStream fs)
        {
            SHA1Managed sha1 = new SHA1Managed();
            byte[] hash = sha1.ComputeHash(fs);

            StringBuilder formatted = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                formatted.AppendFormat("{0:x2}", hash[i]);
            }
            return formatted.ToString();
        }

        /// <summary>
        /// Avoid to overload existing compatibility method. There is an internal call for refreshing the cache too
        ///  whe the compilation is require and is fired by Business layer method UpdatePdoInitialize
        /// </summary>
        /// <returns></returns>
        private bool updateComponentLibraries() {
            return updateComponentLibraries(string.Empty);
        }

        /// <summary>
        /// Updates the component libraries for <see cref="CRuleContextJS"/>
        /// </summary>
        /// <param name="tempPath"></param>
        /// <returns></returns>
        private bool updateComponentLibraries(string tempPath)
        {
            // The lock covers fetching, writing and loading, so two loaders in one process never
            // write the same library files at once.
            lock (updateCompLibLock)
            {
                var componentLibraryMgr =
                    ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.BusinessRules.IComponentManagerFactory>.Service.GetInstance(PrireNor.Web.Interfaces.BusinessRules.ManagerType
                        .COMPONENTLIB);

                //propagation of temppath
                string sLibPath = GetBinariesPath(tempPath);

                List<Prirenor.Metadata.ComponentLibrary.ComponentLibrary> componentLibraries =
                    componentLibraryMgr.getComponentLibraries(); // Obtain install component libraries


                bool[] recompileLibrary;
                bool[] replaceLibrary;

                // The per-library arrays are filled but only the combined flag comes back.
                return UpdateLibraryFilesIfNeeded(tempPath, sLibPath, componentLibraries, out recompileLibrary, out replaceLibrary);
            }
        }

        /// <summary>
        /// Two passes: the first writes each changed non-jar library and records the file name
        /// used, the second loads each non-jar library under that name. Returns true when any
        /// library was written.
        /// </summary>
        private bool UpdateLibraryFilesIfNeeded(string tempPath, string binariesPath, List<Prirenor.Metadata.ComponentLibrary.ComponentLibrary> componentLibraries, out bool[] recompileLibrary, out bool[] replaceLibrary)
        {
            bool bLoadRulesLibrary = false;
            recompileLibrary = new bool[componentLibraries.Count()];
            replaceLibrary = new bool[componentLibraries.Count()];

            var updateDictionary = new Dictionary<string, StringBool>();
            for (int i = 0; i < componentLibraries.Count(); i++)
            {
                Prirenor.Metadata.ComponentLibrary.ComponentLibrary componentLibrary = componentLibraries[i];
                // Libraries live in the bin folder under their stored file name; .jar entries are
                // recorded but never written or loaded.
                string sComponentLibraryFileName = GetComponentLibraryPath(binariesPath, componentLibrary.FileName); // Absolute path
                if (!sComponentLibraryFileName.ToLower().EndsWith(".jar"))
                {
                    byte[] compressedFile = componentLibrary.File;

                    // A library missing on disk counts as changed; otherwise it is changed only
                    // when the stored bytes and the disk file hash differently.
                    replaceLibrary[i] = true; // Component Library by default was recompiled
                    if (File.Exists(sComponentLibraryFileName))
                    {
                        using (FileStream fs = File.OpenRead(sComponentLibraryFileName))
                        {
                            replaceLibrary[i] = getSHA1(compressedFile) != getSHA1(fs);
                        }
                    }
                    bool bRecompile = false; // This is feed by the UpdateORCreateComponentLib... method as the "out" parameter
                    if (replaceLibrary[i])
                    {
                        const int retries = 5; // 5 retries on lock access like exception
                        // May return a different, timestamped name when writing the original fails
                        // in the scheduler or fails with a non-IO exception.
                        sComponentLibraryFileName = UpdateOrCreateComponentLibraryFileWithRetry(retries, compressedFile, sComponentLibraryFileName, out bRecompile);
                        recompileLibrary[i] = bRecompile;
                        bLoadRulesLibrary = bLoadRulesLibrary || bRecompile;
                    }
                    // Keyed by FileName, so two libraries with the same file name make
                    // Dictionary.Add throw ArgumentException.
                    updateDictionary.Add(componentLibrary.FileName, new StringBool()
                    {
                        NewFileName = sComponentLibraryFileName,
                        Recompile = bRecompile
                    });
                }
                else
                {
                    updateDictionary.Add(componentLibrary.FileName, new StringBool()
                    {
                        NewFileName = sComponentLibraryFileName,
                        Recompile = false
                    });
                }
            }

            for (int i = 0; i < componentLibraries.Count(); i++)
            {
                Prirenor.Metadata.ComponentLibrary.ComponentLibrary componentLibrary = componentLibraries[i];
                string sComponentLibraryFileName = updateDictionary[componentLibrary.FileName].NewFileName; // Absolute path

                if (!sComponentLibraryFileName.ToLower().EndsWith(".jar"))
                {
                    var recompileLibraryFlag = updateDictionary[componentLibrary.FileName].Recompile;
                    // The rewrite flag is passed as both recompile and replace: a rewritten
                    // library is read from the fresh file, an unchanged one from the stored bytes
                    // or, in the scheduler, from disk.
                    LoadComponentLibrary(componentLibrary, sComponentLibraryFileName, recompileLibraryFlag, recompileLibraryFlag);
                }
            }
            return bLoadRulesLibrary;
        }

        /// <summary>
        /// Loads the component library resource files, to check for instance methods in extended CRuleContextJS-based
        /// classes
        /// </summary>
        /// <param name="componentLibrary"></param>
        /// <param name="componentLibraryFileName"></param>
        /// <param name="recompileLibrary"></param>
        /// <param name="replaceLibrary"></param>
        private void LoadComponentLibrary(Prirenor.Metadata.ComponentLibrary.ComponentLibrary componentLibrary, string componentLibraryFileName, bool recompileLibrary, bool replaceLibrary)
        {
            if (!componentLibraryFileName.ToLower().EndsWith(".jar"))
            {
                // For a rewritten library, earlier references matching its name followed by
                // _@digits@.dll are removed before the written file name is added, so one copy is
                // referenced.
                if (recompileLibrary) {
                    var componentRegex = componentLibrary.FileName + "_@[0-9]+@.dll";
                    referencedAssemblies = referencedAssemblies.Where(s => !Regex.IsMatch(s,componentRegex, RegexOptions.IgnoreCase)).ToList();
                    referencedAssemblies.Add(Path.GetFileName(componentLibraryFileName));
                }
                else if (!referencedAssemblies.Contains(componentLibrary.FileName)) {
                    referencedAssemblies.Add(componentLibrary.FileName);
                }
                // Write namespaces for imports
                IEnumerable<Type> types;
                try
                {
                    // ReflectionTypeLoadException still yields the types that did load, so a
                    // library with unresolved dependencies contributes what it can.
                    var compLibraryAssembly = GetComponentAssembly(componentLibrary, componentLibraryFileName, replaceLibrary);
                    types = compLibraryAssembly.GetTypes();
                }
                catch (ReflectionTypeLoadException rftle)
                {
                    types = rftle.Types.Where(t => t != null);
                }
                foreach (Type t in types)
                    {
                        String sNamespace = t.Namespace;
                        // Only classes contribute namespaces, each at most once.
                        if ((sNamespace != null) && (!importedNamespaces.Contains(sNamespace)) && t.IsClass)
                        {
                            //parche para evitar que nombres de directorios no validos hagan "crash" del compilador dinamico en el IIS
                            if (!sNamespace.Intersect(Path.GetInvalidFileNameChars()).Any())
	                            importedNamespaces.Add(sNamespace);
                        }
                    }
            }
        }
		
		/// <summary>
		///  Calculate binaries path. 
		///  
		///  If and temporary path is provided, it returns the same path
		/// </summary>
		/// <param name="tempPath">Temporary path</param>
		/// <returns>Binaries path</returns>
        private static string GetBinariesPath(string tempPath)
        {
            string sLibPath = AppDomain.CurrentDomain.RelativeSearchPath != null &&  AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory) ? AppDomain.CurrentDomain.RelativeSearchPath : AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;

            // Temporary: this is used by the unit tests to fufil the tests.
            if (!string.IsNullOrEmpty(tempPath))
            {
                sLibPath = tempPath;
            }
            return sLibPath;
        }

        /// <summary>
        /// Joins with exactly one separator whether or not binariesPath ends in one: 'bin' and
        /// 'bin' plus separator both lead to bin, separator, file name.
        /// </summary>
        private string GetComponentLibraryPath(string binariesPath, string componentFileName)
        {
            string sComponentLibraryFileName = binariesPath;
            if (binariesPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sComponentLibraryFileName += componentFileName;
            }
            else
            {
                sComponentLibraryFileName += Path.DirectorySeparatorChar + componentFileName;
            }
            return sComponentLibraryFileName;
        }

        private Assembly GetComponentAssembly(Prirenor.Metadata.ComponentLibrary.ComponentLibrary componentLibrary, string componentLibraryFileName, bool replaceLibrary)
        {
            // In the scheduler, an unchanged library already on disk is loaded from its path.
            Assembly compLibraryAssembly = null;
            // Load component library file as resource
            if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler &&
                !replaceLibrary && File.Exists(componentLibraryFileName))
            {
                //This is to avoid AccessViolationException 
                //presented in random moments in ASP App context
                compLibraryAssembly = Assembly.LoadFrom(componentLibraryFileName);
            }
            else
            {
                // Otherwise it is loaded from a byte array, read from the just-written file when
                // replaced and taken from the stored bytes when not, which keeps no handle on the
                // file.
                compLibraryAssembly = Assembly.Load(replaceLibrary ? File.ReadAllBytes(componentLibraryFileName) : componentLibrary.File);
            }
            return compLibraryAssembly;
        }

        /// <summary>
        /// Tries up to retries + 1 writes of the stored bytes and returns the file name finally
        /// used; bRecompile is true only when a write completed.
        /// </summary>
        private string UpdateOrCreateComponentLibraryFileWithRetry(int retries, byte[] compressedFile, string sComponentLibraryFileName, out bool bRecompile)
        {
            bRecompile = false;
            int retry = 0;
            string sTempComponentLibraryFileName = sComponentLibraryFileName;
            // With retries = 5, attempts run for retry 0 through 5, six in all.
            while (retry <= retries)
            {
                try
                {
                    // Create component library file
                    using (FileStream fs = File.Create(sTempComponentLibraryFileName, compressedFile.Length))
                    {
                        fs.Write(compressedFile, 0, compressedFile.Length);
                        bRecompile = true; // Indicates a recompilation of the assembly (case the file needed to be recreated)
                    }
                    break;
                }
                catch (IOException)
                {
                    // In the scheduler each IO failure switches to a new name: the path without
                    // .dll, '_@', a 17-digit timestamp with milliseconds and '@.dll'. Elsewhere
                    // the same name is retried after one second.
                    retry++;
                    if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler)
                    {
                        // Unloading app domain can become extremely inefficient for large processes,
                        // therefore for the time being, we capture the exception and attempt a different
                        // path
                        sTempComponentLibraryFileName = sComponentLibraryFileName.Substring(0,
                                                                                            sComponentLibraryFileName
                                                                                                .LastIndexOf(".dll")) +
                                                        "_@" + DateTime.Now.ToString("MMddyyyyHHmmssfff") + "@.dll";
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                        // After the last retry in a SaaS client environment, a warning is logged,
                        // the ASP.NET app domain is unloaded and the loop stops with no file
                        // written.
                        if (retry >= retries && ServiceLocator.GlobalLazyComponentForLegacyCode<BAEnvironment.IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType == EnvironmentType.SaaSClient)
                        {//  Unload App Domain if cant change file name
                            var errorMessage = "Cannot replace the component library  " + sComponentLibraryFileName + ". Auto restating service";
                            ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Commons.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(errorMessage, EventLogEntryType.Warning);
                            HttpRuntime.UnloadAppDomain();
                            break;
                        }
                    }
                    continue;
                }
                catch (Exception)
                {
                    // Non-IO failures switch to a new timestamped name each time and are rethrown
                    // once retry reaches the limit.
                    if (retry == retries)
                    {
                        throw;
                    }
                    retry++;
                    // The path must contain '.dll', or Substring throws.
                    sTempComponentLibraryFileName = sComponentLibraryFileName.Substring(0,
                                                                                        sComponentLibraryFileName.
                                                                                            LastIndexOf(".dll")) + "_@" +
                                                    DateTime.Now.ToString("MMddyyyyHHmmssfff") + "@.dll";
                    continue;
                }
            }
            // When every attempt failed with an IOException this is the last name tried and
            // bRecompile stays false.
            return sTempComponentLibraryFileName;
        }

        /// <summary>
        /// Empties the output folder but keeps any file whose lowercase path contains .log,
        /// .tracefile. or .flag, so logs and flag files survive a rebuild.
        /// </summary>
        private void configImplementationDirectory() {
            lock (this) {
                // Check if exists the implementation directory, if not, create it
                if (!Directory.Exists(sAssemblyOutPath))
                {
                    Directory.CreateDirectory(sAssemblyOutPath);
                }

                // Delete all files into implementation directory
                string[] sFiles = Directory.GetFiles(sAssemblyOutPath, "*");
                foreach (string sCurFile in sFiles)
                {
                    // GetFiles returns full paths, and Path.Combine with a rooted second argument
                    // returns that argument, so this checks the file itself.
                    if (File.Exists(Path.Combine(sAssemblyOutPath, sCurFile)) &&
                        sCurFile.ToLower().IndexOf(".log") < 0 && sCurFile.ToLower().IndexOf(".tracefile.") < 0 &&
                        sCurFile.ToLower().IndexOf(".flag") < 0)
                    {
                        try
                        {
                            // Deletion failures are ignored, so a leftover DLL can remain and
                            // still be found by GetLibraryRulesDllPath.
                            File.Delete(sCurFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Replaces both lists with the fixed starting assemblies and namespaces, so anything added
        /// earlier is dropped.
        /// </summary>
        private void readConfiguration() {
            referencedAssemblies = new List<String>();
            importedNamespaces = new List<String>();

            referencedAssemblies.Add("PrireNor.Defs.dll");
            referencedAssemblies.Add("PrireNor.Web.Interfaces.dll");          
            referencedAssemblies.Add("PrireNor.Commons.dll");
            referencedAssemblies.Add("PrireNor.Interop.dll");
            referencedAssemblies.Add("PrireNor.PALII.dll");
            referencedAssemblies.Add("PrireNor.EntityManager.dll");
            referencedAssemblies.Add("PrireNor.Organization.dll");
            referencedAssemblies.Add("PrireNor.WFES.dll");
            referencedAssemblies.Add("PrireNor.WFES.Util.dll");
            referencedAssemblies.Add("PrireNor.WFES.Query.dll");
            referencedAssemblies.Add("PrireNor.Util.dll");
            referencedAssemblies.Add("PrireNor.UI.Util.dll");
            referencedAssemblies.Add("PrireNor.ComponentLibrary.dll");
            referencedAssemblies.Add("PrireNor.SOA.dll");
            referencedAssemblies.Add("Microsoft.Web.Services2.dll");
            referencedAssemblies.Add("PrireNor.Authentication.dll");
            referencedAssemblies.Add("PrireNor.Rules.DynamicTracer.dll");

            importedNamespaces.Add("PrireNor.Defs");
            importedNamespaces.Add("PrireNor.Commons");
            importedNamespaces.Add("PrireNor.Interop");
            importedNamespaces.Add("PrireNor.WFES.Messaging");
            importedNamespaces.Add("PrireNor.PAL");
            importedNamespaces.Add("PrireNor.EntityManager");
            importedNamespaces.Add("PrireNor.Organization");
            importedNamespaces.Add("PrireNor.WFES");
            importedNamespaces.Add("PrireNor.WFES.Util");
            importedNamespaces.Add("PrireNor.WFES.Query");
            importedNamespaces.Add("PrireNor.Util");
            importedNamespaces.Add("PrireNor.UI.Util");
            importedNamespaces.Add("PrireNor.ComponentLibrary");
            importedNamespaces.Add("PrireNor.SOA.EntityManager");
            importedNamespaces.Add("Microsoft.Web.Services2");
            importedNamespaces.Add("Microsoft.Web.Services2.Security");
            importedNamespaces.Add("Microsoft.Web.Services2.Security.Tokens");
            importedNamespaces.Add("PrireNor.Authentication");
            importedNamespaces.Add("PrireNor.Rules.DynamicTracer");
        }
        
        /// <summary>
        /// Regenerates SOAP proxy assemblies for this environment's web service interfaces, guarded
        /// by soa.flag and soaexecuting.flag the way the constructor guards the library build.
        /// </summary>
        private void loadProxyClasses(){
            String sProxyPath;
            String sWSDLPath;

            String sName = "";
            
            // Verify if the flag files exists, this flag let us know if the
            // assembly must be compiled
            string folderCompileStatus = CPathManager.CombinePath(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.SOA), string.Empty);
            String flagFile = System.IO.Path.Combine(folderCompileStatus, "soa.flag");
            string flagExecutingFile = System.IO.Path.Combine(folderCompileStatus, "soaexecuting.flag");

            Boolean bLocked = false;
            int iCounter = 0;
            var isSaasEnviroment = _businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.SaaSClient;
            while (System.IO.File.Exists(flagExecutingFile) && !isSaasEnviroment)
            {
                bLocked = true;
                Thread.Sleep(300);
                iCounter = iCounter + 1;
                // Same conversion as the constructor: seconds divided by 0.3 gives the number of
                // 300 ms waits.
                int compLibraryTimeOut = CSettingsFactory.Settings["ComponentLibraryGenerationTimeOut"] != null ? Convert.ToInt32(Convert.ToInt32(CSettingsFactory.Settings["ComponentLibraryGenerationTimeOut"])/0.3) : 600;
                if (iCounter > compLibraryTimeOut) { // Timeout in 3 minutes
                    throw new ApplicationException(String.Format("The file {0} has been locked for more than 3 minutes, something is wrong. Please delete the temporary folder and restart the applicacion", flagExecutingFile));
                }
            }

            // A process that had to wait returns without building, leaving generation to the one
            // that held the flag.
            if (bLocked)
                return;
            try
            {
                // Recompiles if not exists the flag and the compiled assembly file
                if ((!System.IO.File.Exists(flagFile)) || isSaasEnviroment) {
                    // Outside SaaS, the in-progress flag and the build flag are written before any
                    // work starts.
                    if(!isSaasEnviroment)
                    {

                        FileStream stream = new FileStream(flagExecutingFile, FileMode.Create);
                        var binaryWriter = new BinaryWriter(stream);
                        binaryWriter.Write("created");
                        stream.Flush();
                        stream.Close();

                        FileStream streamF = new FileStream(flagFile, FileMode.Create);
                        var bw = new BinaryWriter(streamF);
                        bw.Write("created");
                        streamF.Flush();
                        streamF.Close();
                    }
                    int idBAEnvironment = _businessEnvironmentService.GetCurrentEnvironment().Id;
                    var provider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);

                    // Reads value rows of interfaces with WSType 0 in this environment, ordered by
                    // interface and parameter id; the loop depends on that order.
                    StringBuilder sbQuery = new StringBuilder("SELECT  v.idenvparamint,  V.paramvalue, I.IntName, I.idInterface ");
                    sbQuery.AppendFormat("FROM BAENVPARAMVALUEINT V inner join BAINTERFACE I ON V.idInterface = I.idInterface ");
                    sbQuery.AppendFormat("WHERE idBAEnvironment = {0} AND I.WSType = 0 ", idBAEnvironment);
                    sbQuery.AppendFormat("ORDER BY V.idInterface, V.idEnvParamInt");

                    DataTable dtInterfaceParams = provider.RunQuery(sbQuery.ToString(), "WS").Tables["WS"];
                    // Path to the WSDL utility executable, created if needed.
                    sWSDLPath = WsdlUtilServiceLocator.Service.GetOrCreateWsdlExecutablePath();
                    sProxyPath = CPathManager.CombinePath(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.SOA), string.Empty);


                    String sUrl = "";



                    for (int i = 0; i < dtInterfaceParams.Rows.Count; i++)
                    {
                        try
                        {
                            // A row with parameter id 1 holds the service URL; the rows two, three
                            // and four positions later are read as user, password and domain of
                            // the same interface.
                            if (dtInterfaceParams.Rows[i]["idenvparamint"].ToString() == "1")
                            {
                                
                                sUrl = dtInterfaceParams.Rows[i]["paramValue"].ToString();

                                sName = dtInterfaceParams.Rows[i]["paramValue"].ToString().Replace("http://", "");
                                sName = "SOA" + sName;
                                sName = sName.Replace(".", "");
                                sName = sName.Replace("/", "_");
                                sName = sName.Replace("\\", "");
                                sName = sName.Replace(":", "");
                                sName = sName.Replace("*", "");
                                sName = sName.Replace("?", "");
                                sName = sName.Replace("\"", "");
                                sName = sName.Replace("<", "");
                                sName = sName.Replace(">", "");
                                sName = sName.Replace("|", "");
                                sName = sName.Replace("-", "");
                                sName = sName.Replace("=", "");
                                // Avoid PathTooLongException
                                if (sName.Length > 115) { 
                                    // Names longer than 115 characters keep their first 114.
                                    sName = sName.Substring(0, 114);
                                }
                                // A name that already had TypeName definitions inserted in this
                                // instance is not regenerated.
                                if (!typeNameModifiedProxies.Contains(sName))
                                {
                                    // Writes name.cs.temp from the WSDL and patches it; only when
                                    // it differs from name.cs does it replace name.cs and compile
                                    // name.dll.
                                    generateProxySourceCode(sUrl, dtInterfaceParams.Rows[i + 2]["paramValue"].ToString(), dtInterfaceParams.Rows[i + 3]["paramValue"].ToString(), dtInterfaceParams.Rows[i + 4]["paramValue"].ToString(), sWSDLPath, sProxyPath, sName);
                                    ModifySourceCode(dtInterfaceParams.Rows[i]["idInterface"].ToString(), sProxyPath, sName);
                                    if (ValidateProxyClassChanges(sProxyPath, sName))
                                    {
                                        if (File.Exists(Path.Combine(sProxyPath, sName + ".cs")))
                                        {
                                            File.Delete(Path.Combine(sProxyPath, sName + ".cs"));
                                        }
                                        if (File.Exists(Path.Combine(sProxyPath, sName + ".cs.temp")))
                                        {
                                            File.Move(Path.Combine(sProxyPath, sName + ".cs.temp"), Path.Combine(sProxyPath, sName + ".cs"));
                                        }
                                        generateProxyAssembly(sProxyPath, sName);
                                    }
                                }

                                // Ensures the Web Services 2 assembly and its namespaces are
                                // referenced once any service proxy is processed.
                                if (!referencedAssemblies.Contains("Microsoft.Web.Services2.dll"))
                                {
                                    referencedAssemblies.Add("Microsoft.Web.Services2.dll");
                                    importedNamespaces.Add("Microsoft.Web.Services2");
                                    importedNamespaces.Add("Microsoft.Web.Services2.Security");
                                    importedNamespaces.Add("Microsoft.Web.Services2.Security.Tokens");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing service is logged and the loop continues with the next
                            // row.
                            ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Commons.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(
                                string.Format(
                                    "Proxy Class generator: Please verify that web service '{0}' exists. \n Error: {1}", sUrl,
                                    ex.Message));
                        }
                    }
                }

            }
            catch (Exception) {
                throw;
            }
            finally
            {
                try
                {
                    // Removes the in-progress flag even after a failure, so waiting processes
                    // stop.
                    System.IO.File.Delete(flagExecutingFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Applies four source patches in fixed order to name.cs.temp and rewrites the file only
        /// when the text changed.
        /// </summary>
        private void ModifySourceCode(string idInterface, string proxyPath, string name) {

            StreamReader reader = new StreamReader(System.IO.File.Open(Path.Combine(proxyPath, name + ".cs.temp"), FileMode.Open, FileAccess.Read, FileShare.Read));
            string readedCode = reader.ReadToEnd();
            reader.Close();
            string newCode = readedCode;
            newCode = ModifyBaseClassAndHandleKeepAlive(newCode);
            newCode = AddTypeNameDefinitions(idInterface, newCode, name);
            newCode = AddTraceAttributes(newCode);
            newCode = RenameSystemProps(newCode);

            //If readed content is diferent to the new content, then we update the temp source file 
            byte[] formerCode = System.Text.Encoding.UTF8.GetBytes(readedCode);
            byte[] updatedCode = System.Text.Encoding.UTF8.GetBytes(newCode);
            if (getSHA1(formerCode) != getSHA1(updatedCode))
            {
                StreamWriter sw = new StreamWriter(Path.Combine(proxyPath, name + ".cs.temp"));
                // WriteLine appends a newline, so the rewritten file ends with one more line break
                // than newCode.
                sw.WriteLine(newCode);
                sw.Close();
            }
        }

        private string ModifyBaseClassAndHandleKeepAlive(string sSource)
        {
            // WSKeepAlive defaults to '1'. The next step appends using directives for System.Net
            // and System.Reflection after every 'System;' text, which the injected override needs.
            string bKeepAlive = CSettingsFactory.Settings["WSKeepAlive"] != null ? CSettingsFactory.Settings["WSKeepAlive"] : "1";

            // Keep alive = true option
            sSource = sSource.Replace("System;", "System; using System.Net; using System.Reflection;");

            // With keep-alive on, the base class is swapped only when the proxy has no
            // SoapHeaderAttribute; with it off, the swap always happens and adds a GetWebRequest
            // override that sets KeepAlive to false on the underlying HttpWebRequest.
            if (bKeepAlive.Equals("1") && sSource.IndexOf("System.Web.Services.Protocols.SoapHeaderAttribute") < 0)
            {
                sSource = sSource.Replace("System.Web.Services.Protocols.SoapHttpClientProtocol",
                                          "Microsoft.Web.Services2.WebServicesClientProtocol");
            }
            else if (!bKeepAlive.Equals("1"))
            {
                sSource = sSource.Replace("System.Web.Services.Protocols.SoapHttpClientProtocol {",
                                          "Microsoft.Web.Services2.WebServicesClientProtocol { " +
                                          "protected override WebRequest GetWebRequest(Uri uri) { " +
                                          " WebRequest request = base.GetWebRequest(uri); " +
                                          " PropertyInfo requestPropertyInfo = request.GetType().GetProperty(\"Request\"); " +
                                          " HttpWebRequest webRequest = (HttpWebRequest)requestPropertyInfo.GetValue(request, null); " +
                                          " webRequest.KeepAlive = false; " +
                                          " return webRequest; }");
            }
            
            return sSource;
        }

        /// <summary>
        /// Renames each 'public string System' property to Sys_ba, working from the last occurrence
        /// back, and adds ElementName="System" to the nearest XmlElementAttribute before it so the
        /// XML element name stays System.
        /// </summary>
        private string RenameSystemProps(string claseProxy) {
            // The loop ends when no occurrence remains, or when the only one left sits at position
            // 0.
            while (claseProxy.IndexOf("public string System") > 0)
            {
                int index = claseProxy.LastIndexOf("public string System");
                string claseParteIzq = claseProxy.Substring(0, index);
                string claseParteDer = claseProxy.Substring(index);

                // Agrega en la definicion de la propiedad [System.Xml.Serialization.XmlElementAttribute], ElementName="System"
                int elementNameIndex = claseParteIzq.LastIndexOf("[System.Xml.Serialization.XmlElementAttribute(") + 46;
                // 46 is the length of '[System.Xml.Serialization.XmlElementAttribute(', so the
                // text lands right after the opening parenthesis.
                string claseParteIzqCopy = claseParteIzq.Insert(elementNameIndex, "ElementName=\"System\", ");

                // Cambia escritura de propiedad public string System, por public string Sys_ba
                claseParteDer = claseParteDer.Replace("public string System", "public string Sys_ba");

                claseProxy = claseParteIzqCopy + claseParteDer;
            }

            return (claseProxy);
        }

        /// <summary>
        /// For each parameter of the interface, gives anonymous types a TypeName in the proxy
        /// source; name is recorded when a change is made.
        /// </summary>
        private string AddTypeNameDefinitions(string idInterface, string sSource, string name)
        {
            
            var intParams = getInterfaceInstanceParams(idInterface);
            foreach (var param in intParams)
            {
                sSource = AddTypeNameForAnonymous(sSource, param.ParameterType, name);
            }
            return sSource;
        }

        /// <summary>
        /// Acts only on type names starting with '--', which are stripped. Occurrences of 'class
        /// Name' are handled last to first so earlier offsets stay valid after insertion; the text
        /// also matches classes whose names merely begin with Name.
        /// </summary>
        private string AddTypeNameForAnonymous(string claseProxy, string typeName, string assemblyName) {
            if (typeName.StartsWith("--"))
            {
                typeName = typeName.Substring(2);
                var typeDefenition = string.Format("class {0}", typeName);

                if (claseProxy.IndexOf(typeDefenition) > 0)
                {
                    var indexStack = GetIndexes(claseProxy, typeDefenition);

                    while (indexStack.Count > 0)
                    {
                        var index = indexStack.Pop();

                        var nameSplitIndex = index + 1;
                        var claseParteIzq = claseProxy.Substring(0, index);
                        var claseParteDer = claseProxy.Substring(index);

                        if (TypeSeemsAutoincremented(claseParteDer, typeName))
                        {
                            // Runs once: nameSplitIndex starts one past index, and the search in
                            // the left part always returns something smaller.
                            while (nameSplitIndex > index)
                            {
                                nameSplitIndex = claseParteIzq.LastIndexOf("[System.Xml.Serialization.XmlTypeAttribute(");
                            }

                            var typeNameIndex = claseParteIzq.LastIndexOf("TypeName");
                            
                            // Inserts only when the nearest XmlTypeAttribute comes after the last
                            // 'TypeName' text, so an attribute that already carries a TypeName is
                            // not given a second.
                            if (nameSplitIndex > typeNameIndex)
                            {
                                // 43 is the length of
                                // '[System.Xml.Serialization.XmlTypeAttribute(', placing
                                // TypeName="Name", right after the parenthesis.
                                nameSplitIndex += 43;
                                claseParteIzq = claseParteIzq.Insert(nameSplitIndex,
                                                                     string.Format("TypeName=\"{0}\", ", typeName));
                                typeNameModifiedProxies.Add(assemblyName);
                            }

                            claseProxy = claseParteIzq + claseParteDer;
                        }
                    }
                }
            }

            return (claseProxy);
        }

        private bool TypeSeemsAutoincremented(string onTypeCode,string searchTypeName)
        {
            var stringSplitIndex = onTypeCode.IndexOf("class")+6;
            var onClassSubstring = onTypeCode.Substring(stringSplitIndex);
            var className = onClassSubstring.Substring(0,onClassSubstring.IndexOf("{")-1).Trim();
            var classAutoincrement = className.Substring(className.IndexOf(searchTypeName) + searchTypeName.Length);
            return true; //Change that method if we need to check for autoincrements
        }

        /// <summary>
        /// Returns all indexes of occurences of a substring, in the reverse order
        /// </summary>
        /// <param name="sSource">string to check for indexes</param>
        /// <param name="stringToSearchFor">string to search for in sSource</param>
        /// <returns>indexes of the reverse order for stringToSearchFor appearance</returns>
        private Stack<int> GetIndexes(string sSource, string stringToSearchFor) 
        {
            var result = new Stack<int>();
            
            // An empty source yields an empty stack; matches are non-overlapping, as found by
            // IndexOfAll.
            if (sSource.Length > 0)
            {
                foreach (int index in IndexOfAll(sSource, stringToSearchFor))
                {
                    result.Push(index);
                }
            }

            return result;
        }

        /// <summary>
        /// Compiles name.cs with the C# provider into name.dll in the proxy folder, referencing
        /// framework assemblies by name and two assemblies from the bin folder. Compiler errors are
        /// only logged; file and other failures are rethrown as ApplicationException.
        /// </summary>
        private void generateProxyAssembly(String sProxyPath, String sName) {
            try {
                StreamReader sr = new StreamReader(System.IO.File.Open(System.IO.Path.Combine(sProxyPath, sName + ".cs"), FileMode.Open, FileAccess.Read, FileShare.Read));
                    string proxySourceCode = sr.ReadToEnd();
                    sr.Close();
                    string[] proxy = { proxySourceCode };

                    string sLibPath = "";
                    getLibPath(ref sLibPath);

                    string[] libs = {"System.dll",
                                              "System.Data.dll",
                                              "System.XML.dll",
                                              "System.Web.dll",
                                              "System.Web.Services.dll",
                                              sLibPath + Path.DirectorySeparatorChar +  "PrireNor.Interop.dll",
                                              sLibPath + Path.DirectorySeparatorChar +  "Microsoft.Web.Services2.dll"
                                        };

                    var CSCompiler = new Microsoft.CSharp.CSharpCodeProvider();
                    CompilerParameters compilerParameters = new CompilerParameters();
                    compilerParameters.OutputAssembly = Path.Combine(sProxyPath, sName + ".dll");
                    compilerParameters.GenerateInMemory = false;
                    compilerParameters.TreatWarningsAsErrors = false;
                    foreach (String sLib in libs) {
                        compilerParameters.ReferencedAssemblies.Add(sLib);
                    }

                    // Compiles the text just read, not the file path, so the source file is not
                    // held open during compilation.
                    var compilerResults = CSCompiler.CompileAssemblyFromSource(compilerParameters, proxy);

                    if (compilerResults.Errors.HasErrors) {
                        String sError = "Error generating proxy for: " + sName + "\n\r";
                        foreach (CompilerError ce in compilerResults.Errors) {
                            sError += "\r\n" + ce.ErrorText;
                        }
                        ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Commons.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(sError);
                    }
            }
            catch (FileNotFoundException fnfe) {
                throw new System.ApplicationException(String.Format(CResources.GetResourceString("CWebService_ErrorGenerateProxy", "Could not generate proxy assembly: {0}"), fnfe.Message), fnfe);
            }
            catch (System.Exception e) {
                throw new System.ApplicationException(String.Format(CResources.GetResourceString("CWebService_ErrorGenerateProxyOther", "Could not connect to Web Service: {0}"), e.Message), e);
            }
        }

        /// <summary>
        /// Runs the WSDL utility to write name.cs.temp in C#; an encrypted password is decrypted
        /// before being passed.
        /// </summary>
        private void generateProxySourceCode(String sUrl, String u, String p, String d, String sWSDLPath, String sProxyPath, String sName) 
        {
            try {
                var proxyPassword = p;
                if (PrireNor.Commons.Encryption.IsEncrypted(p))
                {
                    proxyPassword = PrireNor.Commons.Encryption.DecryptString(p);
                }

                ProcessStartInfo ps = new ProcessStartInfo();
                ps.FileName = sWSDLPath;
                // Arguments: C# output to name.cs.temp, optional credential switches, the quoted
                // URL and a namespace from AssignNameSpace.
                ps.Arguments = "/language:CS /out:\"" + Path.Combine(sProxyPath, sName + ".cs.temp") + "\"" + addCredentials(u, proxyPassword, d) + " " + QuoteArgument(sUrl) + " /n:" + AssignNameSpace(sName);
                ps.CreateNoWindow = true;
                ps.UseShellExecute = false;
                ps.RedirectStandardError = true;

                Process p1 = new Process();
                p1.StartInfo = ps;

                p1.Start();
                // Waits at most 30 seconds; any text on standard error counts as failure and is
                // rethrown wrapped in an ApplicationException.
                p1.WaitForExit(30000); 
                String exitOutput = p1.StandardError.ReadToEnd();
                if (exitOutput != String.Empty)
                {
                        throw new Exception(exitOutput);
                    }
            }
            catch (Win32Exception e) {
                // Process.Start throws Win32Exception when the configured executable cannot be
                // started.
                throw new System.ApplicationException(CResources.GetResourceString("CWebService_ErrorWSDL","Could not connect to Web Service, WSDL Utility not found. Please check config file"), e);
            }
            catch (System.Exception e) {
                throw new System.ApplicationException(string.Format(CResources.GetResourceString("CWebService_ErrorGenerateSourceCode", "Could not generate proxy: {0}"),
                                                                    e.Message), e);
            }
        }
        
        /// <summary>
        /// Uses the part after the last underscore: 'SOAxy_z1' gives 'ns_z1'. A name without an
        /// underscore past its first character is returned unchanged.
        /// </summary>
        private String AssignNameSpace(String sName){
            if (sName.IndexOf("_")>0){
                return string.Format("ns_{0}", sName.Substring(sName.LastIndexOf("_") + 1));
            }
            return sName;
        }

        /// <summary>
        /// Returns true when name.cs is missing or hashes differently from name.cs.temp.
        /// </summary>
        private Boolean ValidateProxyClassChanges(String proxyPath, String name)
        {
            var generateAssembly = true;
            string sTempcsFileClase = Path.Combine(proxyPath, name + ".cs");
            string sTempcstempFileClase = Path.Combine(proxyPath, name + ".cs.temp");
            if (File.Exists(sTempcsFileClase))
            {
                FileStream fs = File.OpenRead(sTempcsFileClase);
                FileStream fs2 = File.OpenRead(sTempcstempFileClase);
                generateAssembly = getSHA1(fs2) != getSHA1(fs);
                fs2.Close();
                fs.Close();
            }

            if (!generateAssembly && File.Exists(Path.Combine(proxyPath, name + ".dll")))
            {
                // Unchanged source with an existing DLL needs nothing, so the temp copy is
                // removed.
                File.Delete(sTempcstempFileClase);
            }
            return generateAssembly;
        }

        /// <summary>
        /// Returns nothing when all three are null; otherwise each non-empty value adds its /u:,
        /// /p: or /d: switch with a quoted value.
        /// </summary>
        private String addCredentials(String u, String p, String d)
        {
            if (u == null && p == null && d == null)
            {
                return string.Empty;
            }
            String userparam = (u != String.Empty ? " /u:" + QuoteArgument(u) : String.Empty);
            String passparam = (p != String.Empty ? " /p:" + QuoteArgument(p) : String.Empty);
            String domainparam = (d != String.Empty ? " /d:" + QuoteArgument(d) : String.Empty);

            return userparam + passparam + domainparam;
        }

        /// <summary>
        /// Quotes for the Windows command-line parser: backslashes before a quote are doubled and
        /// the quote escaped, and trailing backslashes are doubled so they do not escape the
        /// closing quote; a"b becomes "a\"b" and dir\ becomes "dir\\". Null gives "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }


        /// <summary>
        /// Inserts the SoapTrace TraceExtensionAttribute, with its two fixed file path arguments,
        /// on its own line before every SoapDocumentMethodAttribute, last match first so earlier
        /// offsets stay valid.
        /// </summary>
        private string AddTraceAttributes(string sSource) {
            if (sSource.Length > 0)
            {
                var indexStack = new Stack<int>();

                foreach (int index in IndexOfAll(sSource, "[System.Web.Services.Protocols.SoapDocumentMethodAttribute"))
                {
                    indexStack.Push(index);
                }

                while (indexStack.Count > 0)
                {
                    int currIndex = indexStack.Pop();

                    sSource = sSource.Insert(currIndex,
                                             "[PrireNor.Interop.SoapTrace.TraceExtensionAttribute(\"C:/MyReq.xml\", \"C:/MyRes.xml\")]\n");
                }
            }

            return (sSource);

        }

        /// <summary>
        /// Removes each span from initString through the next finalString after it, together with
        /// the one character just before initString; text after the last span is kept.
        /// </summary>
        private String removeFromCode(String initString, String finalString, String sCode) 
        {
            string result = "";
            while(sCode.IndexOf(initString)>= 0 && sCode.IndexOf(finalString)>=0){
                result += sCode.Substring( 0 ,sCode.IndexOf(initString) - 1);
                sCode = sCode.Substring(sCode.IndexOf(initString));
                Int32 iLenghtFinal = sCode.IndexOf(finalString) + finalString.Length;
                sCode = sCode.Substring(iLenghtFinal);
            }
            result += sCode;
            return result;
        }
        
        /// <summary>
        /// Overload that passes an empty tempPath.
        /// </summary>
        public Assembly compileTestRule(String sAssemblyFileName, String sSourceCodeFileName, String sTestCode, Boolean bLibrary, String parameterList, Boolean bIncludeLibraryRules, ref String sResponse, ref String sFilePath, System.Data.DataTable dtErrorList, bool pathLog = false)
        {
            return compileTestRule(sAssemblyFileName, sSourceCodeFileName, sTestCode, bLibrary, parameterList, bIncludeLibraryRules, ref sResponse, ref sFilePath, dtErrorList, string.Empty, pathLog);
        }
        /// <summary>
        /// Compiles test rule
        /// </summary>
        /// <param name="sAssemblyFileName">Assembly file name</param>
        /// <param name="sSourceCodeFileName">Source code file name</param>
        /// <param name="sTestCode">Test code source</param>
        /// <param name="bLibrary">in dll mode or execution mode</param>
        /// <param name="parameterList">List of input parameters</param>
        /// <param name="bIncludeLibraryRules">bool, to enables loading the defined library rules</param>
        /// <param name="sResponse">The compiler response</param>
        /// <param name="sFilePath">The build file path</param>
        /// <param name="dtErrorList">List of errors</param>
        /// <param name="tempPath">Temporary path that is used if no component libraries are defined</param>
        /// <param name="pathLog">Boolean to write the path log.</param>
        /// <returns>Compiled assembly</returns>
        public Assembly compileTestRule(String sAssemblyFileName, String sSourceCodeFileName, String sTestCode, Boolean bLibrary, String parameterList, Boolean bIncludeLibraryRules, ref String sResponse, ref String sFilePath, System.Data.DataTable dtErrorList, string tempPath, bool pathLog = false)
        {
            return compileTestRule(sAssemblyFileName, sSourceCodeFileName, sTestCode, bLibrary, parameterList, bIncludeLibraryRules, ref sResponse, ref sFilePath, dtErrorList, tempPath, string.Empty, pathLog);
        }

        /// <summary>
        /// Builds, saves and compiles a test program from the context class templates with the test
        /// code and parameters spliced in, then fills dtErrorList with errors and warnings mapped
        /// to rule names and editor lines. Returns the assembly only when there are no errors.
        /// </summary>
        public Assembly compileTestRule(String sAssemblyFileName, String sSourceCodeFileName, String sTestCode, Boolean bLibrary, String parameterList, Boolean bIncludeLibraryRules, ref String sResponse, ref String sFilePath, System.Data.DataTable dtErrorList, string tempPath, string family, bool pathLog = false)
        {
            StringBuilder sbCode = new StringBuilder();
             CompilerResults r = null;

            // Create StringBuilder code and cp to compile it
            Microsoft.JScript.JScriptCodeProvider cp = new Microsoft.JScript.JScriptCodeProvider();
            ICodeCompiler icc = cp.CreateCompiler();

            // Collection of lines we should remove from the output:
            Int32 iLinesToSkip = 28;

            // Locate dll references
            CompilerParameters cpParams = new CompilerParameters();
            referenceAssemblies(ref cpParams, false);

            // Create dll file
            cpParams.GenerateExecutable = !bLibrary;
            cpParams.GenerateInMemory = false;
            cpParams.IncludeDebugInformation = true;

            //Rule testing run on-the-fly compilation use ProxyPath to find complementary binaries as PrireNor.Interop.dll
            String sLibPath = AppDomain.CurrentDomain.RelativeSearchPath != null && AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory) ? AppDomain.CurrentDomain.RelativeSearchPath : AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
            // Temporary: this is used by the unit tests to fulfil the tests.
            if (!string.IsNullOrEmpty(tempPath))
            {
                sLibPath = tempPath;
            }

            string sProxyPath = CPathManager.CombinePath(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.SOA), string.Empty);
            
            // Unlike the context build, the output folder is not on the /lib path, and /target
            // follows bLibrary.
            cpParams.CompilerOptions = "/lib:" + sLibPath + "," + sProxyPath + " /target:" + (bLibrary ? "library" : "exe");
            // Overwrites the shared output folder field; the paths below are joined with
            // CombinePath, so no trailing separator is needed.
            sAssemblyOutPath = Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.ComponentLibrary);

            cpParams.OutputAssembly = Prirenor.Settings.CPathManager.CombinePath(sAssemblyOutPath, sAssemblyFileName);

            StringBuilder sbRuleFamily = new StringBuilder();
            sbRuleFamily.AppendFormat(rm.GetString("ClassTemplate"), new object[]{TYPE_NAME, rm.GetString("MainMethods"), rm.GetString("CommonMethods"), string.Empty});

            // Library rules are added with testing true, so their attribute table is declared as
            // null.
            if (bIncludeLibraryRules) {
                sbRuleFamily.Append(getRuleFamilyCode(true));
            }

            sbCode.Append(getImportedNamespaces());
            // Plain text replacement: every PrireNor.ComponentLibrary becomes PrireNor.RuleTesting
            // and every CRuleContextJS becomes RuleTest, family 'extends' clauses included, before
            // the test code and parameter list replace their template markers.
            sbCode.Append(sbRuleFamily.ToString()
                .Replace("PrireNor.ComponentLibrary", "PrireNor.RuleTesting")
                .Replace(TYPE_NAME, "RuleTest")
                .Replace("//TEST METHOD HERE", sTestCode)
                .Replace("/*PARAMETERS HERE*/", parameterList));

            //guarda el archivo original para pasar el codigo compilador
            FileStream sourceWriterStream = new FileStream(Prirenor.Settings.CPathManager.CombinePath(sAssemblyOutPath, sSourceCodeFileName),
                                                           FileMode.Create, FileAccess.Write, FileShare.None);

            StreamWriter sw = new StreamWriter(sourceWriterStream);
            sw.Write(sbCode.ToString());
            sw.Close();
            sourceWriterStream.Close();

            sFilePath = Prirenor.Settings.CPathManager.CombinePath(sAssemblyOutPath, sSourceCodeFileName);
            // Compiled from the saved file, whose content equals sbCode, so compiler line numbers
            // refer to sbCode lines.
            r = icc.CompileAssemblyFromFile(cpParams, sFilePath);

            // Create DataTable to save errors
            System.Data.DataColumn dc = new System.Data.DataColumn();
            dc.DataType = typeof(int);
            dc.ColumnName = "ErrorLine";
            // The two columns are added on every call, so dtErrorList must not already have them,
            // or DataColumnCollection throws DuplicateNameException.
            dtErrorList.Columns.Add(dc);

            dc = new System.Data.DataColumn();
            dc.DataType = typeof(string);
            dc.ColumnName = "ErrorMessage";
            dtErrorList.Columns.Add(dc);

            Int32 errorQty = 0;
            Int32 warningQty = 0;
            String messageName = "";

            // Verify code errors
            if (r.Errors.HasErrors || r.Errors.HasWarnings) {
                foreach (CompilerError ce in r.Errors) {
                    if (ce.IsWarning) {
                        warningQty++;
                        messageName = "Warning ";
                    }
                    else {
                        errorQty++;
                        messageName = "Error ";

                        // Save in global Extended Properties
                        if (!dtErrorList.ExtendedProperties.ContainsKey("Error")) {
                            // The 'Error' extended property ends up holding the total error count.
                            dtErrorList.ExtendedProperties.Add("Error", errorQty);
                        }

                        dtErrorList.ExtendedProperties["Error"] = errorQty;

                        messageName += "( ";
                        string function = getFunctionName(sbCode.ToString(), ce);
                        String familyName = getFamilyName(function);
                        // The family label is replaced by the looked-up name whenever the two
                        // differ, ignoring case and surrounding spaces.
                        family = (family.Trim().ToLower() != familyName.Trim().ToLower()) ? familyName : family;
                        if (!string.IsNullOrEmpty(family))
                        {
                            messageName += "family " + family + ", ";
                        }
                        if (!string.IsNullOrEmpty(function))
                        {
                            messageName += "rule " +  function + ", ";
                        }
                    }

                    int lineNumber = ce.Line-iLinesToSkip+1;
                    
                    // NOTE: line number will be out of bound until the mark([Start no editable code]) of begin editable code is solved
                    if(lineNumber <= 0){// so,a conditional has been added
                        lineNumber = 1;
                    }
                     messageName += "line " + lineNumber + ", column " + ce.Column + " ): ";
                    

                    messageName += ce.ErrorText;

                    // Add to list of errors
                    System.Data.DataRow r1 = dtErrorList.NewRow();
                    r1["ErrorLine"] = lineNumber;
                    r1["ErrorMessage"] = messageName;
                    dtErrorList.Rows.Add(r1);
                }
            }
            if (pathLog) {
                var PathLOG = string.Format("verify the path sLibPath:\n{0} \n", sLibPath) +
                    string.Format("sProxyPath:{0} \ntempPath:{1} \nsAssemblyOutPath:{2}", sProxyPath, tempPath, sAssemblyOutPath);

                // The log takes the assembly name up to its first dot: 'Test.Rule.dll' gives
                // 'Test.log', which configImplementationDirectory keeps.
                string logFileName = sAssemblyFileName.Split('.')[0] + ".log";
                FileStream logFile = new FileStream(Prirenor.Settings.CPathManager.CombinePath(sAssemblyOutPath, logFileName),
                                               FileMode.Create, FileAccess.Write, FileShare.None);
                StreamWriter log = new StreamWriter(logFile);
                log.Write(PathLOG);
                log.Close();
                logFile.Close();
            }
            
            // sResponse is set whether or not compilation succeeded.
            sResponse = string.Format("Compilation result: {0} errors , {1} warnings.", errorQty, warningQty);

            if (errorQty == 0)
            {
                try
                {
                    // Reading CompiledAssembly loads the file; any failure there is reported as a
                    // null result.
                    if (r.CompiledAssembly == null)
                    {
                        return null;
                    }

                    return r.CompiledAssembly;
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up rules whose display name equals the trimmed function name and returns the first
        /// match's display name; no match or any failure gives an empty string.
        /// </summary>
        private string getFamilyName(string function)
        {
            try
            {
                var familyName = string.Empty;
                var rules = getRulesFromDatabase();
                if (rules != null)
                {
                    var x = rules.Where(r => r.DisplayName == function.Trim()).ToList();
                    if (x != null && x.Count > 0) 
                    {
                        familyName = x[0].DisplayName;
                    }
                }

                return familyName;
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Finds the function enclosing an error: takes the code through the error line, finds the
        /// last 'public static function ' in it and reads up to '('. For 'public static function
        /// myRule(a, b) {' it returns 'myRule'; testMethod gives an empty string.
        /// </summary>
        private string getFunctionName(string code, CompilerError err)
        {
            try
            {
                const char sep = '\n';
                var functionNameline = "public static function ";
                var codelines = code.Split(sep);
                var charcount = 0;

                for (int i = 0; i < err.Line; i++) // obtener la sumatoria de los caracteres de las lineas hasta la linea del error
                {
                    charcount += (codelines[i] + sep).Length;  // se adiciona el enter
                }
                var codepartToLook = code.Substring(0, charcount);
                var functionnameLine = codepartToLook.Substring(
                    codepartToLook.LastIndexOf(functionNameline)
                        , codepartToLook.Length - codepartToLook.LastIndexOf(functionNameline)).Split(sep)[0];
                functionnameLine = functionnameLine.Replace(functionNameline, "").Replace("\t", "");
                var functionName = functionnameLine.Substring(0, functionnameLine.IndexOf("(")).Trim();
                return (functionName == "testMethod") ? string.Empty : functionName;
            }
            catch
            {
                // An out-of-range line or a missing function header yields an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Every compile references three framework assemblies first, then the instance list by
        /// bare name.
        /// </summary>
        private void referenceAssemblies(ref System.CodeDom.Compiler.CompilerParameters cp, Boolean bIsContextCode)
        {
            cp.ReferencedAssemblies.Add("system.dll");
            cp.ReferencedAssemblies.Add("system.data.dll");
            cp.ReferencedAssemblies.Add("system.xml.dll");

            foreach (Object referencedAssembly in referencedAssemblies) {
                cp.ReferencedAssemblies.Add(referencedAssembly.ToString());
            }
        }

        /// <summary>
        /// Emits the fixed System imports and one import per importedNamespaces entry, ending with
        /// a blank line.
        /// </summary>
        private string getImportedNamespaces()
        {
            StringBuilder sbImportedNamespaces = new StringBuilder("import System; \r\n");
            sbImportedNamespaces.Append("import System.Collections; \r\n");
            sbImportedNamespaces.Append("import System.Reflection; \r\n");
            sbImportedNamespaces.Append("import System.Runtime.InteropServices; \r\n");
            sbImportedNamespaces.Append("import System.Data; \r\n");
            sbImportedNamespaces.Append("import System.Data.SqlClient; \r\n");
            sbImportedNamespaces.Append("import System.Data.OleDb; \r\n");
            sbImportedNamespaces.Append("import System.Xml; \r\n");
            sbImportedNamespaces.Append("import System.IO; \r\n");
            sbImportedNamespaces.Append("import System.Diagnostics; \r\n");
            sbImportedNamespaces.Append("import Microsoft.Win32; \r\n\r\n");

            foreach (Object importedNamespace in importedNamespaces) {
                sbImportedNamespaces.Append("import ").Append(importedNamespace.ToString()).Append("; \r\n");
            }

            sbImportedNamespaces.Append("\r\n");
            return sbImportedNamespaces.ToString();
        }
        /// <summary>
        /// Same bin-folder rule as compile and GetBinariesPath.
        /// </summary>
        private void getLibPath(ref string sLibPath)
        {
            sLibPath = AppDomain.CurrentDomain.RelativeSearchPath != null && AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory) ? AppDomain.CurrentDomain.RelativeSearchPath : AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
        }

        /// <summary>
        /// Throws a validation exception when the marker appears anywhere in the inner
        /// message. It shows the message as an alert when the wrapped cause asks for that, and
        /// otherwise uses the message from the marker onward. JScript errors are converted.
        /// Anything else returns, and the caller rethrows the original.
        /// </summary>
        private void getValideException(Exception ex)
        {
            // Returns quietly when there is no inner exception, leaving the caller to rethrow.
            if (ex != null && ex.InnerException != null) {
                if (ex.InnerException?.Message?.IndexOf(CValidationException.ValidationExceptionMessage) >= 0) {
                    if (ex.InnerException?.InnerException is CValidationException) {
                        var iException = ex.InnerException?.InnerException as CValidationException;
                        if (iException != null && iException.ShowMessagesAsAlert) {
                            throw new CValidationException(BaseApplicationException.ENumberError.VALIDATION_EXCEPTION, ex.InnerException.Message, true);}
                    }
                    // Takes the inner message from the first marker onward: 'prefix MARKER text'
                    // yields 'MARKER text'.
                    int? index = ex.InnerException?.Message?.IndexOf(CValidationException.ValidationExceptionMessage);
                    if (index != null)
                    {
                        throw new CValidationException(BaseApplicationException.ENumberError.VALIDATION_EXCEPTION, ex.InnerException?.Message?.Substring((int)index), false);
                    }
                }
                else if ((ex.InnerException?.GetType().Name).IndexOf("JScriptException", StringComparison.Ordinal) > -1) {
                    // Matched by type name containing JScriptException.
                    throw UtilServer.ConvertJScriptException(ex.InnerException);
                }
            }
        }

        /// <summary>
        /// Yields non-overlapping match positions from left to right: 'aaaa' with 'aa' gives 0 and
        /// 2. The needle must be non-empty, since an empty one repeats the same index without end.
        /// </summary>
        private IEnumerable<Int32> IndexOfAll(String haystack, String needle) {
            int lastIndex = 0;
            int needleLength = needle.Length;
            while (true)  {
                int index = haystack.IndexOf(needle, lastIndex);
                    
                if (index == -1) {
                    break;
                }
               
                yield return index;
                lastIndex = index + needleLength;
            }
        }


        /// <summary>
        /// Search recursively a set of values on a generic object to convert them into a datatable
        /// </summary>
        /// <typeparam name="T">Generic type of search</typeparam>
        /// <param name="items">Generic items list</param>
        /// <returns>Datatable with the results found</returns>
        public static DataTable ToDataTable<T>(List<T> items)
        {
            // Columns come from public instance properties; DataColumnCollection.Add(string)
            // creates string columns, so each property value is stored converted to a string. An
            // empty list gives a table with columns and no rows.
            var dataTable = new DataTable(typeof(T).Name);

            //Get all the properties
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in properties)
            {
                //Setting column names as Property names
                dataTable.Columns.Add(prop.Name);
            }
            foreach (T item in items)
            {
                var values = new object[properties.Length];
                for (var i = 0; i < properties.Length; i++)
                {
                    //inserting property values to datatable rows
                    values[i] = properties[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        /// <summary>
        /// Finds the lates DLL in the targe assembly path ,
        /// for both connection mode
        /// </summary>
        /// <param name="sAssemblyOutPath"></param>
        /// <returns>Path to the found library</returns>
        private string GetLibraryRulesDllPath(string sAssemblyOutPath)
        {
            // Matches the fixed name and its timestamp-suffixed fallbacks; the most recently
            // written wins, and none gives null. The folder must exist, or GetFiles throws.
            var dir = new DirectoryInfo(sAssemblyOutPath);
            var dllFiles = dir.GetFiles("PrireNor.ComponentLibrary.CRuleContextJS*.dll")
                .OrderByDescending(f => f.LastWriteTime)
                .ToList();

            if (dllFiles.Count > 0)
                return dllFiles.First().FullName;

            return null;
        }
    }
}
