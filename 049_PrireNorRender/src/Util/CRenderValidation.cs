using System;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// This class is used to have the needed information to perform a grid validation
	/// </summary>
	public class CRenderValidation
	{
		#region Variables

		public int m_idRender;
		public int m_idRenderValidation;
		public int m_idFact;
		public string m_sValExpression;
		public string m_sMessage;
		public string m_sXPath;
		public string[] m_sNestedAttribs;

		#endregion

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="idRender">Render identifier</param>
		/// <param name="idRenderValidation">Render validation identifier</param>
		/// <param name="sValExpression">Validation expression</param>
		/// <param name="sMessage">Validation message</param>
		/// <param name="idFact">Fact identifier</param>
		/// <param name="xPath">XPath</param>
		public CRenderValidation(int idRender, int idRenderValidation, string sValExpression, string sMessage, int idFact, string xPath)
		{
			// A leading "[a.b,c.d]" lists the nested attribute paths; it is removed, leaving the
			// expression itself. A "[" with no "]" makes Substring throw.
			if(sValExpression.StartsWith("["))
			{
				string szNestedAttribs = sValExpression.Substring(1, sValExpression.IndexOf("]") - 1);
				// The paths are split on commas with no trimming, so "a.b, c.d" keeps a leading
				// space in the second path.
				m_sNestedAttribs = szNestedAttribs.Split(',');
				sValExpression = sValExpression.Substring(sValExpression.IndexOf("]") + 1);
			}
			m_idRender = idRender;
			m_idRenderValidation = idRenderValidation;
			m_sValExpression = sValExpression;
			m_sMessage = sMessage;
			m_idFact = idFact;
			m_sXPath = xPath;
		}
	}
}
