/*
 * Report model holding level-of-service items; its list starts empty rather than null.
 */
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class LevelOfServiceModel : IModel
    {
        public LevelOfServiceModel()
        {
            Items = new List<LevelOfServiceItem>();
        }

        public List<LevelOfServiceItem> Items { get; set; }
    }
}
