#region Using Directives

using System.Collections;
using System.Collections.Generic;

#endregion

namespace JsonPath
{
	/// <summary>
	/// JSON Path value system abstraction.
	/// </summary>
	public interface IJsonPathValueSystem
	{
		/// <summary>
		/// Whether value has member.
		/// </summary>
		/// <param name="value">A JSON value.</param>
		/// <param name="member">A key or member name.</param>
		/// <returns>True if value has member, false otherwise.</returns>
		bool HasMember(object value, string member);
		/// <summary>
		/// Gets value member.
		/// </summary>
		/// <param name="value">A JSON value.</param>
		/// <param name="member">A key or member name.</param>
		/// <returns>The member value if found, null otherwise.</returns>
		object GetMemberValue(object value, string member);
		/// <summary>
		/// Gets value member names.
		/// </summary>
		/// <param name="value">A JSON value.</param>
		/// <returns>The set of value member names.</returns>
		IEnumerable GetMembers(object value);
		/// <summary>
		/// Whether value is an <see cref="Hashtable">object</see>.
		/// </summary>
		/// <param name="value">A JSON value.</param>
		/// <returns>True if value is an object, false otherwise.</returns>
		/// <remarks>Implementations are expected to recognise a <see cref="Hashtable"/> as an object.</remarks>
		bool IsObject(object value);
		/// <summary>
		/// Whether value is an <see cref="IList">array</see>.
		/// </summary>
		/// <param name="value">A JSON value.</param>
		/// <returns>True if value is an array, false otherwise.</returns>
		/// <remarks>Implementations are expected to recognise a <see cref="IList"/> as an array.</remarks>
		bool IsArray(object value);
		/// <summary>
		/// Whether value is a <see cref="string">string</see>, <see cref="double">double</see> or <see cref="bool">bool</see>.
		/// </summary>
		/// <param name="value">A JSON value.</param>
		/// <returns>True if value is a <see cref="string"/>, <see cref="double"/> or <see cref="bool"/>, false otherwise.</returns>
		/// <remarks>Implementations are expected to recognise <see cref="string"/>, <see cref="double"/> and <see cref="bool"/> as primitive values.</remarks>
		bool IsPrimitive(object value);
	}

	/// <summary>
	/// Represents a method that is called when a JSON Path expression result is found.
	/// </summary>
	/// <param name="value">A selected value.</param>
	/// <param name="indicies">An array containing the selected value index relative to the root value.</param>
	/// <remarks>Used by the Evaluate methods to accumulate node selector results.</remarks>
	public delegate void JsonPathResultAccumulator(object value, string[] indicies);

	/// <summary>
	/// Represents a method that is called when a JSON Path script expression is evaluated.
	/// </summary>
	/// <param name="script">A JSON Path script selector content.</param>
	/// <param name="value">A JSON value on which to evaluate the script expression.</param>
	/// <param name="context">A JSON Path script selector context.</param>
	/// <returns>The script evaluation result.</returns>
	public delegate object JsonPathScriptEvaluator(string script, object value, string context);
}
