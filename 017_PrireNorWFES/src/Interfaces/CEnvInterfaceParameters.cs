/*
 * Gathers, for one interface, the value sets for each environment and the flags for each
 * parameter, next to the parameter and environment catalogues given to the constructor. Value sets
 * are keyed by environment ID and flags by parameter ID. The Get methods throw
 * InterfaceParamException when an entry is absent, so callers test with the Has methods first.
 * AddParamFlags links each flag back to this object as its Parent. FillMissingFlags adds a default
 * flag for every catalogue parameter that lacks one, so GetAllParamFlags can then cover the whole
 * catalogue.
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
	/// Aggregator of CEnvInterfaceParameterValues, CInterfaceParameterFlags and CEnvInterfaceParameterFlagValues objects.
	/// Used to manage interface parameters values across multiple environments and params flags.
	/// </summary>
	public class CEnvInterfaceParameters
	{
		#region Instance properties

		private int m_iIdInterface = -1;

		public int IdInterface
		{
			get{ return m_iIdInterface; }
			set{ m_iIdInterface = value; }
		}

		public bool IsNewInterface
		{
			// The default ID of -1, or 0, counts as new; any ID of 1 or more counts as existing.
			get{ return m_iIdInterface < 1; }
		}

		#endregion

		#region Collection of CInterfaceParam objects

		private CInterfaceParamDictionaryById m_htAllParams;

		public CInterfaceParamDictionaryById AllParams
		{
			get{ return m_htAllParams; }
		}

		#endregion

		#region Collection of BusinessEnvironment objects

		private BusinessEnvironmentDictionary m_htAllEnvs;
		
		public BusinessEnvironmentDictionary AllEnvs
		{
			get{ return m_htAllEnvs; }
		}

		#endregion

		#region Collection of CEnvInterfaceParameterValues objects

		/// <summary>
		/// Values of CEnvInterfaceParameterValues objects mapped by environment ID
		/// </summary>
		private Hashtable m_htEnvParameters = new Hashtable();
		
		#endregion
		
		#region Collection of CInterfaceParameterFlags objects

		/// <summary>
		/// Values of CInterfaceParameterFlags objects mapped by interface param ID
		/// </summary>
		private Hashtable m_htParamFlags =
			new Hashtable( CaseInsensitiveHashCodeProvider.DefaultInvariant ,
						   CaseInsensitiveComparer.DefaultInvariant );
		
		#endregion

		#region Constructors

		public CEnvInterfaceParameters( int iIdInterface ,
						   CInterfaceParamDictionaryById htAllParams ,
						   BusinessEnvironmentDictionary htAllEnvs )
		{
			m_iIdInterface = iIdInterface;
			m_htAllParams = htAllParams;
			m_htAllEnvs = htAllEnvs;
		}

		#endregion

		#region Environment params

		public bool HasEnvParams( BusinessEnvironment oEnvironment )
		{
			return m_htEnvParameters.ContainsKey( oEnvironment.Id );
		}

		public CEnvInterfaceParameterValues GetEnvParams( BusinessEnvironment oEnvironment )
		{
			CEnvInterfaceParameterValues oParams =
				m_htEnvParameters[ oEnvironment.Id ] as CEnvInterfaceParameterValues;
			// The Hashtable indexer gives null for an absent key, and the as-cast gives null for
			// an entry of another type; both cases end in the NotFound exception.
			if ( oParams == null )
			{
				throw new InterfaceParamException( InterfaceParamException.ENumberError.NotFound ,
					string.Format( "Environment Id:{0} does not have interface parameters" , oEnvironment.Id ) );
			}

			return oParams;
		}

		public CEnvInterfaceParameterValues GetEnvParams( int iIdEnvironment )
		{
			CEnvInterfaceParameterValues oParams =
				m_htEnvParameters[ iIdEnvironment ] as CEnvInterfaceParameterValues;
			if ( oParams == null )
			{
				throw new InterfaceParamException( InterfaceParamException.ENumberError.NotFound ,
					string.Format( "Environment Id:{0} does not have interface parameters" , iIdEnvironment ) );
			}

			return oParams;
		}

		public CEnvInterfaceParameterValues GetCurrentEnvParams()
		{
			// Uses the environment the catalogue reports as current, and throws the same NotFound
			// exception when no value set is stored for it.
			return this.GetEnvParams( m_htAllEnvs.GetCurrentEnv() );
		}

		public CEnvInterfaceParameterValues[] GetAllEnvParams()
		{
			// Copying into a SortedList orders the entries by key, so the array runs by ascending
			// environment ID. The array is new, but the value objects in it are shared.
			SortedList htSorted = new SortedList( m_htEnvParameters );
			CEnvInterfaceParameterValues[] oAllValues =
				new CEnvInterfaceParameterValues[ htSorted.Count ];
			htSorted.Values.CopyTo( oAllValues , 0 );
			return oAllValues;
		}

		#endregion
		
		#region Param flags

		public void AddParamFlags( CInterfaceParameterFlags oFlags )
		{
			// Keyed by the parameter's ID. Hashtable.Add throws ArgumentException when flags for
			// that ID already exist, and then Parent is not set.
			m_htParamFlags.Add( oFlags.Param.Id , oFlags );

			oFlags.Parent = this;
		}

		public bool HasParamFlags( CInterfaceParam oParam )
		{
			return m_htParamFlags.ContainsKey( oParam.Id );
		}

		public CInterfaceParameterFlags GetParamFlags( CInterfaceParam oParam )
		{
			CInterfaceParameterFlags oFlags =
				m_htParamFlags[ oParam.Id ] as CInterfaceParameterFlags;
			if ( oFlags == null )
			{
				throw new InterfaceParamException( InterfaceParamException.ENumberError.ParamFlagNotFound ,
					string.Format( "Interface parameter {0} does not have CommonToAllEnvs flag" , oParam.ParamName ) );
			}

			return oFlags;
		}

		public CInterfaceParameterFlags[] GetAllParamFlags()
		{
			SortedList htSorted = new SortedList( m_htParamFlags );
			CInterfaceParameterFlags[] oAllFlags =
				new CInterfaceParameterFlags[ htSorted.Count ];
			htSorted.Values.CopyTo( oAllFlags , 0 );
			return oAllFlags;
		}

		#endregion

		#region Methods for entity managers

		public void FillMissingFlags()
		{
			// Sorting the catalogue by key adds flags in ascending parameter ID order. Each new
			// flag takes this object's interface ID and the parameter's CommonToAllEnvsDefault.
			// Parameters that already have flags keep them as they are.
			SortedList htSortedAllParams = new SortedList( m_htAllParams );

			foreach ( CInterfaceParam oParam in htSortedAllParams.Values )
			{
				if ( !this.HasParamFlags( oParam ) )
				{
					this.AddParamFlags( new CInterfaceParameterFlags(
						IdInterface ,
						oParam ,
						oParam.CommonToAllEnvsDefault ) );
				}
			}
		}

		#endregion
	}
}
