namespace PrireNor.PM.Resources.Dictionaries
{
	using System;
	
	
	/// <summary>
	///   Clase de recurso fuertemente tipado, para buscar cadenas traducidas, etc.
	/// </summary>
	// StronglyTypedResourceBuilder generó automáticamente esta clase
	// a través de una herramienta como ResGen o Visual Studio.
	// Para agregar o quitar un miembro, edite el archivo .ResX y, a continuación, vuelva a ejecutar ResGen
	// con la opción Generar clase fuertemente tipada o recompile el proyecto de VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	public class Dictionaries
    {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Dictionaries() {
		}
		
		/// <summary>
		///   Devuelve la instancia de ResourceManager almacenada en caché utilizada por esta clase.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrireNor.PM.Resources.Dictionaries.Dictionaries", typeof(Dictionaries).Assembly);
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
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] de_DE {
			get {
				object obj = ResourceManager.GetObject("de_DE", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] de_DE_dic {
			get {
				object obj = ResourceManager.GetObject("de_DE_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] en_GB {
			get {
				object obj = ResourceManager.GetObject("en_GB", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] en_GB_dic {
			get {
				object obj = ResourceManager.GetObject("en_GB_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] en_US {
			get {
				object obj = ResourceManager.GetObject("en_US", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] en_US_dic {
			get {
				object obj = ResourceManager.GetObject("en_US_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] es_ES {
			get {
				object obj = ResourceManager.GetObject("es_ES", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] es_ES_dic {
			get {
				object obj = ResourceManager.GetObject("es_ES_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] fr_FR {
			get {
				object obj = ResourceManager.GetObject("fr_FR", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] fr_FR_dic {
			get {
				object obj = ResourceManager.GetObject("fr_FR_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] it_IT {
			get {
				object obj = ResourceManager.GetObject("it_IT", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] it_IT_dic {
			get {
				object obj = ResourceManager.GetObject("it_IT_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] nl_NL {
			get {
				object obj = ResourceManager.GetObject("nl_NL", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] nl_NL_dic {
			get {
				object obj = ResourceManager.GetObject("nl_NL_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] pt_BR {
			get {
				object obj = ResourceManager.GetObject("pt_BR", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] pt_BR_dic {
			get {
				object obj = ResourceManager.GetObject("pt_BR_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] ru_RU {
			get {
				object obj = ResourceManager.GetObject("ru_RU", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Busca un recurso adaptado de tipo System.Byte[].
		/// </summary>
		public static byte[] ru_RU_dic {
			get {
				object obj = ResourceManager.GetObject("ru_RU_dic", resourceCulture);
				return ((byte[])(obj));
			}
		}
	}
}
