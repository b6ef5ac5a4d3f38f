/*
 * Lists the checklist items of a plan activity as a JSON array for XPath evaluation. The activity
 * is fetched from the plan manager on each eval. Each item becomes an object with "guid", "name"
 * and "resolved", and a missing activity gives an empty array.
 */
using System;
using PrireNor.PAL.XPath;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Interfaces.Plans.Model;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
	public class ActivityItemsExpression : AbstractXPathExpression
	{
		private Guid _activityId;

		public ActivityItemsExpression(Guid activityId)
		{
			_activityId = activityId;
		}
		public override object eval()
		{
			var activityItems = new JSONArray();
			
			var activity = GlobalLazyComponentForLegacyCode<IPlanManager>.Service.GetActivity(_activityId);

			if(activity != null)
			{
				string guid;
				JSONObject item;

				foreach (ActivityItem activityItem in activity.Items)
				{
					// The guid is newly generated on every eval, so it does not identify the item
					// across calls.
					guid = System.Guid.NewGuid().ToString();

					item = new JSONObject();

					item.put("guid", guid);
					item.put("name", activityItem.Name);
					item.put("resolved", activityItem.Resolved);

					activityItems.Add(item);
				}
			}

			return activityItems;
		}

	}
}
