/*
 * Generates the business entity classes from database metadata as C# source files, compiles them
 * into an assembly, and caches that assembly globally. GetAssembly checks a setting and the cache.
 * TryBuildAndLoadAssembly uses flag files in the temporary folder so that only one process builds
 * at a time, and refreshClasses uses a lock so that only one thread in the process builds at a
 * time, retrying GenerateEntities. Constructing an EntityBuilder prepares the folder: in a local
 * environment it compares existing sources by SHA-1 with freshly generated .temp copies, and
 * elsewhere it deletes everything except .xml and .flag files. GenerateEntities then writes or
 * reuses each entity source and adds a factory class, and compile either loads a previous DLL or
 * compiles the collected sources. The bClassEquals and classes fields carry state from the
 * constructor through GenerateEntities into compile.
 */
namespace PrireNor.EntityManager.ClassGenerator
{
    using PrireNor.PAL;
    using PrireNor.PAL.BeanUtils;
    using PrireNor.PAL.Util;
    using System;
    using System.Text;
    using System.IO;
    using PrireNor.Defs;
    using PrireNor.Defs.BAEnvironment;
    using System.Security.Cryptography;
    using System.Collections;
    using PrireNor.EntityManager.ClassGenerator.DA;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    using Prirenor.Settings;
    using Prirenor.UtilCommon.FileUtil;

    /// <summary>
    /// Util class to create or refresh BEs, based on the base database, metadata and a specific template.
    /// </summary>
    public class EntityBuilder
    {
        #region Variables

        public const string jarName = "PrireNor.EntityManager.Entities";
        /// <summary>
        /// Passed to CodeCreator as the namespace of the generated classes, and used with ".dll" as
        /// the assembly file name that TryBuildAndLoadAssembly loads when it does not build.
        /// </summary>
        public const string packageName = "PrireNor.EntityManager.Entities";
        /// <summary>
        /// Always ends in a backslash (see setGeneratedFilesPath), so file names are appended to it
        /// by plain concatenation.
        /// </summary>
        private string generatedFilesPath;
        /// <summary>
        /// Used only to tell a Local environment from the others, which decides whether existing
        /// sources are compared and reused or simply wiped.
        /// </summary>
        private readonly static IBusinessEnvironmentService BusinessEnvironmentService = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service;
        /// <summary>
        /// LockRefresh allows one build at a time within the process; LockAssembly guards the
        /// double-checked cache fill in GetAssembly.
        /// </summary>
        private readonly static object LockRefresh = new object();
        private readonly static object LockAssembly = new object();

        /// <summary>
        /// Stays true unless the constructor finds the sources out of date. GenerateEntities reuses
        /// existing .cs files, and compile tries an existing DLL, only while it is true.
        /// </summary>
        public bool bClassEquals = true;
        /// <summary>
        /// Full paths handed to the compiler: filled by createSourceFile, by GenerateEntities for
        /// reused files, and last with the factory file.
        /// </summary>
        private System.Collections.Generic.List<string> classes = new System.Collections.Generic.List<string>();
        #endregion


        /// <summary>
        /// Private Contructor
        /// </summary>
        private EntityBuilder(string generatedFilesPath)
        {
            Hashtable LocalMachineHash = new Hashtable();
            Hashtable DAHash = new Hashtable();
            // Normalised first because every later path is built by concatenating a file name onto
            // this folder.
            setGeneratedFilesPath(generatedFilesPath);
            // A missing folder is created and nothing else is done; bClassEquals stays true, but
            // with no .cs files present every entity source gets written.
            if (BAFileUtil.ExistsDirectory(this.getGeneratedFilesPath()))
            {
                string[] files = BAFileUtil.getDirectoryFileNames(this.generatedFilesPath);
                // Only a Local environment tries to keep previously generated sources; any other
                // environment wipes them on every construction.
                if (BusinessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.Local)
                {
                    if (LocalMachineHash.Count == 0)
                    {
                        bClassEquals = false;
                    }

                    // getHashClassDA has a side effect: it writes a .temp file holding the freshly
                    // generated source for each entity that has none yet, which the SHA-1 loop
                    // below reads.
                    LocalMachineHash = getHashClassLocalMachine(this.generatedFilesPath, files);
                    DAHash = getHashClassDA(this.generatedFilesPath, this);

                    // If the files diffrents than the database class
                    if ((LocalMachineHash.Count != 0) && (LocalMachineHash.Count != DAHash.Count))
                    {
                        bClassEquals = false;
                        updateClass(files, this.generatedFilesPath);
                        return;
                    }

                    // Each .cs file present in both maps is compared byte-for-byte via SHA-1 with
                    // its regenerated .temp twin. The loop stops at the first mismatch, because
                    // bClassEquals is overwritten on every comparison.
                    for (int j = 0; j < files.Length; j++)
                    {
                        // Contains, not EndsWith, so any name with ".cs" anywhere in it qualifies.
                        if (files[j].Contains(".cs"))
                        {
                            var fileName = files[j];
                            if (LocalMachineHash.ContainsKey(fileName) && DAHash.ContainsKey(fileName))
                            {
                                var fio = File.OpenRead(this.generatedFilesPath + fileName);
                                var fioDA= File.OpenRead(this.generatedFilesPath + fileName.Replace(".cs", ".temp"));
                                bClassEquals = getSHA1(fio).Equals(getSHA1(fioDA));
                                fio.Close();
                                fioDA.Close();

                                // The .temp copy is removed once compared. Files that were not
                                // compared keep theirs until GenerateEntities deletes them.
                                BAFileUtil.delete(this.generatedFilesPath,fileName.Replace(".cs", ".temp"));
                            }
                        }

                        // If the files diffrents than the database class
                        if (!bClassEquals)
                        {
                            break;
                        }
                    }

                    // A single changed entity clears every generated file, so GenerateEntities
                    // rewrites all sources and compile cannot reuse an old DLL.
                    if (!bClassEquals)
                    {
                        updateClass(files, this.generatedFilesPath);
                        return;
                    }
                }
                else
                {
                    // delete no generated entities
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Keeping .xml and .flag files preserves the build flags that
                        // TryBuildAndLoadAssembly keeps in this folder. bClassEquals stays true
                        // here, but with the .cs files gone every source is regenerated.
                        if (!(files[i].EndsWith(".xml")) && !(files[i].EndsWith(".flag")))
                        {
                            BAFileUtil.delete(generatedFilesPath, files[i]);
                        }
                    }

                    return;
                }
            }
            else
            {
                BAFileUtil.createDirectory(this.generatedFilesPath);
            }
        }

        /// <summary>
        /// Delete all files except *.xml and *.flag
        /// </summary>
        /// <param name="files">list file in the directory</param>
        /// <param name="sGeneratedFilesPath">directory path</param>
        private void updateClass(string[] files, string sGeneratedFilesPath)
        {
            // Also removes .dll, .pdb, .temp and log files. Deletion is by bare file name inside
            // sGeneratedFilesPath.
            for (int i = 0; i < files.Length; i++)
            {
                if (!(files[i].EndsWith(".xml")) && !(files[i].EndsWith(".flag")))
                {
                    BAFileUtil.delete(sGeneratedFilesPath, files[i]);
                }
            }
        }

        /// <summary>
        /// Get class name to local machine
        /// </summary>
        /// <param name="FilesPath">String with the path</param>
        /// <param name="files">File path</param>
        /// <returns>Hashtable Map of file name to hash</returns>
        private static Hashtable getHashClassLocalMachine(string FilesPath, string[] files)
        {
            Hashtable hashLocalMachine = new Hashtable();
            for (int j = 0; j < files.Length; j++)
            {
                // The factory is excluded so that the count matches DAHash, which holds only
                // entity files built from database rows.
                if (files[j].Contains(".cs") && !(files[j].Contains("BusinessEntitiesFactory")))
                {
                    var fileName = files[j];
                    FileInfo fio = new FileInfo(fileName);
                    hashLocalMachine[fileName] = fio.GetHashCode().ToString("") ?? "";
                }
            }

            return hashLocalMachine;
        }

        /// <summary>
        /// Get values to class in database
        /// </summary>
        /// <param name="destFilePath">Destination path</param>
        /// <param name="builder">Builder that writes the temporary files</param>
        /// <returns>Hashtable Map</returns>
        private static Hashtable getHashClassDA(string destFilePath, EntityBuilder builder)
        {
            Hashtable Hash = new Hashtable();
            // Reads the full entity list from the database; every call regenerates all sources in
            // memory.
            EntityDA db = new EntityDA();
            foreach (EntityTO ent in db.getEntitiesDS())
            {
                CodeCreator codeCreator = new CodeCreator(ent, "PrireNor.EntityManager.Entities");
                string fileName = destFilePath + ent.getEntName() + ".cs";
                string sourceCode = codeCreator.getEntitySourceCode();

                var file = new FileInfo(fileName.Replace(".cs", ".temp"));
                // An existing .temp file is not overwritten, so a leftover from an earlier run is
                // what gets compared.
                if (!file.Exists)
                {
                    builder.createSourceTempFile(fileName.Replace(".cs", ".temp"), sourceCode);
                }

                // Only the key (the bare "Name.cs") is used by the constructor; the value, the
                // full path, is not read there.
                Hash[ent.getEntName() + ".cs"] = fileName;
            }

            return Hash;
        }

        /// <summary>
        /// Get SHA1 a file
        /// </summary>
        /// <param name="fs">File</param>
        /// <returns>SHA1</returns>
        private string getSHA1(FileStream fs)
        {
            // Hashes the stream from its current position to the end; callers pass freshly opened
            // streams, so the whole file is hashed.
            byte[] value = SHA1.Create().ComputeHash(fs);
            StringBuilder sb = new StringBuilder(); ;
            for (int i = 0; i < value.Length; i++)
            {
                sb.Append(string.Format("{0:x2}", Convert.ToString(value[i])));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Generate the complete set of Business Entities classes.
        /// </summary>
        /// <returns>a set of BE classes</returns>
        /// <exception cref="Exception">Unable to build entities assembly</exception>
        private static Assembly GenerateEntities(string destFilePath)
        {
            var dbylayer = new EntityDA();
            var entities = dbylayer.getEntitiesDS();
            // Constructing the builder runs the folder preparation, which sets bClassEquals and
            // may clear the folder before any source is written.
            EntityBuilder builder = new EntityBuilder(destFilePath);
            CodeCreator codeCreator;
            string fileName;
            string fileNameR;
            string sourceCode;
            FileInfo f = null;
            foreach (EntityTO ent in entities)
            {
                codeCreator = new CodeCreator(ent, packageName);
                fileName = builder.getGeneratedFilesPath() + ent.getEntName() + ".cs";
                fileNameR = ent.getEntName() + ".cs";
                sourceCode = codeCreator.getEntitySourceCode();
                f = new FileInfo(fileName);
                // An entity file is reused only if the folder was judged unchanged and the file
                // exists. Otherwise it is (re)written, and createSourceFile records it in classes.
                // For example, a new entity added to a valid folder has no file yet and is
                // written.
                if ((builder.bClassEquals && f.Exists))
                {
                    builder.classes.Add(fileName);
                }
                else
                {
                    builder.createSourceFile(fileName, sourceCode);
                }

                // Removes any .temp copy left by the constructor, whether or not it was compared,
                // so only sources and flags stay behind.
                if (new FileInfo(Path.Combine(builder.generatedFilesPath, fileNameR.Replace(".cs", ".temp"))).Exists)
                {
                    BAFileUtil.delete(builder.generatedFilesPath, fileNameR.Replace(".cs", ".temp"));
                }
            }

            // The factory is rewritten on every run from the same entity list, so it always names
            // exactly the current entities.
            GenerateBaseEntityClassFactoryFile(destFilePath, entities);
            string entityClassFactoryFileName = builder.getGeneratedFilesPath()
                                                + "BusinessEntitiesFactory.cs";
            // Added after all entity files, because the factory references every entity class and
            // must be compiled with them.
            builder.classes.Add(entityClassFactoryFileName);
            return builder.compile();
        }

        /// <summary>
        /// Generate a Business Entity Factory
        /// </summary>
        /// <param name="destinationPath">File Path</param>
        /// <param name="ds">entity</param>
        private static void GenerateBaseEntityClassFactoryFile(string destinationPath, System.Collections.Generic.List<EntityTO> ds)
        {
            // The generated factory strips any namespace before matching. For example,
            // "PrireNor.EntityManager.Entities.Customer" becomes "Customer"; a name with no
            // matching case throws at runtime.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("namespace PrireNor.EntityManager.Entities { ");
            sb.AppendLine("    using System; \n");
            sb.AppendLine("    using PrireNor.PAL; \n");
            sb.AppendLine("    class BusinessEntitiesFactory : IBEClassFactory {");
            sb.AppendLine("        public IBaseEntity CreateBaseEntityInstance(string className) { \n");
            sb.AppendLine("            int lastDot = className.LastIndexOf('.'); \n");
            sb.AppendLine("            className = (lastDot != -1)? className.Substring(lastDot+1) : className ; \n");
            sb.AppendLine("            switch(className){\n");
            foreach (EntityTO ent in ds)
            {
                sb.AppendLine("            case \"" + ent.getEntName() + "\":");
                sb.AppendLine("                return new " + ent.getEntName() + "();");
            }

            sb.AppendLine("            }\n");
            sb.AppendLine("            throw new Exception(\"Class not found.\" + className); \n");
            sb.AppendLine("\n        }\n");
            sb.AppendLine("    }");
            sb.AppendLine("}\r");
            // Path.Combine is used here, so this works whether or not destinationPath ends in a
            // separator.
            BAFileUtil.create(Path.Combine(destinationPath, "BusinessEntitiesFactory.cs"), sb.ToString());
        }

        /// <summary>
        /// This method could be used to regenerate all business entities classes.
        /// </summary>
        /// <returns>a set of BE classes</returns>
        /// <exception cref="Exception">Unable to build entities assembly</exception>
        public static Assembly refreshClasses(string destFilePath)
        {
            // Public entry point. This constructor prepares the folder once, and GenerateEntities
            // then constructs a second builder on the same path.
            EntityBuilder builder = new EntityBuilder(destFilePath);
            return builder.refreshClasses();
        }

        /// <summary>
        /// This method could be used to regenerate all business entities classes.
        /// </summary>
        /// <returns>a set of BE classes</returns>
        /// <exception cref="Exception">Unable to build entities assembly</exception>
        private Assembly refreshClasses()
        {
            var destFilePath = this.generatedFilesPath;
            Assembly assemb = null;
            // The lock spans the build, the cache swap and BAGeneratedAssembly.refresh, so other
            // threads never see a half-updated cache.
            lock(LockRefresh)
            {
                int iTry = 0;
                // Any exception from GenerateEntities is swallowed and retried after 250 ms. The
                // 16th failure makes iTry 16 > 15 and gives up, after about 4 s of waiting, with
                // assemb still null.
                while (assemb == null)
                {
                    try
                    { 
                        assemb = GenerateEntities(destFilePath);
                    }
                    catch (Exception)
                    {    
                        iTry++;
                        Thread.Sleep(250);
                        if(iTry > 15)
                        {
                            break;
                        }
                    }
                }

                #region UpdateCache
                // The old cached assembly is removed even when the build failed, so a failed
                // refresh leaves nothing cached and GetAssembly will try to build again.
                if (Cache.CCacheManager.GlobalCache.GetData("EMGEN", "PrireNor.Generated") != null)
                {
                    Cache.CCacheManager.GlobalCache.Remove("EMGEN", "PrireNor.Generated");
                }
                if (assemb != null)
                {
                    Cache.CCacheManager.GlobalCache.Add("EMGEN", "PrireNor.Generated", assemb);
                }
                #endregion

                #region UpdateGenerated

                BAGeneratedAssembly.refresh();

                #endregion
            }
            return assemb;
        }

        /// <summary>
        /// Compile  a set of classes.
        /// </summary>
        /// <returns>The compiled entities assembly.</returns>
        /// <exception cref="PrireNor.Defs.RuntimeException">generated errors</exception>
        private Assembly compile()
        {
            #region Assembly version

            // Removes old .dll and .pdb files; one that cannot be deleted is skipped silently and
            // still occupies its name for the numbering loop below.
            String path = getGeneratedFilesPath();

            //Delete .dll and .pdb files
            String[] names = BAFileUtil.getDirectoryFileNames(path);
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].EndsWith(".dll") || names[i].EndsWith(".pdb"))
                {
                    if (BAFileUtil.ExistsFile(path + names[i]))
                    {
                        try
                        {
                            BAFileUtil.delete(path, names[i]);
                        }
                        catch (Exception) { }//File Missing or File doesn't exist.
                    }
                }
            }

            //Generate the new dll.
            String num = "";
            int tmpfilenumber = 0;
            int filenumber = 0;
            // Finds the first unused DLL name. For example, if Entities.dll and Entities1.dll
            // survived the deletion, the loop ends with num "2" and filenumber 2.
            while (BAFileUtil.ExistsFile(path + "PrireNor.EntityManager.Entities" + num + ".dll"))
            {
                tmpfilenumber++;
                num = (tmpfilenumber).ToString();
                filenumber = tmpfilenumber;
            }
            // Only a Local environment with unchanged sources tries to load a DLL from an earlier
            // compile instead of compiling.
            if (BusinessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.Local)
            {
                if (bClassEquals)
                {
                    //This is the case where the files are already generated and the dll doesn't need to be recompiled.
                    Assembly a = null;
                    String data = "";
                    if (filenumber == 0)
                    {
                        data = path + "PrireNor.EntityManager.Entities" + num + ".dll";
                        if (BAFileUtil.ExistsFile(data))
                        {
                            if (data.EndsWith(".dll"))
                            {
                                try
                                {
                                    data.ValidatePathTraversalAttack();
                                    a = Assembly.LoadFile(data);
                                }
                                catch (Exception exe)
                                {
                                    throw new Exception("Exception in EntityBuilder " + exe.Message, exe);
                                }
                            }
                        }
                    }
                    else if (filenumber == 1)
                    {
                        data = path + "PrireNor.EntityManager.Entities" + ".dll";
                        if (BAFileUtil.ExistsFile(data))
                        {
                            if (data.EndsWith(".dll"))
                            {
                                try
                                {
                                    data.ValidatePathTraversalAttack();
                                    a = Assembly.LoadFile(data);
                                }
                                catch (Exception exe)
                                {
                                    throw new Exception("Exception in EntityBuilder " + exe.Message, exe);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The highest existing numbered DLL is one below the free number. For
                        // example, filenumber 3 loads Entities2.dll.
                        filenumber = filenumber - 1;
                        data = path + "PrireNor.EntityManager.Entities" + filenumber + ".dll";
                        if (BAFileUtil.ExistsFile(data))
                        {
                            if (data.EndsWith(".dll"))
                            {
                                try
                                {
                                    data.ValidatePathTraversalAttack();
                                    a = Assembly.LoadFile(data);
                                }
                                catch (Exception exe)
                                {
                                    throw new Exception("Exception in EntityBuilder " + exe.Message, exe);
                                }
                            }
                        }
                    }

                    // If no earlier DLL could be loaded, execution falls through to a full
                    // compile.
                    if (a != null)
                    {
                        return a;
                    }
                }
            }

            // The new DLL goes to the free name found above, so no surviving DLL is overwritten.
            String path2 = path + "PrireNor.EntityManager.Entities" + num + ".dll";

            //Compile the new files
            String logFilePath = path + "log.txt";

            // Compiles exactly the paths collected in classes (entity sources plus the factory),
            // writing diagnostics to log.txt in the same folder.
            BACompilerUtil entitiesCompiler = new BACompilerUtil(path2,
                                                logFilePath, classes.ToArray());

            return entitiesCompiler.compile();

            #endregion

        }

        /// <summary>
        /// Gets the generated Assembly, contains all the entities classes definition.
        /// </summary>
        /// <returns>Assembly classes.</returns>
        /// <exception cref="Exception">unable to load entities group.</exception>
        public static Assembly GetAssembly()
        {
            // Returns null unless the "Feature.DisableNonGeneratedEntities" setting is true; no
            // build happens otherwise.
            if (!Prirenor.Settings.CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities", false))
            {
                return null;
            }

            // Double-checked locking: the cache is read again inside LockAssembly, so only the
            // first waiting thread builds and the others get its result.
            var ass = (Assembly)Cache.CCacheManager.GlobalCache.GetData("EMGEN", "PrireNor.Generated");
            if (ass == null)
            {
                lock (LockAssembly)
                {
                    ass = (Assembly)Cache.CCacheManager.GlobalCache.GetData("EMGEN", "PrireNor.Generated");
                    if (ass == null)
                    {
                        ass = TryBuildAndLoadAssembly();
                        if (ass != null)
                        {
                            Cache.CCacheManager.GlobalCache.Add("EMGEN", "PrireNor.Generated", ass);
                        }
                    }
                }
            }

            return ass;

        }

        /// <summary>
        /// Coordinates building across processes with two flags in the temporary folder. A
        /// "processing" flag exists while a build runs; a "generated" flag, written outside Local,
        /// means a DLL already exists and can simply be loaded.
        /// </summary>
        private static Assembly TryBuildAndLoadAssembly()
        {
            Assembly ret = null;
            bool isLocal = BusinessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.Local;
            string destFilePath = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary);
            string isGeneratedFlagPath = CPathManager.CombinePath(destFilePath, "entitiesAssemply.flag");
            string flagFileName = CPathManager.CombinePath(destFilePath, "entitiesAssemplyProcessing.flag");
            bool lockedFile = false;
            int lockedTimeOut = 0;
            // Waits in 300 ms steps while another process holds the processing flag. The setting
            // is divided by 0.3 to give a step count: 180 gives 600 steps, or 180 s. With the
            // setting absent the limit is 600 steps.
            while (BAFileUtil.ExistsFile(flagFileName))
            {
                lockedFile = true;
                Thread.Sleep(300);
                lockedTimeOut++;
                int timeOutMax = (CSettingsFactory.Settings["EntitiesAssemblyGenerationTimeOut"] != null) ? Convert.ToInt32(Convert.ToInt32(CSettingsFactory.Settings["EntitiesAssemblyGenerationTimeOut"]) / 0.3) : 600;
                if (lockedTimeOut > timeOutMax)
                {
                    throw new RuntimeException(string.Format("The file {0} has been locked for more than 3 minutes, something is wrong. Please delete the temporary folder and restart the applicacion", flagFileName));
                }
            }
            try
            {
                // A build runs only if no wait happened and no generated flag exists. A process
                // that had to wait loads the DLL that the other process produced instead.
                if (!lockedFile && !BAFileUtil.ExistsFile(isGeneratedFlagPath))
                {
                    // Created before building so other processes wait in the loop above; the
                    // finally block removes it on success and on failure.
                    createFlagFile(flagFileName);
                    ret = refreshClasses(destFilePath);
                    if (ret == null)
                    {
                        throw new Exception("Could not find the PrireNor.EntityManager.Entities assembly");
                    }

                    // Outside Local, the generated flag makes later starts skip building. A Local
                    // environment never writes it, so every start goes through refreshClasses and
                    // its source comparison.
                    if (!isLocal)
                    {
                        createFlagFile(isGeneratedFlagPath);
                    }
                }
                else
                {

                    var fileNameAssembly = CPathManager.CombinePath(destFilePath, packageName + ".dll");

                    if (fileNameAssembly.EndsWith(".dll"))
                    {
                        try
                        {
                            fileNameAssembly.ValidatePathTraversalAttack();
                            ret = Assembly.LoadFile(fileNameAssembly);
                        }
                        catch (Exception exe)
                        {
                            throw new Exception("Exception in EntityBuilder " + exe.Message, exe);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including those already wrapped above, is rethrown as a
                // RuntimeException.
                throw new RuntimeException("Exception in EntityBuilder " + e.Message, e);
            }
            finally
            {
                // Removed on every path, so a failed build does not leave other processes waiting
                // until the timeout.
                BAFileUtil.delete(flagFileName);
            }
            return ret;
        }

        private static void createFlagFile(string path)
        {
            try
            {
                // The content "1" is arbitrary; only the file's existence is checked.
                BAFileUtil.create(path, "1");
            }
            catch (IOException e)
            {
                throw new RuntimeException("Exception in EntityBuilder " + e.Message, e);
            }
        }

        /// <summary>
        /// Create a .cs file.
        /// </summary>
        /// <param name="path">path of the new file</param>
        /// <param name="content">content of the new file</param>
        private void createSourceFile(String path, String content)
        {
            try
            {
                BAFileUtil.create(path, content);
                // The path is recorded only after a successful write, so a failed write never
                // reaches the compiler.
                classes.Add(path);
            }
            catch (IOException exe)
            {
                throw new Exception("Exception in EntityBuilder " + exe.Message, exe);
            }
        }

        private void createSourceTempFile(String path, String content)
        {
            try
            {
                // Unlike createSourceFile, the path is not added to classes, so .temp copies are
                // never compiled.
                BAFileUtil.create(path, content);
            }
            catch (IOException exe)
            {
                throw new Exception("Exception in EntityBuilder " + exe.Message, exe);
            }
        }

        /// <summary>
        /// Get file path
        /// </summary>
        /// <returns>String with file path</returns>
        private String getGeneratedFilesPath()
        {
            return generatedFilesPath;
        }

        /// <summary>
        /// Set file path, ending it with a backslash
        /// </summary>
        /// <param name="filesPath">String with file path</param>
        private void setGeneratedFilesPath(String filesPath)
        {
            // Trims surrounding whitespace when appending. For example, " C:\gen " becomes
            // "C:\gen\".
            if (!filesPath.Trim().EndsWith("\\"))
            {
                filesPath = filesPath.Trim() + "\\";
            }
            this.generatedFilesPath = filesPath;
        }
    }
}
