/*
 * Loads the workspace's shallow rules through a shared cache and turns the ones of function type
 * into FunctionManagerVO entries. The RulesByWorkspace getter reads the cache first, under prefix
 * "RUL" and key "RuleListByWorkspace". On a miss, LoadShallowRulesByWorkspace takes a static lock,
 * checks the cache again, then asks the metadata manager for the rules whose parent is the
 * workspace id and stores that list. getLibraryFunctions filters those rules and builds one value
 * object per function rule.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Workspace;
using IMetadataManager = Prirenor.Metadata.Interfaces.IMetadataManager;
using RuleType = Prirenor.Metadata.RuleType;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies
{
	/// <summary>
    /// Value object data access
    /// </summary>
    internal class BPValueObjectDA
	{
		#region Fields
		/// <summary>
		/// Lock object
		/// </summary>
		private static object lockObject2 = new object();
	    /// <summary>
	    /// Cache prefix used by both the lock-free read in RulesByWorkspace and the read and add in
	    /// LoadShallowRulesByWorkspace, so a change here must keep all three lookups on the same
	    /// prefix and key.
	    /// </summary>
	    const string CachePrefixRULE = "RUL";

	    /// <summary>
		/// Gets the business rules by workspace.
		/// </summary>
		/// <value>
		/// The business rules by workspace.
		/// </value>
		static IReadOnlyCollection<ShallowRule> RulesByWorkspace
		{
			get
			{
				var result = ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service.GetData<List<ShallowRule>>(CachePrefixRULE, "RuleListByWorkspace");
				if (result == null)
				{
					result = LoadShallowRulesByWorkspace();
				}

				return result;
			}
		}

		private static List<ShallowRule> LoadShallowRulesByWorkspace()
		{
		    List<ShallowRule> result;
			lock (lockObject2)
			{
				// Checked again inside the lock so that a thread that waited while another thread
				// filled the cache reuses that list instead of loading and adding a second one.
				result = ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service.GetData<List<ShallowRule>>(CachePrefixRULE, "RuleListByWorkspace");
				if (result == null)
				{
				    // The workspace id comes from the metadata manager, which is handed the cache
				    // manager, and is then used as the parent id for the rule lookup.
				    var id = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetWorkspaceId(ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service);

					result = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByParentId<ShallowRule>(id);
					ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service.Add(CachePrefixRULE, "RuleListByWorkspace", result);
				}
			}
		    return result;
		}
		#endregion
		
		#region Get library functions
		/// <summary>
		/// Gets the library functions.
		/// </summary>
		/// <returns>All library functions</returns>
		public static List<FunctionManagerVO> getLibraryFunctions()
		{
			List<FunctionManagerVO> functionsList = new List<FunctionManagerVO>();

			foreach (var rule in RulesByWorkspace.Where(rule => rule.RuleType == RuleType.Function))
			{
				var functionId = rule.Id.Value;
				var catalogName = rule.CatalogName;
				var displayName = rule.DisplayName;
				var returnType = rule.ReturnType;
				var argumentList = new List<ArgumentManagerVO>();
				// Parameters named exactly "Me" are left out of the argument list; the string
				// comparison is case-sensitive, so a parameter named "me" is kept.
				foreach (var param in rule.Params.FindAll(param => !param.Name.Equals("Me")))
				{
					var argument = new ArgumentManagerVO(param.Name, param.Description, param.Type, param.Order);
					argumentList.Add(argument);
				}

				// The final true flags these entries as library functions, unlike the built-in
				// defaults in FunctionManager, which pass false.
				var function = new FunctionManagerVO(functionId, catalogName, displayName, returnType, argumentList, true);
				functionsList.Add(function);

			}

			return functionsList;
		}
		#endregion
	}
}
