/*
 * Reads a user's roles and skills. Each method creates its own provider, joins the entity table to
 * its user link table on the entity id, filters on the user and returns the DataTable named after
 * the entity. ProviderException is rethrown unchanged, and Dispose only sets a flag.
 */
using System;
using System.Text;
using System.Data;
using Prirenor.DA.Defs;
using Prirenor.DA;
using PrireNor.Defs;

namespace PrireNor.Organization.DA
{
	public class CUserDA : IDisposable
	{
		#region Constructor
		private bool disposed = false;

		public CUserDA() 
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns idRole and roleName, one row per USERROLE link of the user.
		/// </summary>
		public DataTable getRoles(int iUserId)
		{
			try{
				IDataProvider oDataProvider=UtilServer.CreateDataProvider();

				StringBuilder oSQL=new StringBuilder(@" SELECT ROLE.idRole, ROLE.roleName ");
				oSQL.Append(" FROM ROLE, USERROLE ");
				oSQL.Append(" WHERE ROLE.idRole =  USERROLE.idRole ");
				oSQL.Append(" AND USERROLE.idUser = @iUserId");
				oDataProvider.AddParameter("@iUserId",EDataType.Int,4,iUserId);

				return oDataProvider.RunQuery(oSQL.ToString(),"ROLE").Tables["ROLE"];
			}
			catch(Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns idSkill and skillName, one row per USERSKILL link of the user.
		/// </summary>
		public DataTable getSkills(int iUserId)
		{
			try{
				IDataProvider oDataProvider=UtilServer.CreateDataProvider();

				StringBuilder oSQL=new StringBuilder(@" SELECT SKILL.idSkill, SKILL.skillName ");
				oSQL.Append(" FROM SKILL, USERSKILL ");
				oSQL.Append(" WHERE SKILL.idSkill =  USERSKILL.idSkill ");
				oSQL.Append(" AND USERSKILL.idUser = @iUserId");
				oDataProvider.AddParameter("@iUserId",EDataType.Int,4,iUserId);

				return oDataProvider.RunQuery(oSQL.ToString(),"SKILL").Tables["SKILL"];
			}
			catch(Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose() {
			if(!this.disposed) {
				this.disposed = true;
			}
		}

		#endregion

	}
}
