/*
 * Stores and reads MFA verification records in the BAMFAVERIFICATIONS table. Every method follows
 * one pattern: create a provider from the default database configuration, bind named parameters,
 * run one SQL statement, wrap any ProviderException in a DataAccessException, and dispose the
 * provider in finally. Updates are keyed by idVerification, and lookups and deletes go by the
 * owner's guidUser or by a username and domain pair. ConstructMFAVerification turns each returned
 * row back into an MFAVerification. Nothing is cached, so each call opens and releases its own
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Defs;
using PrireNor.Log.ExceptionManagement.DA;

namespace PrireNor.Authentication.Authenticator.MFA.DA
{
	public class MFAVerificationDA : IMFAVerificationDA
	{
		/// <summary>
		/// Adds one row with all ten columns set from the verification.
		/// </summary>
		public void InsertMFAVerification(MFAVerification verification)
		{
			IDataProvider dataProvider = null;
			StringBuilder stringBuilder = new StringBuilder("INSERT INTO BAMFAVERIFICATIONS (idVerification, code, timeStampUtc, validUntilUtc, wasUsed, verificationFrom, verificationTo, userName, domain, guidUser) ");
			stringBuilder.Append("VALUES (@idVerification, @code, @timeStampUtc, @validUntilUtc, @wasUsed, @verificationFrom, @verificationTo, @userName, @domain, @guidUser)");
			try
			{
				dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				dataProvider.AddParameter("@idVerification", EDataType.Decimal, 0, verification.Id);
				// Null strings and a null GuidUser are bound as DBNull.Value, so the column stores
				// SQL NULL. The casts to object are needed because DBNull does not convert to
				// string, so the two ?? operands need a common type.
				dataProvider.AddParameter("@code", EDataType.VarChar, 256, verification.Code ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@timeStampUtc", EDataType.BigInt, 0, verification.TimeStampUTC);
				dataProvider.AddParameter("@validUntilUtc", EDataType.BigInt, 0, verification.ValidUntilUTC);
				// The boolean is stored as an integer, true as 1 and false as 0, and
				// ConstructMFAVerification turns it back with Convert.ToBoolean.
				dataProvider.AddParameter("@wasUsed", EDataType.Int, 0, Convert.ToInt32(verification.WasUSed));
				dataProvider.AddParameter("@verificationFrom", EDataType.VarChar, 256, verification.VerificationFrom ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@verificationTo", EDataType.VarChar, 256, verification.VerificationTo ?? ((object)DBNull.Value));
				// The sizes cap the text parameters: 256 for code and the from/to values, 100 for
				// user name, 25 for domain.
				dataProvider.AddParameter("@userName", EDataType.VarChar, 100, verification.Username ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@domain", EDataType.VarChar, 25, verification.Domain ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@guidUser", EDataType.Decimal, 0, verification.GuidUser ?? ((object)DBNull.Value));
				dataProvider.RunQuery(stringBuilder.ToString());
			}
			catch (ProviderException ex)
			{
				// Only ProviderException is wrapped, with its message and as the inner exception.
				// Other exceptions pass through unchanged.
				throw new DataAccessException(BaseApplicationException.ENumberError.cArchetypeDA_AddArchetype, ex.Message, ex);
			}
			finally
			{
				// dataProvider stays null if createDataProvider throws, hence the check before
				// Dispose.
				if (dataProvider != null)
				{
					dataProvider.Dispose();
				}
			}
		}

		/// <summary>
		/// Rewrites every column except idVerification on the row whose idVerification matches. If
		/// none matches, no row changes and this method raises nothing.
		/// </summary>
		public void UpdateMFAVerification(MFAVerification verification)
		{
			IDataProvider dataProvider = null;
			StringBuilder stringBuilder = new StringBuilder("UPDATE BAMFAVERIFICATIONS set code = @code, timeStampUtc = @timeStampUtc, ");
			stringBuilder.Append("validUntilUtc = @validUntilUtc, wasUsed = @wasUsed, verificationFrom = @verificationFrom, ");
			stringBuilder.Append("verificationTo = @verificationTo, userName = @userName, domain = @domain, guidUser = @guidUser ");
			stringBuilder.Append("WHERE idVerification = @idVerification");
			try
			{
				dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				dataProvider.AddParameter("@idVerification", EDataType.Decimal, 0, verification.Id);
				dataProvider.AddParameter("@code", EDataType.VarChar, 256, verification.Code ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@timeStampUtc", EDataType.BigInt, 0, verification.TimeStampUTC);
				dataProvider.AddParameter("@validUntilUtc", EDataType.BigInt, 0, verification.ValidUntilUTC);
				dataProvider.AddParameter("@wasUsed", EDataType.Int, 0, Convert.ToInt32(verification.WasUSed));
				dataProvider.AddParameter("@verificationFrom", EDataType.VarChar, 256, verification.VerificationFrom ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@verificationTo", EDataType.VarChar, 256, verification.VerificationTo ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@userName", EDataType.VarChar, 100, verification.Username ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@domain", EDataType.VarChar, 25, verification.Domain ?? ((object)DBNull.Value));
				dataProvider.AddParameter("@guidUser", EDataType.Decimal, 0, verification.GuidUser ?? ((object)DBNull.Value));
				dataProvider.RunQuery(stringBuilder.ToString());
			}
			catch (ProviderException ex)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.cArchetypeDA_AddArchetype, ex.Message, ex);
			}
			finally
			{
				if (dataProvider != null)
				{
					dataProvider.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns all rows owned by the user GUID, or null rather than an empty list when there
		/// are none. Callers must check for null, unlike with the username overload, which returns
		/// an empty list.
		/// </summary>
		public List<MFAVerification> GetMFAVerificationsByUser(Guid guidUser)
		{
			List<MFAVerification> list = new List<MFAVerification>();
			IDataProvider dataProvider = null;
			string sql = "SELECT * FROM BAMFAVERIFICATIONS WHERE guidUser = @guidUser";
			try
			{
				dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// The Guid is bound with the Decimal type code, the same way InsertMFAVerification
				// binds guidUser.
				dataProvider.AddParameter("@guidUser", EDataType.Decimal, 0, guidUser);
				// RunQuery fills a DataSet, and the table is fetched by the same name passed as
				// its second argument.
				DataTable dataTable = dataProvider.RunQuery(sql, "BAMFAVERIFICATIONS").Tables["BAMFAVERIFICATIONS"];
				if (dataTable.Rows.Count > 0)
				{
					// Each row becomes an MFAVerification through ConstructMFAVerification, and
					// the list created above is replaced.
					list = dataTable.Rows.Cast<DataRow>().Select(delegate(DataRow row)
					{
						MFAVerification result = ConstructMFAVerification(row);
						return result;
					}).ToList();
					return list;
				}
				return null;
			}
			catch (ProviderException ex)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.cArchetypeDA_AddArchetype, ex.Message, ex);
			}
			finally
			{
				if (dataProvider != null)
				{
					dataProvider.Dispose();
				}
			}
		}

		/// <summary>
		/// Looks up rows by username and domain, and returns an empty list when nothing matches.
		/// </summary>
		public List<MFAVerification> GetMFAVerificationsByUser(string username, string domain)
		{
			List<MFAVerification> list = new List<MFAVerification>();
			IDataProvider dataProvider = null;
			string sql = "SELECT * FROM BAMFAVERIFICATIONS WHERE username = @username and domain = @domain";
			try
			{
				dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// Parameters are bound only when both values are non-empty. Otherwise the query
				// still runs with @username and @domain unbound.
				if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(domain))
				{
					dataProvider.AddParameter("@username", EDataType.VarChar, 100, username);
					dataProvider.AddParameter("@domain", EDataType.VarChar, 25, domain);
				}
				DataTable dataTable = dataProvider.RunQuery(sql, "BAMFAVERIFICATIONS").Tables["BAMFAVERIFICATIONS"];
				if (dataTable.Rows.Count > 0)
				{
					return dataTable.Rows.Cast<DataRow>().Select(delegate(DataRow row)
					{
						MFAVerification result = ConstructMFAVerification(row);
						return result;
					}).ToList();
				}
				return list;
			}
			catch (ProviderException ex)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.cArchetypeDA_AddArchetype, ex.Message, ex);
			}
			finally
			{
				if (dataProvider != null)
				{
					dataProvider.Dispose();
				}
			}
		}
		/// <summary>
		/// Removes every verification row owned by the given user GUID. Zero matching rows is not
		/// an error.
		/// </summary>
		public void DeleteMFAVerificationByUser(System.Guid guidUser)
		{
			Prirenor.DA.IDataProvider dataProvider = null;
			string sql = "DELETE FROM BAMFAVERIFICATIONS WHERE guidUser = @guidUser";
			try
			{
				dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
				dataProvider.AddParameter("@guidUser", Prirenor.DA.Defs.EDataType.Decimal, 0, guidUser);
				dataProvider.RunQuery(sql);
			}
			catch (Prirenor.DA.Exceptions.ProviderException ex)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.cArchetypeDA_AddArchetype, ex.Message, ex);
			}
			finally
			{
				if (dataProvider != null)
				{
					dataProvider.Dispose();
				}
			}
		}

		/// <summary>
		/// Deletes by username and domain only when both are non-empty. Otherwise no statement runs
		/// and the method returns without doing anything.
		/// </summary>
		public void DeleteMFAVerificationByUser(string username, string domain)
		{
			Prirenor.DA.IDataProvider dataProvider = null;
			string sql = "DELETE FROM BAMFAVERIFICATIONS WHERE username = @username and domain = @domain";
			try
			{
				dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
				if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(domain))
				{
					dataProvider.AddParameter("@username", Prirenor.DA.Defs.EDataType.VarChar, 100, username);
					dataProvider.AddParameter("@domain", Prirenor.DA.Defs.EDataType.VarChar, 25, domain);
					dataProvider.RunQuery(sql);
				}
			}
			catch (Prirenor.DA.Exceptions.ProviderException ex)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.cArchetypeDA_AddArchetype, ex.Message, ex);
			}
			finally
			{
				if (dataProvider != null)
				{
					dataProvider.Dispose();
				}
			}
		}

		/// <summary>
		/// Maps one row to an MFAVerification. idVerification is parsed from its text form, the two
		/// time columns become long values and wasUsed becomes a bool. Nullable text columns are
		/// read through NullToString with an empty-string fallback, and guidUser through
		/// NullToNullableGuid.
		/// </summary>
		private static MFAVerification ConstructMFAVerification(DataRow dataRow)
		{
			// Guid.Parse throws FormatException when the stored id text is not a GUID.
			return new MFAVerification
			{
				Id = Guid.Parse(dataRow["idVerification"].ToString()),
				Code = UtilCommons.NullToString(dataRow["code"], ""),
				TimeStampUTC = Convert.ToInt64(dataRow["timeStampUtc"]),
				ValidUntilUTC = Convert.ToInt64(dataRow["validUntilUTC"]),
				WasUSed = Convert.ToBoolean(dataRow["wasUsed"]),
				VerificationFrom = UtilCommons.NullToString(dataRow["verificationFrom"], ""),
				VerificationTo = UtilCommons.NullToString(dataRow["verificationTo"], ""),
				Username = UtilCommons.NullToString(dataRow["userName"], ""),
				Domain = UtilCommons.NullToString(dataRow["domain"], ""),
				GuidUser = UtilCommons.NullToNullableGuid(dataRow["guidUser"])
			};
		}
	}
}
