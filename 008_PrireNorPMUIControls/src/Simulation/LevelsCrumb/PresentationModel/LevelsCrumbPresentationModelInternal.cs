/*
 * Internal state of the levels crumb: visibility, the active scenario, four level button states,
 * and the level text and help. The JsonProperty names give the camel-case keys used when the model
 * is serialized. Json.NET serializes PublicModel and IsVisible under their C# names.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel
{
    public class LevelsCrumbPresentationModelInternal : IPresentationModelInternal<LevelsCrumbPresentationModel>
    {
        #region IPresentationModelInternal Members

        /// <summary>
        /// The level properties have private setters, so these four instances are the only ones
        /// ever assigned, and they are never null after construction.
        /// </summary>
        public LevelsCrumbPresentationModelInternal()
        {
            this.Level1 = new LevelButtonState();
            this.Level2 = new LevelButtonState();
            this.Level3 = new LevelButtonState();
            this.Level4 = new LevelButtonState();
        }

        public LevelsCrumbPresentationModel PublicModel { get; set; }

        public bool IsVisible { get; set; }

        [JsonProperty(PropertyName = "activeScenario")]
        public string ActiveScenario { get; set; }

        [JsonProperty(PropertyName = "level1")]
        public LevelButtonState Level1 { get; private set; }

        [JsonProperty(PropertyName = "level2")]
        public LevelButtonState Level2 { get; private set; }

        [JsonProperty(PropertyName = "level3")]
        public LevelButtonState Level3 { get; private set; }

        [JsonProperty(PropertyName = "level4")]
        public LevelButtonState Level4 { get; private set; }

        [JsonProperty(PropertyName = "levelText")]
        public string LevelText { get; set; }

        [JsonProperty(PropertyName = "levelHelp")]
        public string LevelHelp { get; set; }

        #endregion
    }
}
