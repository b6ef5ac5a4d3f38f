using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a checkpoint
    /// </summary>
    public class CheckpointAction : ScopeAction
    {
        /// <summary>
        /// Empty contructor
        /// </summary>
        public CheckpointAction()
        {

        }

        /// <summary>
        /// Overrides the checkpoint properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            base.AddJSONValues(ref valuesobject);
            // Lets readers of the JSON tell checkpoints apart. ActionHash files these under
            // "checkpointaction".
            valuesobject.put("ischeckpoint", true);
        }
    }
}
