/*
 * Tracks long-running operations as rows in BAOPERATION. A caller starts one, which inserts a row
 * in progress at 0% and stores the generated idOperation on the returned object, then updates it
 * by passing that same object back, which rewrites every column of its row. Loads return the
 * newest matching row (highest idOperation) or, when none matches, a placeholder with id 0 and
 * Finished state. Each query opens its own data provider from UtilServer and wraps any failure in
 * an ApplicationException that keeps the original as inner exception.
 */
namespace PrireNor.Web.Services.Rest.OperationHandler.Facade
{
	using System;
	using System.Data;

	using PrireNor.Authentication.Service;

	using Prirenor.DA;
	using Prirenor.DA.AppTablesSchema;
	using Prirenor.DA.Defs;

	using PrireNor.Web.Interfaces.Operations;
	using PrireNor.Web.Interfaces.Operations.Model;

	using Prirenor.Injection.Attributes;

	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class OperationFacade : IOperationFacade
	{
		readonly IAuthenticationService _authentication;

		public OperationFacade(IAuthenticationService authentication)
		{
			_authentication = authentication;
		}

		public Operation LoadById(int id)
		{
			// There is no requested type to fall back on here, so an id with no row yields a
			// placeholder whose OpType is Area.
			return LoadOperationVO(QueryOperationById(id), OperationType.Area);
		}

		public Operation LoadByType(OperationType opType)
		{
			return LoadOperationVO(QueryOperationByOpType(opType), opType);
		}

		public Operation LoadByTypeAndEntity(OperationType opType, string entity)
		{
			// The entity filter is a LIKE on the result text for "%Entity-" + entity + "%", so
			// entity "Order" matches any result containing "Entity-Order" anywhere.
			return LoadOperationVO(QueryOperationByOpType(opType, entity), opType);
		}

		public Operation StartOperationStatus(Defs.ICredential credential, OperationType opType)
		{
			var oper = new Operation
						{
							IdUser = credential.UserId,
							OpType = opType,
							State = OperationStatus.InProgress,
							Percentage = 0,
							Result = string.Empty,
							CreationDate = DateTime.Now,
							ModifiedDate = DateTime.Now
						};

			// IdOperation stays at its default until the insert returns the identity value;
			// UpdateOperationStatus later locates the row by this id.
			oper.IdOperation = SaveOperation(oper);

			return oper;
		}

		public int UpdateOperationStatus(Operation operation, OperationStatus status, int percentage, string result)
		{
			// The passed object is changed in place before the database write, so if the update
			// throws, the caller's object already holds the new values while the row does not.
			operation.State = status;
			operation.Percentage = percentage;
			operation.Result = result;
			operation.ModifiedDate = DateTime.Now;

			// Returns the operation's own id, not a count of affected rows.
			return UpdateOperationById(operation);
		}

		public void FinishAllOperationsInProcess()
		{
			UpdateAllOperationsInProcessStatus();
		}

		/// <summary>
		/// Sets every operation that is not yet finished to the finished state (2).
		/// </summary>
		void UpdateAllOperationsInProcessStatus()
		{
			try
			{
				string SQLOper = "UPDATE baoperation SET state = 2 WHERE state <> 2";
				
				// Open with database
				IDataProvider oDB = Defs.UtilServer.CreateDataProvider();
				// One unparameterised statement that changes every unfinished row, whoever started
				// it.
				oDB.RunQuery(SQLOper);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not find the specified operation id", ex);
			}
		}

		static Operation LoadOperationVO(DataTable baOperation, OperationType opType)
		{
			// Only the first row is read; the id query matches on the key and the type queries
			// limit themselves to one row.
			if (baOperation.Rows.Count > 0)
			{
				var row = baOperation.Rows[0];

				// Convert.ToString turns a DBNull result into an empty string, while the DateTime
				// casts need both date columns to hold values.
				var op = new Operation
						{
							IdOperation = Convert.ToInt32(row["idOperation"]),
							IdUser = Convert.ToInt32(row["idUser"]),
							OpType = (OperationType)Convert.ToInt32(row["opType"]),
							State = (OperationStatus)Convert.ToInt32(row["state"]),
							Percentage = Convert.ToInt32(row["percentage"]),
							Result = Convert.ToString(row["result"]),
							CreationDate = (DateTime)row["creationDate"],
							ModifiedDate = (DateTime)row["modifiedDate"]
						};

				return op;
			}
			// An IdOperation of 0 marks "nothing found"; Finished state lets callers treat the
			// missing operation as not running.
			var result = new Operation
						{
							IdOperation = 0,
							OpType = opType,
							State = OperationStatus.Finished,
							Percentage = 0
						};

			return result;
		}

		private DataTable QueryOperationByOpType(OperationType operationType, string entity = null)
		{
			try
			{
				string entityQuery = entity == null ? "opType = @opType" : "opType = @opType and result like @entity";
				string SQLOper;
				IDataProvider oDB = Defs.UtilServer.CreateDataProvider();
				// Oracle has no TOP, so the ordered query is wrapped and ROWNUM <= 1 is applied
				// outside it, which keeps the newest row rather than an arbitrary one.
				if (oDB.ProviderType == EProviderType.Oracle)
				{
					SQLOper = "SELECT * FROM (SELECT * FROM BAOPERATION WHERE " + entityQuery + " ORDER BY idOperation DESC) WHERE ROWNUM <= 1 ";
				}
				else
				{
					SQLOper = "SELECT TOP 1 * FROM BAOPERATION WHERE " + entityQuery + " ORDER BY idOperation DESC";
				}

				oDB.AddParameter("@opType", EDataType.Int, 0, (int)operationType);
				// @entity is added only when the clause built above refers to it, so the parameter
				// list always matches the SQL text.
				if (entity != null)
				{
					oDB.AddParameter("@entity", EDataType.VarChar, 0, "%Entity-" + entity + "%");
				}

				return oDB.RunQuery(SQLOper, "Operation").Tables[0];
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not find the specified operation type", ex);
			}
		}

		DataTable QueryOperationById(int id)
		{
			try
			{
				string SQLOper = "SELECT * FROM BAOPERATION WHERE idOperation = @id";


				// Open with database
				IDataProvider oDB = PrireNor.Defs.UtilServer.CreateDataProvider();

				oDB.AddParameter("@id", EDataType.Int, 0, id);

				return oDB.RunQuery(SQLOper, "Operation").Tables[0];
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not find the specified operation id", ex);
			}
		}

		int SaveOperation(Operation operation)
		{
			try
			{
				const string sqlOper = @"INSERT INTO BAOPERATION (idUser, opType, state, percentage, result, creationDate, modifiedDate) VALUES (@idUser, @opType, @state, @percentage, @result, @creationDate, @modifiedDate)";
				

				// Open with database
				var db = Defs.UtilServer.CreateDataProvider();

				SetParameters(operation, db);

				// The table and key column tell the provider which identity value to return for
				// the new row.
				return db.RunInsertIdentity(sqlOper, new AppTableIdentity("BAOPERATION", "idOperation"));
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not save the operation", ex);
			}
		}

		int UpdateOperationById(Operation operation)
		{
			try
			{
				const string sqlOper = "UPDATE BAOPERATION SET idUser = @idUser, opType = @opType, state = @state, percentage = @percentage, result = @result, creationDate = @creationDate, modifiedDate = @modifiedDate " +
									   " WHERE idOperation = @idOperation";


				// Open with database
				IDataProvider oDB = PrireNor.Defs.UtilServer.CreateDataProvider();

				SetParameters(operation, oDB);
				// SetParameters writes every column, including creationDate, so the object must
				// carry the values loaded or set at start, or they are overwritten.
				oDB.AddParameter("@idOperation", EDataType.Int, 0, operation.IdOperation);

				oDB.RunQuery(sqlOper);

				return operation.IdOperation;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not find the specified operation type", ex);
			}
		}

		private static void SetParameters(Operation operation, IDataProvider oDB)
		{
			oDB.AddParameter("@idUser", EDataType.Int, 0, operation.IdUser);
			oDB.AddParameter("@opType", EDataType.Int, 0, (int)operation.OpType);
			oDB.AddParameter("@state", EDataType.Int, 0, (int)operation.State);
			oDB.AddParameter("@percentage", EDataType.Int, 0, operation.Percentage);
			// Result is sent as text with size 4000; the two dates use size 8.
			oDB.AddParameter("@result", EDataType.Text, 4000, operation.Result);
			oDB.AddParameter("@creationDate", EDataType.DateTime, 8, operation.CreationDate);
			oDB.AddParameter("@modifiedDate", EDataType.DateTime, 8, operation.ModifiedDate);
		}
	}
}
