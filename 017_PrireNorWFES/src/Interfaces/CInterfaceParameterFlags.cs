/*
 * Holds the flag, for one interface and one catalogue parameter, that says whether the parameter's
 * value is common to all environments. It also keeps a link back to the owning
 * CEnvInterfaceParameters, which AddParamFlags sets.
 */
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Summary description for CInterfaceParameterFlags.
	/// </summary>
	public class CInterfaceParameterFlags
	{
		#region Instance members

		private CInterfaceParam m_oParam;

		public CInterfaceParam Param
		{
			get{ return m_oParam; }
		}

		private int m_iIdInterface = -1;

		public int IdInterface
		{
			get{ return m_iIdInterface; }
			set
			{
				// Writes only when the new ID differs from the current one; setting the same value
				// leaves the field as it is.
				if ( m_iIdInterface != value )
				{
					m_iIdInterface = value;
				}
			}
		}

		private int m_iIdEnvParamIntFlags;
		
		public int IdEnvParamIntFlags
		{
			get{ return m_iIdEnvParamIntFlags; }
		}
		
		private bool m_bCommonToAllEnvs;
		
		public bool CommonToAllEnvs
		{
			get{ return m_bCommonToAllEnvs; }
			set{ m_bCommonToAllEnvs = value; }
		}

		private bool m_bChanged;
		
		private CEnvInterfaceParameters m_oParent;
		
		public CEnvInterfaceParameters Parent
		{
			get{ return m_oParent; }
			set{ m_oParent = value; }
		}

		#endregion

		#region Constructors

		public CInterfaceParameterFlags( int iIdInterface , CInterfaceParam oParam ,
			int iIdEnvParamIntFlags , bool bCommonToAllEnvs )
		{
			m_oParam = oParam;
			m_iIdInterface = iIdInterface;
			m_iIdEnvParamIntFlags = iIdEnvParamIntFlags;
			m_bCommonToAllEnvs = bCommonToAllEnvs;
			// The changed marker starts true whenever the flag record ID is 0 or below. This
			// always holds for the three-argument constructor, because it passes -1.
			m_bChanged = ( m_iIdEnvParamIntFlags <= 0 );
		}

		public CInterfaceParameterFlags( int iIdInterface , CInterfaceParam oParam ,
			bool bCommonToAllEnvs )
			: this( iIdInterface , oParam , -1 , bCommonToAllEnvs )
		{
		}

		#endregion
	}
}
