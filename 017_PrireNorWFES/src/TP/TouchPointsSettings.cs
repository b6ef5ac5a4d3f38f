using System;
using System.Collections;
using System.Xml;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using Prirenor.UtilCommon;
using PrireNor.WFES.ExceptionManagement.WFE;
using System.Reflection;
using PrireNor.Authentication;
using PrireNor.Defs;

namespace PrireNor.WFES.TP
{

    /// <summary>
    /// Xml configuration section for Touchpoints. It encapsulates information about the Touch Point implementation dlls
    /// </summary>
    public class CTouchPointsSettings : ArrayList
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CTouchPointsSettings() {}
    }

    /// <summary>
    /// Representation of a Touch Point setting entry
    /// </summary>
    class CTouchPointsSettingsEntry
    {
       
        string sAssemblyName;


        /// <summary>
        /// Readonly property. Gets the Touch Point implementation assembly name
        /// </summary>
        public string AssemblyName
        {
            get
            {
                return sAssemblyName;
            }
        }


        /// <summary>
        /// Initialized instance of CTouchPointsSettingsEntry class
        /// </summary>
        /// <param name="sAssemblyName">Touchpoint implementation assembly name</param>
        public CTouchPointsSettingsEntry(string sAssemblyName)
        {
            this.sAssemblyName = sAssemblyName;
        }
    }

    /// <summary>
    /// Implementation of IConfiguration interface. Creates an instance of CTouchPointsSettings when a valid 
    /// WFE configuration file is ready to be parsed (i.e. prireNorWFESTouchPoints)
    /// </summary>
    public class CTouchPointsSectionHandler : IConfigurationSectionHandler
	{
        

        #region IConfigurationSectionHandler Members

        /// <summary>
        /// Implementation of IConfigurationSectionHandler interface. Creates an instance of the CTouchPointsSettings based on sections
        /// and subsections defined within the prireNorWFESTouchPoints section of a valid config WFE xml config file.
        /// </summary>
        /// <param name="parent">Supplies the configuration settings in the immediate parent configuration file to which the current configuration file applies.</param>
        /// <param name="configContext">Configuration context object.</param>
        /// <param name="section">XmlNode that contains the configuration information from the configuration file. Provides direct access to the XML contents of the configuration section.</param>
        /// <returns>Instance of CTouchPointsSettings</returns>
        public virtual object Create(object parent,
            object configContext,
            XmlNode section)
        {
            CTouchPointsSettings oTouchPointsSettings = null;
            ArrayList alTouchPointsSettingsEntries = new ArrayList();

            oTouchPointsSettings = new CTouchPointsSettings();

            foreach(XmlNode node in section.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }
                // Every child node other than a comment must carry an assemblyName attribute, or ConfigHelper throws
                // and the section cannot be read. Entries keep the config order, which is also the
                // order in which listeners register.
                string sAssemblyName = ConfigHelper.GetStringValue(node,"assemblyName");
                oTouchPointsSettings.Add(new CTouchPointsSettingsEntry(sAssemblyName));
            }

            return oTouchPointsSettings;
        }
        #endregion

    }

    class ConfigHelper
    {
        /// <summary>
        /// Returns the attribute value as written, including an empty string. Only a missing
        /// attribute throws.
        /// </summary>
        public static string GetStringValue(XmlNode node,string sAttribute)
        {
            string sRetValue = string.Empty;
            XmlNode nodeAttrib = node.Attributes.GetNamedItem(sAttribute);
            if (nodeAttrib == null) 
            {
                throw new Exception(CResources.GetResourceString("CTouchPointSettingsHdl_NodeRequired", "Node attribute required: ") + sAttribute);
            }
            sRetValue = nodeAttrib.Value;
            return sRetValue;
        }

        public static string[] GetArrayValue(XmlNode node, string sAttribute)
        {
            string[] string_value;
            XmlNode node_attribute = node.Attributes.GetNamedItem(sAttribute);
            if (node_attribute == null)
            {
                throw new Exception(CResources.GetResourceString("CTouchPointSettingsHdl_NodeRequired", "Node attribute required: ") + sAttribute);
            }
            // Splits on commas without trimming. "a, b" gives "a" and " b", and an empty value
            // gives one empty element.
            string_value = node_attribute.Value.Split(',');
            return string_value;
        }

        
    }

    /// <summary>
    /// CTPEventListener. Delegates registration, unregistration and invocations of Touch points deleguates defined in the WFE core
    /// </summary>
    public class CTPEventListener : IDisposable
    {

        #region Constants
        /// <summary>
        /// Must match the section name declared in the config file. Otherwise GetSection returns
        /// null and no listener is loaded.
        /// </summary>
        public const string WFESTOUCHPOINTS_CONFIG_SECTION = "prireNorWFESTouchPoints";
        #endregion

        #region Constants
        /// <summary>
        /// These names are looked up by reflection on each listener type, so renaming the methods
        /// in a listener stops registration or unregistration.
        /// </summary>
        public const string WFESTOUCHPOINTS_INTERFACEMEMBER_REGISTER = "registerEventListeners";
        public const string WFESTOUCHPOINTS_INTERFACEMEMBER_UNREGISTER = "unRegisterEventListeners";
        #endregion

        

        #region Variables
        
        private bool bAssembliesLoaded = false;
        private Assembly[] eventListenersAssemblies;
        private object[][] instances;
        /// <summary>
        /// Single shared instance. Listener assemblies load the first time either event holder
        /// property is read.
        /// </summary>
        public static readonly CTPEventListener TPEventListener = new CTPEventListener(); 
        CTPWorkItemEventListener tpWorkItemEventListener = new CTPWorkItemEventListener(); 
        CTPProcessEventListener tpProcessEventListener = new CTPProcessEventListener(); 
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Indicates whether this instance has been disposed
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Frees resources used by this instance
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated calls a no-op. If unloading throws, the flag stays false and
            // finalization is not suppressed.
            if(!this.disposed)
            {
                unLoadImplementationAssemblies();
                this.disposed = true;
                GC.SuppressFinalize(this);
            }
        }
		
        #endregion


        /// <summary>
        /// Destroys the Touch point listener instance
        /// </summary>
        ~CTPEventListener()
        {
            Dispose();
        }

        #region Properties

        /// <summary>
        /// Readonly property. Gets the CTPWorkItemEventListener which
        /// encapsulates WFE Workitem events delegates
        /// </summary>
        public CTPWorkItemEventListener TPWorkItemEventListener
        {
            get
            {
                // Both properties trigger the same one-time load before returning their event
                // holder.
                if (bAssembliesLoaded == false)
                {
                    this.loadImplementationAssemblies();
                }
                return tpWorkItemEventListener;
            }
        }


        /// <summary>
        /// Readonly property. Gets the CTPProcessEventListener which
        /// encapsulates WFE Process related events delegates
        /// </summary>
        public CTPProcessEventListener TPProcessEventListener
        {
            get
            {
                if (bAssembliesLoaded == false)
                {
                    this.loadImplementationAssemblies();
                }
                return tpProcessEventListener;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the implemented assemblies (TouchPointsAssemblies) that exist in the prireNorWFESTouchPoints 
        /// section of a valid config WFE xml config file.
        /// </summary>
        private void loadImplementationAssemblies()
        {
            try
            {
                ArrayList alAssembliesLoadedPath = new ArrayList();
                
	            CTouchPointsSettings settings;
                int i = 0;
                // Set before anything is read, so the load runs at most once. After a failure,
                // later property reads do not retry.
                bAssembliesLoaded=true;
                object config = ConfigurationManager.GetSection(WFESTOUCHPOINTS_CONFIG_SECTION);
                if(config != null)
                {
                    settings = (CTouchPointsSettings) config;
                    // With no section or an empty one, both arrays stay null and unloading has
                    // nothing to do.
                    if(settings.Count>0)
                    {
                        eventListenersAssemblies = new Assembly[settings.Count];
                        instances = new object[settings.Count][];
                        
                        foreach (CTouchPointsSettingsEntry entry in settings)
                        {
                            //Gets the current directory used by the App Domain
                            string currentSearchPath = string.Empty;
                            // RelativeSearchPath is used alone when it already contains
                            // BaseDirectory. Otherwise it is appended to BaseDirectory, and
                            // without it BaseDirectory is used. For example, base "C:\app\" with
                            // relative "bin" and entry "Tp.dll" loads "C:\app\bin\Tp.dll".
                            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
                            {
                                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                                { 
                                    currentSearchPath = AppDomain.CurrentDomain.RelativeSearchPath; 
                                }
                                else 
                                { 
                                    currentSearchPath = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath; 
                                }
                            }
                            else 
                            { 
                                currentSearchPath = AppDomain.CurrentDomain.BaseDirectory; 
                            }

                            Assembly assembly = Assembly.LoadFrom(
                                currentSearchPath +
                                Path.DirectorySeparatorChar.ToString() +
                                entry.AssemblyName);
                            
                            // One slot per type, so slot n matches GetTypes()[n]. Types that are
                            // not listeners leave their slot null.
                            instances[i] = new object[assembly.GetTypes().Length];
                            registerEventListeners(assembly, i);
                            i++;
                        }
                    }
                }
            }
	        catch(Exception e)
            {
                // Any failure, including one already wrapped by registerEventListeners, surfaces
                // as LOADTPASSEMBLYERROR. Listeners from assemblies loaded earlier stay
                // registered.
                throw new PrireNor.WFES.ExceptionManagement.WFE.ProcessException(
                    PrireNor.Defs.BaseApplicationException.ENumberError.LOADTPASSEMBLYERROR,
                    "Could not load WFE Event handler implementation assemblies",
                    e);
            }
        }

        /// <summary>
        /// Invokes the registerEventListeners method of every class in the loaded assembly
        /// implementing the ITPEventListener interface.
        /// </summary>
        /// <param name="a">Assembly loaded int he workflow engine</param>
        /// <param name="iIndex">Index</param>
        private void registerEventListeners(Assembly a, int iIndex)
        {
            // Each type implementing ITPEventListener needs a public parameterless constructor and
            // a public parameterless registerEventListeners method. Otherwise the call throws and
            // the whole load fails.
            try
            {
                bool bRegister = false;
                Type[] types = a.GetTypes();
                for (int i = 0; i < types.Length; i++)
                {
                    Type t = types[i];
                    if (implementsInterface(t))
                    {
                        MethodInfo mInfo = t.GetMethod(WFESTOUCHPOINTS_INTERFACEMEMBER_REGISTER);
                        object o = Activator.CreateInstance(t);
                        mInfo.Invoke(o, null);
                        // The instance is kept so that unregistering calls the same object that
                        // registered.
                        instances[iIndex][i] = o;
                        bRegister = true;
                    }
                }

                if (bRegister)
                { 
                    // The assembly is recorded only when it held at least one listener. Otherwise
                    // its slot stays null.
                    eventListenersAssemblies[iIndex] = a; 
                }
            }
            catch (Exception e)
            {
                throw new PrireNor.WFES.ExceptionManagement.WFE.ProcessException(
                           PrireNor.Defs.BaseApplicationException.ENumberError.REGISTERTPEVENTLISTENERERROR,
                           "Could not register WFE Event listeners",
                           e);
            }
        }


        /// <summary>
        /// Invokes the unRegisterEventListeners method of each registered listener instance
        /// and releases the references to the instances and the loaded assemblies.
        /// </summary>
        private void unLoadImplementationAssemblies()
        {
            try
            {
                if(eventListenersAssemblies!=null &&
                    instances!=null)
                {
                    for(int k=0; k<eventListenersAssemblies.Length;k++)
                    {
                        for(int i=0;i<instances[k].Length;i++)
                        {
                            object o = instances[k][i];
                            if (o == null)
                            {
                                continue;
                            }
                            MethodInfo mInfo = o.GetType().GetMethod(WFESTOUCHPOINTS_INTERFACEMEMBER_UNREGISTER);
                            mInfo.Invoke(o,null);
                            // Slots are cleared one by one, so a later run after a failure skips
                            // listeners already unregistered.
                            instances[k][i]=null;
                        }
                        // Only the reference is dropped. An assembly loaded with LoadFrom stays
                        // loaded in the AppDomain.
                        eventListenersAssemblies[k]=null;
                    }
                }
            }
            catch(Exception e)
            {
                throw new PrireNor.WFES.ExceptionManagement.WFE.ProcessException(
                    PrireNor.Defs.BaseApplicationException.ENumberError.UNLOADTPASSEMBLYERROR,
                    "Could not unload WFE Event handler implementation assemblies",
                    e);
            }
        }

        /// <summary>
        /// Checks if the parameter type "t" contains the "interfaceFilter" interface.
        /// </summary>
        /// <param name="t">Type reference to be checked against the interfaceFilter interface</param>
        /// <returns>Returns true if Type reference t implemenst the ITPEventListener interface</returns>
        private bool implementsInterface(Type t)
        {
            // Matches by full type name rather than by type identity. A listener built against a
            // separately loaded copy of ITPEventListener still qualifies, and so does any
            // interface with the same namespace and name.
            try
            {
                bool bImplInterface = false;
                TypeFilter iFilter = new TypeFilter(interfaceFilter);
                if(t.FindInterfaces(iFilter,typeof(ITPEventListener)).Length!=0)
                {
                    bImplInterface = true;
                }
                return bImplInterface;
            }
            catch(Exception e)
            {
                throw new PrireNor.WFES.ExceptionManagement.WFE.ProcessException(
                    PrireNor.Defs.BaseApplicationException.ENumberError.IMPLEMENTSINTERFACEERROR,
                    string.Format("Could not validate if type {0} implements WFE listener interface",t.ToString()),
                    e);
            }
        }

        /// <summary>
        /// Checks if the Type to check is aquivalent in name to the ITPEventListener interface
        /// </summary>
        /// <param name="oType">Search Type</param>
        /// <param name="oCriteria">Interface type to be validated.</param>
        /// <returns>True if the type to check is aquivalent in name to the ITPEventListener interface</returns>
        private bool interfaceFilter(Type oType, Object oCriteria)
        {
            // ToString gives the namespace-qualified name without the assembly name.
            if(oType.ToString()==oCriteria.ToString()) 
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Process level events delegates defintion
    /// </summary>
    public class CTPProcessEventListener
    {
        #region Process Level Events
        //TP - Preprocess Creation
        public event PreCreateProcess preCreateProcess;
        //TP - Postprocess Creation
        public event PostCreateProcess postCreateProcess;
        #endregion

        #region Delegate Invokers
        internal void preCreateProcessInternal(object sender, CCreateProcessEventArgs e)
        {
            // Raised only when there are subscribers. Nothing is persisted here.
            if (preCreateProcess != null)
            {
                preCreateProcess(sender, e);
            }
        }

        internal void postCreateProcessInternal(object sender, CCreateProcessEventArgs e)
        {
            // After the handlers run, the process is persisted so their changes are stored. With
            // no subscribers nothing is written.
            if (postCreateProcess != null)
            {
                postCreateProcess(sender, e);
                if (e.process != null)
                {
                    e.process.persistProcess();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// WorkItem level events delegates defintion
    /// </summary>
    public class CTPWorkItemEventListener
    {
        #region Workitem Level Events

        //TP - Preworkitem/task creation
        public event PreCreateWorkItem preCreateWorkItem;
        //TP - Postworkitem/task creation
        public event PostCreateWorkItem postCreateWorkItem;
        //TP - Preworkitem/task assignation
        public event PreAssignateWorkItem preAssignateWorkItem;
        //TP - Postworkitem/task assignation
        public event PostAssignateWorkItem postAssignateWorkItem;

        #endregion

        #region Delegate Invokers

        internal void preCreateWorkItemInternal(object sender, CCreateWorkItemEventArgs e)
        {
            if (preCreateWorkItem != null)
            {
                // After the handlers run, the process is persisted. With no subscribers nothing is
                // written.
                preCreateWorkItem(sender, e);
                if (e.process != null)
                    e.process.persistProcess();
            }
        }

        internal void postCreateWorkItemInternal(object sender, CCreateWorkItemEventArgs e)
        {
            if (postCreateWorkItem != null)
            {
                // The work item is persisted before its process.
                postCreateWorkItem(sender, e);
                if (e.workItem != null)
                    e.workItem.persistWorkItem(false);

                if (e.process != null)
                    e.process.persistProcess();

            }
        }

        internal void preAssignateWorkItemInternal(object sender, CAssignateWorkItemEventArgs e)
        {
            if (preAssignateWorkItem != null)
            {
                // Persists the work item first, then the process it belongs to.
                preAssignateWorkItem(sender, e);
                
                if (e.workItem != null)
                    e.workItem.persistWorkItem(false);

                if (e.workItem.Process != null)
                    e.workItem.Process.persistProcess();
            }
        }

        internal void postAssignateWorkItemInternal(object sender, CAssignateWorkItemEventArgs e)
        {
            if (postAssignateWorkItem != null)
            {
                // Persists the work item first, then the process it belongs to.
                postAssignateWorkItem(sender, e);
                
                if (e.workItem != null)
                    e.workItem.persistWorkItem(false);

                if (e.workItem.Process != null)
                    e.workItem.Process.persistProcess();
            }
        }
        #endregion

    }

    #region Instance events arguments

    /// <summary>
    /// Create Process Event Arguments
    /// </summary>
    public class CCreateProcessEventArgs : EventArgs
    {
        #region Public Members

        public CProcess process;
        public CProcessDefinition procDef;
        public int iParentProcessId;
        public int iParentTaskId;
        public long idParentWorkItem;
        public ESubProcessType subProcessType;
        public Hashtable htProperties;
        public PrireNor.EntityManager.CEntity appEntity;
        public CCredential credential;
        /// <summary>
        /// Values kept by the parameterless constructor: low priority and medium severity.
        /// </summary>
        public PrireNor.Defs.EPriority priority = PrireNor.Defs.EPriority.Low;
        public PrireNor.Defs.ESeverity severity= PrireNor.Defs.ESeverity.Normal ;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CCreateProcessEventArgs"/> class.
        /// </summary>
        public CCreateProcessEventArgs()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCreateProcessEventArgs"/> class.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="procDef">The procDef.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="iParentProcessId">The parent processId of this process if parameter iSubProcessType is other than process level.</param>
        /// <param name="iParentTaskId">The parent taskId of this process if parameter iSubProcessType is other than process level.</param>
        /// <param name="idParentWorkItem">The parent work item of this process if parameter iSubProcessType is other than process level.</param>
        /// <param name="subProcessType">Type of the sub process.</param>
        /// <param name="htProperties">The HTP roperties.</param>
        /// <param name="credential">The credential.</param>
        public CCreateProcessEventArgs(CProcess process, CProcessDefinition procDef, PrireNor.Defs.EPriority priority ,PrireNor.Defs.ESeverity severity ,  int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, Hashtable htProperties, CCredential credential)
        {
            
            // This overload sets the properties table and leaves appEntity null. The next overload
            // does the reverse.
            this.process = process;
            this.procDef = procDef;
            this.priority = priority;
            this.severity = severity ;
            this.iParentProcessId = iParentProcessId;
            this.iParentTaskId = iParentTaskId;
            this.idParentWorkItem = idParentWorkItem;
            this.subProcessType = subProcessType;
            this.htProperties = htProperties;
            this.credential = credential;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCreateProcessEventArgs"/> class.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="procDef">The procDef.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="iParentProcessId">The parent processId of this process if parameter iSubProcessType is other than process level.</param>
        /// <param name="iParentTaskId">The parent taskId of this process if parameter iSubProcessType is other than process level.</param>
        /// <param name="idParentWorkItem">The parent work item of this process if parameter iSubProcessType is other than process level.</param>
        /// <param name="subProcessType">Type of the sub process.</param>
        /// <param name="appEntity">The app entity.</param>
        /// <param name="credential">The credential.</param>
        public CCreateProcessEventArgs(CProcess process, CProcessDefinition procDef, PrireNor.Defs.EPriority priority ,PrireNor.Defs.ESeverity severity , int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, PrireNor.EntityManager.CEntity appEntity, CCredential credential)
        {
            this.process = process;
            this.procDef = procDef;
            this.priority = priority;
            this.severity = severity ;
            this.iParentProcessId = iParentProcessId;
            this.iParentTaskId = iParentTaskId;
            this.idParentWorkItem = idParentWorkItem;
            this.subProcessType = subProcessType;
            this.appEntity = appEntity;
            this.credential = credential;
        }
    }

    /// <summary>
    /// Creates the work item event arguments.
    /// </summary>
    public class CCreateWorkItemEventArgs : EventArgs
    {
        #region Public Members

        public CWorkItem workItem;
        public CProcess process;
        public CTask task;
        /// <summary>
        /// Stays MinValue when the parameterless constructor is used.
        /// </summary>
        public DateTime dtEntryDate = DateTime.MinValue;
        public int iDuration;
        public long idParentWorkItem;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CCreateWorkItemEventArgs"/> class.
        /// </summary>
        public CCreateWorkItemEventArgs()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCreateWorkItemEventArgs"/> class.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="task">The task.</param>
        /// <param name="workItem">The work item.</param>
        /// <param name="dtEntryDate">The DT entry date.</param>
        /// <param name="iDuration">The duration.</param>
        /// <param name="idParentWorkItem">The id parent work item.</param>
        public CCreateWorkItemEventArgs(CWorkItem workItem, CProcess process, CTask task, DateTime dtEntryDate, int iDuration, long idParentWorkItem)
        {
            this.workItem = workItem;
            this.process = process;
            this.task = task;
            this.dtEntryDate = dtEntryDate;
            this.iDuration = iDuration;
            this.idParentWorkItem = idParentWorkItem;
        }
    }

    /// <summary>
    /// Assignate the work item event arguments.
    /// </summary>
    public class CAssignateWorkItemEventArgs : EventArgs
    {
        #region Public Members

        public CWorkItem workItem;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CAssignateWorkItemEventArgs"/> class.
        /// </summary>
        public CAssignateWorkItemEventArgs()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CAssignateWorkItemEventArgs"/> class.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        public CAssignateWorkItemEventArgs(CWorkItem workItem)
        {
            this.workItem = workItem;
        }
    }


    #endregion
}
