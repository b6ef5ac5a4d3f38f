using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Text;
using System.Threading;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Metadata;
using Prirenor.Settings;
using CbaseApplicationException = PrireNor.Defs.BaseApplicationException;

namespace PrireNor.Resources
{
    /// <summary>
    /// Builds translation resource files from the database and compiles them into one satellite
    /// library per culture plus a neutral library, under the project's Definition folder.
    /// </summary>
    public class CResourceGenerator : MarshalByRefObject, IResourceGenerator
    {
        private string m_sPathResources;
        private string m_sPathAssemblies;
        private string m_sPath;

        public string PathResources
        {
            get { return m_sPathResources; }
        }

        public string PathAssemblies
        {
            get { return m_sPathAssemblies; }
        }

        public string Path
        {
            get { return m_sPath; }
        }

        public CResourceGenerator()
        {
            SetPath();
        }

        /// <summary>
        /// All three paths hang off the Definition project folder, so ClearResources deleting that
        /// folder also removes the resources and assemblies.
        /// </summary>
        public void SetPath()
        {
            // Set the resources path
            string sProjectsPath = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Definition);

            m_sPathResources = CPathManager.CombinePath(sProjectsPath, "Resources");
            m_sPathAssemblies = CPathManager.CombinePath(sProjectsPath, "Assembly");
            m_sPath = sProjectsPath;
        }

        /// <summary>
        /// Crea los archivos de Resources desde la Base de datos
        /// </summary>
        /// <returns></returns>
        public ArrayList CreateResources()
        {
            // Verifica sí existe el folder de resource y sí no lo crea
            Directory.CreateDirectory(m_sPathResources);

            bool bFileInvExistes = false;
            CLanguageManager lmLanguageManager = new CLanguageManager();
            ArrayList languages = lmLanguageManager.GetEnabledLanguages();
            ArrayList outLanguages = new ArrayList();
            foreach(CLanguage language in languages)
            {
                // Every culture writes PrireNor.MetadataResources.<culture>.resources, and a
                // culture with an empty name writes the neutral file without a suffix.
                string sFile = m_sPathResources + @"\PrireNor.MetadataResources";
                if(language.Culture.Name.Length > 0)
                {
                    sFile = sFile + "." + language.CultureName;
                }
                else
                {
                    // An enabled language with an empty culture name already produced the neutral
                    // file, so the fallback file below is skipped.
                    bFileInvExistes = true;
                }
                     
                sFile = sFile + ".resources";
                IResourceWriter rw = null;
                try
                {
                    rw = new ResourceWriter(sFile);

                    // Both sources are written to the same writer, so a key repeated across
                    // metadata and entities makes AddResource throw and fails the whole run.
                    bool metaAdd = AddMetadataResources(language, lmLanguageManager, rw);
                    bool entAdd = AddEntityResources(language, lmLanguageManager, rw);

                    // Only languages that received at least one entry are returned, so cultures
                    // with nothing to translate get no satellite library.
                    if (!outLanguages.Contains(language) && (metaAdd || entAdd))
                        outLanguages.Add(language);
                }
                catch(Exception exception)
                {
                    throw new CResourceException(CbaseApplicationException.ENumberError.ErrorGenerandoRecursosBD, "Could not create resources", exception);
                }
                finally
                {
                    if(rw != null)
                        rw.Close();
                }
            }

            
            // The neutral file is still needed when no invariant language is enabled, so it gets a
            // single placeholder entry.
            if (!bFileInvExistes)
            {
                new CLanguage();

                // Se crea el archivo de Invarient Culture
                ResourceWriter rwMetadataResourcesInvariant = new ResourceWriter(m_sPathResources + @"\PrireNor.MetadataResources.resources");
                rwMetadataResourcesInvariant.AddResource("Creation Date", System.DateTime.Now.ToShortDateString() + ":  invariant");
                rwMetadataResourcesInvariant.Close();
            }

            return outLanguages;
        }

        /// <summary>
        /// Compila, por lenguaje, el Assembly de los resourcess para el proyecto actual
        /// </summary>
        public void CompileAssembly(string sLang)
        {
            // Verifica si existe el  src de sMDResourcesFile
            string sMDResourcesFile;
			// An empty sLang selects the neutral file, and any other value selects the
			// culture-suffixed file written by CreateResources.
			sMDResourcesFile = (sLang == "")
								   ? m_sPathResources + @"\PrireNor.MetadataResources.resources"
								   : m_sPathResources +
									 string.Format(@"\PrireNor.MetadataResources.{0}.resources", sLang);

        	string sFolder = string.Format(@"{0}\{1}", m_sPathAssemblies, sLang);

            // Verifica sí existe la carpeta
            Directory.CreateDirectory(sFolder);

            // Construye el assembly name
            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "PrireNor.MetadataResources.resources";
            // The culture must be a valid CultureInfo name, or this throws before anything is
            // built.
            assemblyName.CultureInfo = new CultureInfo(sLang);
            assemblyName.CodeBase = "file:///" + sFolder.ToString();
            assemblyName.Version = new Version("0.0.0.0");
            assemblyName.Flags = AssemblyNameFlags.None;

            
            // Construye assembly using a new CompilerParameters object 
            AssemblyBuilder ab = Thread.GetDomain().DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, sFolder.ToString());    

            // The module file name must match the name passed to Save, or the save writes a
            // different file.
            ModuleBuilder mb = ab.DefineDynamicModule("PrireNor.MetadataResources.resources.dll", "PrireNor.MetadataResources.resources.dll", true);

            if (sLang.Length > 0)
            {
                // The embedded name becomes "PrireNor.MetadataResources.es.resources" for "es",
                // and "PrireNor.MetadataResources.resources" when the culture is empty.
                sLang += ".";
            }
            // OJO: si se cambia se debe cambiar tambien en XPBaseClass!! para poder buscar correctamente 
            IResourceWriter rw = mb.DefineResource("PrireNor.MetadataResources." + sLang + "resources", "resources", System.Reflection.ResourceAttributes.Public) as IResourceWriter;

            ResourceReader rrMDResourcesFile = new ResourceReader(sMDResourcesFile);
            ResourceSet rsMDResourcesFile = new ResourceSet(rrMDResourcesFile);

            IDictionaryEnumerator iMetaDataResourcesIterator = rrMDResourcesFile.GetEnumerator();
            while (iMetaDataResourcesIterator.MoveNext())
            {
                // Only string values are copied into the library, and entries of any other type
                // are silently dropped.
                string svalueType = iMetaDataResourcesIterator.Value.GetType().ToString().ToLower();
                switch (svalueType)
                {
                    case "system.string":
                        rw.AddResource(iMetaDataResourcesIterator.Key.ToString(), iMetaDataResourcesIterator.Value.ToString());
                        break;
                }
            }

            // Cierra resource reader
            rrMDResourcesFile.Close();

            //Compila assembly
            ab.Save("PrireNor.MetadataResources.resources.dll");

        }

        /// <summary>
        /// Compila, el Assembly de resources
        /// </summary>
        public void CompileAssemblyResources()
        {
            if (!Directory.Exists(m_sPathAssemblies))
            {
                Directory.CreateDirectory(m_sPathAssemblies);
            }

            //Crea el provider y asigna los parámetros de compilación
            CodeDomProvider compiler = CodeDomProvider.CreateProvider("CSharp");
            
            // Set the compiler parameters.
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateInMemory = false;
            cp.IncludeDebugInformation = false;
            cp.GenerateExecutable = false;
            // The neutral library sits in the Assembly root, and the per-culture folders hold the
            // satellites beside it.
            cp.OutputAssembly = System.IO.Path.Combine(m_sPathAssemblies, "PrireNor.MetadataResources.dll");
            // The embedded file is looked up as PrireNor.MetadataResources.resources in the
            // resources folder, a different name from the PrireNor-prefixed files CreateResources
            // writes, so compilation fails unless that file exists.
            cp.CompilerOptions = "/target:library /resource:\"" + System.IO.Path.Combine(m_sPathResources, "PrireNor.MetadataResources.resources") + "\" ";

            //Asigna el código y procede a realizar el build
            StringBuilder code = new StringBuilder();
            code.Append("using System;\r\n");
            // The empty class exists only so the compiler has a source to build, because the
            // library's real content is the embedded resource.
            code.Append("public class CResourceManagerContainer\r\n");
            code.Append("{}\r\n");

            //Procede a generar la compilación del código
            CompilerResults compilerResults = compiler.CompileAssemblyFromSource(cp, new string[] { code.ToString() });

            //Verifica si existieron errores
            if (compilerResults.Errors.HasErrors)
            {
                string sCadenaDeErrores = "";
                foreach (CompilerError CompilerError in compilerResults.Errors)
                    sCadenaDeErrores = sCadenaDeErrores + CompilerError.ErrorText + " \r\n ";

                throw new Exception("Could not compile Resources Assembly: " + sCadenaDeErrores);
            }
        }

        /// <summary>
        /// Crea los resources y los compila creando su corresponde asssemblies
        /// </summary>
        public void CreateResourcesAndCompile()
        {
            // Only languages that produced entries are compiled, and the neutral library is built
            // last, after all satellites.
            ArrayList languages = CreateResources();
            foreach(CLanguage language in languages)
            {
                CompileAssembly(language.CultureName);
            }
            CompileAssemblyResources();
        }

        private bool AddMetadataResources(CLanguage language, CLanguageManager lm, IResourceWriter rw)
        {
            bool hasResource = false;

            System.Collections.Generic.IEnumerable<CMDData> metas = lm.GetMDDataByLanguage(language);

            foreach (CMDData md in metas)
            {
                // The key is MD_<table id>_<FIELD NAME in upper case>_<surrogate key>, for example
                // MD_12_NAME_345.
                string resKey = string.Format("MD_{0}_{1}_{2}", md.MetaData.IdPrireNorTable, md.MetaData.FieldName.ToUpper(), md.IdSurrogateKey);
                rw.AddResource(resKey, md.Value);
                
                // The same value is stored a second time under a render key when one exists for
                // this entry.
                string renderResourceKey = CRenderResourceAssembly.GetRenderResourceKey(md);
                if (renderResourceKey != null)
                    rw.AddResource(renderResourceKey, md.Value);

                hasResource = true;
            }

            return hasResource;
        }

        private bool AddEntityResources(CLanguage language, CLanguageManager lm, IResourceWriter rw)
        {
            bool hasResource = false;

            System.Collections.Generic.IEnumerable<CEntityResourceData> entities = lm.GetEntityDataByLanguage(language);

            foreach (CEntityResourceData ent in entities)
            {
                // The key is ENT_<attribute id>_<surrogate key>, for example ENT_7_99.
                string resKey = string.Format("ENT_{0}_{1}", ent.MetaData.IdAttrib, ent.IdSurrogateKey);
                rw.AddResource(resKey, ent.Value);

                hasResource = true;
            }

            return hasResource;
        }

        /// <summary>
        /// Deletes the project definition folder if exists
        /// </summary>
        public void ClearResources()
        {
            try
            {
                // Any failure while deleting, such as a locked file, is swallowed, so the folder
                // may survive partly deleted.
                if (Directory.Exists(this.m_sPath))
                {
                    Directory.Delete(this.m_sPath, true);
                }
            }
            catch (Exception)
            {
                // use fail-silently 
            }
        }
    }
}
