/*
 * Carries a UiPath start strategy name, target robot ids, robot count and input arguments
 * together.
 */
namespace PrireNor.Interop.Rpa.UiPath.Models
{
    public class UiPathStrategy
    {
        public string Strategy { get; set; }

        public int[] RobotIds { get; set; }

        public int NoOfRobots { get; set; }

        public string InputsArguments { get; set; }
    }
}
