/*
 * Provides the functions that rules can call: six fixed built-in functions plus the library
 * functions from BPValueObjectDA. The combined list is cached under prefix "LBLRUL" and key
 * "FunctionsList". The Functions property reads the cache and, on a miss, rebuilds the list under
 * a lock through GetFunctionsWithoutCache. getFunction searches that list, and if the id is absent
 * it drops the cache entry and searches a freshly built list once more.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata.Cache;
using DataType = Prirenor.Interfaces.Rules.RuleDataType;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies
{
	internal class FunctionManager : IFunctionManager
	{
		private readonly ICacheManager _cacheManager;
		/// <summary>
		/// Built at most once per instance, on first use, because the Lazy is created in
		/// thread-safe mode (the true argument).
		/// </summary>
		private readonly Lazy<ReadOnlyCollection<FunctionManagerVO>> _defaultFunctions =
			new Lazy<ReadOnlyCollection<FunctionManagerVO>>(BuildDefaultFunctions, true);
		/// <summary>
		/// Prefix and key that Functions reads and adds under, and that getFunction removes, so the
		/// three uses must stay on the same pair.
		/// </summary>
		public const string LIBRARYRULE = "LBLRUL";
		public const string FUNCTIONS = "FunctionsList";

		/// <summary>
		/// Per-instance lock that only guards the cache refill in Functions.
		/// </summary>
		readonly object LockObject = new Object();

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionManager"/> class.
		/// </summary>
		/// <param name="cacheManager">The cache manager.</param>
		public FunctionManager(ICacheManager cacheManager)
		{
			_cacheManager = cacheManager;
		}

		/// <summary>
		/// Sum, multiply, substract and divide each take two Double arguments, named argument1 and
		/// argument2, and return Double. currentDate and currentDateTime take no arguments and
		/// return DateTime. Every default is built with isLibraryFunction false.
		/// </summary>
		private static ReadOnlyCollection<FunctionManagerVO> BuildDefaultFunctions()
		{
			var functionsList = new List<FunctionManagerVO>();
			FunctionManagerVO function;

			#region SUM
			var sumArgumentList = new List<ArgumentManagerVO>();
			var sumArgument1 = new ArgumentManagerVO("argument1", DataType.Double);
			sumArgumentList.Add(sumArgument1);

			var sumArgument2 = new ArgumentManagerVO("argument2", DataType.Double);
			sumArgumentList.Add(sumArgument2);

			// The empty display name is not what the value object gets, because
			// BuildFunctionManagerVO passes the name "sum" in both name positions.
			function = BuildFunctionManagerVO(new Guid("5174ED87-93F5-4398-9A2B-B79A64765E86"), "sum", "", DataType.Double, sumArgumentList, false);
			functionsList.Add(function);
			#endregion

			#region MULTIPLY
			var multiplyArgumentList = new List<ArgumentManagerVO>();
			var multiplyArgument1 = new ArgumentManagerVO("argument1", DataType.Double);
			multiplyArgumentList.Add(multiplyArgument1);

			var multiplyArgument2 = new ArgumentManagerVO("argument2", DataType.Double);
			multiplyArgumentList.Add(multiplyArgument2);

			function = BuildFunctionManagerVO(new Guid("33519141-BD79-4ED7-A6B0-DBB4217B0940"), "multiply", "", DataType.Double, multiplyArgumentList, false);
			functionsList.Add(function);
			#endregion

			#region SUBSTRACT
			var substractArgumentList = new List<ArgumentManagerVO>();
			var substractArgument1 = new ArgumentManagerVO("argument1", DataType.Double);
			substractArgumentList.Add(substractArgument1);

			var substractArgument2 = new ArgumentManagerVO("argument2", DataType.Double);
			substractArgumentList.Add(substractArgument2);

			function = BuildFunctionManagerVO(new Guid("0E2CD48D-D018-42BB-9B01-827064F1A79A"), "substract", "", DataType.Double, substractArgumentList, false);
			functionsList.Add(function);
			#endregion

			#region DIVIDE
			var divideArgumentList = new List<ArgumentManagerVO>();
			var divideArgument1 = new ArgumentManagerVO("argument1", DataType.Double);
			divideArgumentList.Add(divideArgument1);

			var divideArgument2 = new ArgumentManagerVO("argument2", DataType.Double);
			divideArgumentList.Add(divideArgument2);

			function = BuildFunctionManagerVO(new Guid("BF918CB7-48C2-4AE8-BA75-B70DF33E23E6"), "divide", "", DataType.Double, divideArgumentList, false);
			functionsList.Add(function);
			#endregion

			#region CURRENTDATE
			var currentDateArgumentList = new List<ArgumentManagerVO>();

			function = BuildFunctionManagerVO(new Guid("87A7713C-1651-46F0-AF29-A7A7C2B00955"), "currentDate", "", DataType.DateTime, currentDateArgumentList, false);
			functionsList.Add(function);
			#endregion

			#region CURRENTDATETIME
			var currentDateTimeArgumentList = new List<ArgumentManagerVO>();

			function = BuildFunctionManagerVO(new Guid("7CFE8F2E-E3FC-45CD-B91E-24B88D306A7C"), "currentDateTime", "", DataType.DateTime, currentDateTimeArgumentList, false);

			functionsList.Add(function);
			#endregion

			return functionsList.AsReadOnly();
		}

		#region Implementation of IFunctionManager

		/// <summary>
		/// Obtain Function List
		/// </summary>
		/// <returns>Function collection</returns>
		public ReadOnlyCollection<FunctionManagerVO> getFunctions()
		{
			// Copies the cached collection into a new list, so callers get a collection separate
			// from the one held in the cache.
			return Functions.ToList().AsReadOnly(); 
			}

		public ReadOnlyCollection<FunctionManagerVO> GetFunctionsWithoutCache()
		{
			// Defaults come first and library functions second, so a scan by id reaches a default
			// before a library function that has the same id.
			var functions = new List<FunctionManagerVO>(_defaultFunctions.Value);
			// The library part may itself come from the "RUL" cache in BPValueObjectDA, so
			// rebuilding this list does not by itself reload rules from metadata.
			functions.AddRange(BPValueObjectDA.getLibraryFunctions());
			return functions.AsReadOnly();
		}

		/// <summary>
		/// Obtain Function
		/// </summary>
		/// <param name="guid">Id of the rule</param>
		/// <returns>FunctionManagerVO</returns>
		public FunctionManagerVO getFunction(Guid guid)
		{
			// Linear scan of the cached list. The cache is filled on first access if it is empty.
			foreach (var function in Functions)
			{
				if (function.Id.Equals(guid))
				{
					return function;
				}
			}
			
			// On a miss, removing the entry makes the next Functions access rebuild the list.
			// FirstOrDefault then gives the default value if the id is still not found.
			_cacheManager.Remove(LIBRARYRULE, FUNCTIONS);
            return Functions.FirstOrDefault(x => x.Id.Equals(guid));
		}

		#endregion

		private ReadOnlyCollection<FunctionManagerVO> Functions
		{
			get
			{
				// Fast path without the lock. The lock is only taken when the cache has no list.
				var result = _cacheManager.GetData<ReadOnlyCollection<FunctionManagerVO>>(LIBRARYRULE, FUNCTIONS);
				if (result == null)
				{
					lock (LockObject)
					{
						// Read again inside the lock so that a list added by another thread while
						// this one waited is reused instead of built and added again.
						result = _cacheManager.GetData<ReadOnlyCollection<FunctionManagerVO>>(LIBRARYRULE, FUNCTIONS);
						if (result == null)
						{
							result = GetFunctionsWithoutCache();
							_cacheManager.Add(LIBRARYRULE, FUNCTIONS, result);
						}
					}
				}

				return result;

			}
		}

		private static FunctionManagerVO BuildFunctionManagerVO(Guid guid, string name, string displayName, DataType dataType, List<ArgumentManagerVO> arguments, bool isLibraryFunction)
		{
			return new FunctionManagerVO(guid, name, name, dataType, arguments, isLibraryFunction);
		}

		private static string GetDisplayName(string name, string displayName)
		{
			string result = displayName.Length > 0 ? displayName :  name;
			
			return result;
		}
	}
}
