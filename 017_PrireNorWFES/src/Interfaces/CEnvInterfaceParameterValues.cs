/*
 * Holds one environment's interface parameter values in a table keyed by name. It also keeps the
 * interface ID, the environment the values belong to and the CEnvInterfaceParameters object that
 * owns them. All three are set by the constructor, and only the interface ID can change
 * afterwards.
 */
using System;
using System.Collections;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Values of a specific environment.
	/// </summary>
	public class CEnvInterfaceParameterValues
	{
		#region Internal hashtable to store the values

		/// <summary>
		/// Values of ParamName values mapped by ParamName
		/// </summary>
		private Hashtable m_htValues =
			new Hashtable( CaseInsensitiveHashCodeProvider.DefaultInvariant ,
						   CaseInsensitiveComparer.DefaultInvariant );

		/// <summary>
		/// The live table is returned, so callers add and read values directly. Keys ignore case
		/// under the invariant culture, so "WSUrl" and "wsurl" reach the same entry.
		/// </summary>
		public Hashtable Values
		{
			get{ return m_htValues; }
		}

		#endregion

		#region Internal data

		private int m_iIdInterface = -1;

		public int IdInterface
		{
			get{ return m_iIdInterface; }
			set{ m_iIdInterface = value; }
		}

		private BusinessEnvironment m_oEnvironment;

		public BusinessEnvironment Environment
		{
			get{ return m_oEnvironment; }
		}

		/// <summary>
		/// Original CEnvInterfaceParameters object
		/// </summary>
		private CEnvInterfaceParameters m_oParent;

		public CEnvInterfaceParameters Parent
		{
			get{ return m_oParent; }
		}

		#endregion

		#region Constructors

		public CEnvInterfaceParameterValues( int iIdInterface ,
						   BusinessEnvironment oEnvironment ,
						   CEnvInterfaceParameters oParent )
		{
			m_iIdInterface = iIdInterface;
			m_oEnvironment = oEnvironment;
			m_oParent = oParent;
		}

		#endregion
	}
}
