using System.Collections.Generic;

namespace Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods
{
	/// <summary>
	/// Métodos que requieren de tratamiento XPath a través de parámetros o "contextStrings"
	/// </summary>
	internal class KnownMethod
	{
		// By Convention: '-1000' is a special code for fields{ContextPosition} that reference the same object ({ContextStringExpresion})
		internal const int SELF_REFERENCE = -1000;

		/// <summary>
		/// variable de contexto de este método
		/// </summary>
		internal string ContextVariable { get; set; }

		/// <summary>
		/// nombre del método 
		/// </summary>
		internal string MethodName { get; set; }

		/// <summary>
		/// Posición en la que puede venir la variable que contendrá el resultado de invocar este método
		/// Si es null entonces el valor de retorno del método invocado es el resultado
		/// </summary>
		internal int? ResultReferenceParameter { get; set; }

		/// <summary>
		/// número de parámetros que recibe este método
		/// </summary>
		internal int ParameterCount { get; set; }

		/// <summary>
		/// Lista de parámetros que contienen referencias XPath
		/// </summary>
		// <remarks>Agregué la lista de parámetros para hacer referencia tanto a entidades, atributos, xpath's, etc. Antes solo me interesaban los xpath's</remarks>		
		internal List<KnownParameter> Parameters { get; set; }

		/// <summary>
		/// Flag que indica sí el método trabaja sobre la identidad de la entidad padre.
		/// </summary>
		internal bool WorksWithParentEntity { get; set; }

		/// <summary>
		/// Parameters must start non-null. The table's Parameters = { ... } initializers call Add
		/// on this list and never assign a new one. Entries with no listed parameters, such as
		/// GetValueAsCollection, keep it empty.
		/// </summary>
		internal KnownMethod()
		{
			Parameters = new List<KnownParameter>();
			WorksWithParentEntity = false;
		}

		/// <summary>
		/// Example output: "Me.Case.getWorkItem(1)", where the number is ParameterCount.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}.{1}({2})", ContextVariable, MethodName, ParameterCount);
		}
	}
}
