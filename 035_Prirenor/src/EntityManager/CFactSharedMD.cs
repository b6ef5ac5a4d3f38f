using System;

using Prirenor.BusinessEntities.Entities;

namespace PrireNor.EntityManager
{
	/// <summary>
	/// Holds the fact metadata
	/// </summary>
	public class CFactSharedMD
	{
		#region Properties

		/// <summary>
		/// fact idenfier
		/// </summary>
		internal int m_idFact;

        /// <summary>
        /// Unique identifier of the fact.
        /// </summary>
        internal Guid _guidFact;

		/// <summary>
		/// fact name
		/// </summary>
		internal string m_sFactName;

		/// <summary>
		/// fact display name
		/// </summary>
		internal string m_sFactDisplayName;

		/// <summary>
		/// relation type
		/// </summary>
		internal FactRelationType m_eRelationType;

		/// <summary>
		/// Source that stores the relation rows of this fact.
		/// </summary>
		internal string m_sFactSrc;

		/// <summary>
		/// Identifiers of the entities on each side of the relation.
		/// </summary>
		internal int m_idLeftEntity;

		internal int m_idRightEntity;

		internal bool m_bLogged;

		/// <summary>
		/// When set, the relation can be followed from either side.
		/// </summary>
		internal bool m_bIsBidirectional;

		public bool _automapped;

		#endregion

		/// <summary>
		/// constructor
		/// </summary>
		internal CFactSharedMD()
		{
		}
	}
}
