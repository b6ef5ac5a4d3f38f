namespace PrireNor.PM.Resources.General
{
	/// <summary>
	///   Clase de recurso fuertemente tipado, para buscar cadenas traducidas, etc.
	/// </summary>
	// StronglyTypedResourceBuilder generó automáticamente esta clase
	// a través de una herramienta como ResGen o Visual Studio.
	// Para agregar o quitar un miembro, edite el archivo .ResX y, a continuación, vuelva a ejecutar ResGen
	// con la opción /str o recompile el proyecto de VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	public class EnumerationStrings
    {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal EnumerationStrings() {
		}
		
		/// <summary>
		///   Devuelve la instancia de ResourceManager almacenada en caché utilizada por esta clase.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrireNor.PM.Resources.General.EnumerationStrings", typeof(EnumerationStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Reemplaza la propiedad CurrentUICulture del subproceso actual para todas las
		///   búsquedas de recursos mediante esta clase de recurso fuertemente tipado.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a False.
		/// </summary>
		public static string ActivityProperties_False {
			get {
				return ResourceManager.GetString("ActivityProperties_False", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a True.
		/// </summary>
		public static string ActivityProperties_True {
			get {
				return ResourceManager.GetString("ActivityProperties_True", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Parallel.
		/// </summary>
		public static string AdHocOrdering_Parallel {
			get {
				return ResourceManager.GetString("AdHocOrdering_Parallel", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Sequential.
		/// </summary>
		public static string AdHocOrdering_Sequential {
			get {
				return ResourceManager.GetString("AdHocOrdering_Sequential", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Default.
		/// </summary>
		public static string ConditionType_Default {
			get {
				return ResourceManager.GetString("ConditionType_Default", resourceCulture);
			}
		}

		/// <summary>
		///   Busca una cadena traducida similar a Expression.
		/// </summary>
		public static string ConditionType_Expression {
			get {
				return ResourceManager.GetString("ConditionType_Expression", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a None.
		/// </summary>
		public static string ConditionType_None {
			get {
				return ResourceManager.GetString("ConditionType_None", resourceCulture);
			}
		}

		/// <summary>
		///   Busca una cadena traducida similar a Data.
		/// </summary>
		public static string ElementType_Data_Objects {
			get {
				return ResourceManager.GetString("ElementType_Data_Objects", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Diagrams.
		/// </summary>
		public static string ElementType_Diagrams {
			get {
				return ResourceManager.GetString("ElementType_Diagrams", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Choose a diagram element type....
		/// </summary>
		public static string ElementType_ElementsTypes {
			get {
				return ResourceManager.GetString("ElementType_ElementsTypes", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Terminate.
		/// </summary>
		public static string ElementType_End {
			get {
				return ResourceManager.GetString("ElementType_End", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Events.
		/// </summary>
		public static string ElementType_Events {
			get {
				return ResourceManager.GetString("ElementType_Events", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Gateways.
		/// </summary>
		public static string ElementType_Gateways {
			get {
				return ResourceManager.GetString("ElementType_Gateways", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Lane.
		/// </summary>
		public static string ElementType_Lane {
			get {
				return ResourceManager.GetString("ElementType_Lane", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Pool.
		/// </summary>
		public static string ElementType_Pools {
			get {
				return ResourceManager.GetString("ElementType_Pools", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Start.
		/// </summary>
		public static string ElementType_Start {
			get {
				return ResourceManager.GetString("ElementType_Start", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a SubProcess.
		/// </summary>
		public static string ElementType_Subprocess {
			get {
				return ResourceManager.GetString("ElementType_Subprocess", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Tasks.
		/// </summary>
		public static string ElementType_Tasks {
			get {
				return ResourceManager.GetString("ElementType_Tasks", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Other.
		/// </summary>
		public static string Implementation_Other {
			get {
				return ResourceManager.GetString("Implementation_Other", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Unspecified.
		/// </summary>
		public static string Implementation_Unspecified {
			get {
				return ResourceManager.GetString("Implementation_Unspecified", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a WebService.
		/// </summary>
		public static string Implementation_WebService {
			get {
				return ResourceManager.GetString("Implementation_WebService", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a A
		///11.
		/// </summary>
		public static string MIFlowCondition_All {
			get {
				return ResourceManager.GetString("MIFlowCondition_All", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Complex.
		/// </summary>
		public static string MIFlowCondition_Complex {
			get {
				return ResourceManager.GetString("MIFlowCondition_Complex", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a No.
		/// </summary>
		public static string MIFlowCondition_None {
			get {
				return ResourceManager.GetString("MIFlowCondition_None", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Uno.
		/// </summary>
		public static string MIFlowCondition_One {
			get {
				return ResourceManager.GetString("MIFlowCondition_One", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Parallel.
		/// </summary>
		public static string MIOrdering_Parallel {
			get {
				return ResourceManager.GetString("MIOrdering_Parallel", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Sequential.
		/// </summary>
		public static string MIOrdering_Sequential {
			get {
				return ResourceManager.GetString("MIOrdering_Sequential", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Aborted.
		/// </summary>
		public static string Status_Aborted {
			get {
				return ResourceManager.GetString("Status_Aborted", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Aborting.
		/// </summary>
		public static string Status_Aborting {
			get {
				return ResourceManager.GetString("Status_Aborting", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Active.
		/// </summary>
		public static string Status_Active {
			get {
				return ResourceManager.GetString("Status_Active", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Cancelled.
		/// </summary>
		public static string Status_Cancelled {
			get {
				return ResourceManager.GetString("Status_Cancelled", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Completed.
		/// </summary>
		public static string Status_Completed {
			get {
				return ResourceManager.GetString("Status_Completed", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Completing.
		/// </summary>
		public static string Status_Completing {
			get {
				return ResourceManager.GetString("Status_Completing", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a None.
		/// </summary>
		public static string Status_None {
			get {
				return ResourceManager.GetString("Status_None", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Ready.
		/// </summary>
		public static string Status_Ready {
			get {
				return ResourceManager.GetString("Status_Ready", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Checkbox.
		/// </summary>
		public static string TemplateFieldType_Check {
			get {
				return ResourceManager.GetString("TemplateFieldType_Check", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a List.
		/// </summary>
		public static string TemplateFieldType_Combo {
			get {
				return ResourceManager.GetString("TemplateFieldType_Combo", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Date.
		/// </summary>
		public static string TemplateFieldType_Date {
			get {
				return ResourceManager.GetString("TemplateFieldType_Date", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a File (embedded).
		/// </summary>
		public static string TemplateFieldType_FileEmbedded {
			get {
				return ResourceManager.GetString("TemplateFieldType_FileEmbedded", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a File (link).
		/// </summary>
		public static string TemplateFieldType_FileLinked {
			get {
				return ResourceManager.GetString("TemplateFieldType_FileLinked", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Image.
		/// </summary>
		public static string TemplateFieldType_Image {
			get {
				return ResourceManager.GetString("TemplateFieldType_Image", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Link.
		/// </summary>
		public static string TemplateFieldType_Link {
			get {
				return ResourceManager.GetString("TemplateFieldType_Link", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Number.
		/// </summary>
		public static string TemplateFieldType_Number {
			get {
				return ResourceManager.GetString("TemplateFieldType_Number", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Percentage.
		/// </summary>
		public static string TemplateFieldType_Percentage {
			get {
				return ResourceManager.GetString("TemplateFieldType_Percentage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Radio group.
		/// </summary>
		public static string TemplateFieldType_Radio {
			get {
				return ResourceManager.GetString("TemplateFieldType_Radio", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Table.
		/// </summary>
		public static string TemplateFieldType_Table {
			get {
				return ResourceManager.GetString("TemplateFieldType_Table", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Text area.
		/// </summary>
		public static string TemplateFieldType_TextArea {
			get {
				return ResourceManager.GetString("TemplateFieldType_TextArea", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Text box.
		/// </summary>
		public static string TemplateFieldType_TextBox {
			get {
				return ResourceManager.GetString("TemplateFieldType_TextBox", resourceCulture);
			}
		}

		/// <summary>
		///   Busca una cadena traducida similar a After activity begins.
		/// </summary>
		public static string TestTime_After {
			get {
				return ResourceManager.GetString("TestTime_After", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Before activity ends.
		/// </summary>
		public static string TestTime_Before {
			get {
				return ResourceManager.GetString("TestTime_Before", resourceCulture);
			}
		}

		/// <summary>
		///   Busca una cadena traducida similar a Process.
		/// </summary>
		public static string MilestoneType_Process {
			get {
				return ResourceManager.GetString("MilestoneType_Process", resourceCulture);
			}
		}

		/// <summary>
		///   Busca una cadena traducida similar a Case.
		/// </summary>
		public static string MilestoneType_CaseCreation {
			get {
				return ResourceManager.GetString("MilestoneType_CaseCreation", resourceCulture);
			}
		}

		/// <summary>
		///   Busca una cadena traducida similar a Can be called by any process that is at the same level as or higher than the processes of the same package..
		/// </summary>
		public static string WorkflowAccessType_Process {
			get {
				return ResourceManager.GetString("WorkflowAccessType_Process", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Can be called by any process of the package..
		/// </summary>
		public static string WorkflowAccessType_Module {
			get {
				return ResourceManager.GetString("WorkflowAccessType_Module", resourceCulture);
			}
		}
		
		/// <summary>
		///   Busca una cadena traducida similar a Can only be called by sub-processes of this process (internal)..
		/// </summary>
		public static string WorkflowAccessType_OnlySubProcess {
			get {
				return ResourceManager.GetString("WorkflowAccessType_OnlySubProcess", resourceCulture);
			}
		}
	}
}
