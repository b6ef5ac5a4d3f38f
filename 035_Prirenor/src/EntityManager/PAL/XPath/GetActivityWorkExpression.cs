/*
 * Computes an activity's completion as a whole-number percentage for XPath callers. With checklist
 * items, the percentage is the share of resolved items; without items, it is the activity's own
 * Progress value. A missing activity or an unset progress gives 0.
 */
using System;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.Plans.Model;
using System.Linq;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
	public class GetActivityWorkExpression : AbstractXPathExpression
	{
		private Guid _activityId;

		public GetActivityWorkExpression(Guid activityId)
		{
			_activityId = activityId;
		}

		public override object eval()
		{
			var work = 0;

			var activity = GlobalLazyComponentForLegacyCode<IPlanManager>.Service.GetActivity(_activityId);

			if (activity != null)
			{
				if (activity.Items.Count > 0)
				{
					// Multiplying before the integer division keeps precision and truncates the
					// result. Example: 2 of 3 items resolved gives 200 / 3 = 66.
					work = (activity.Items.Count(i => i.Resolved)*100)/activity.Items.Count;
				}
				else
				{
					if(activity.Progress.HasValue)
					{
						work = activity.Progress.Value;
					}

				}
			}

			return work;
		}

	}
}
