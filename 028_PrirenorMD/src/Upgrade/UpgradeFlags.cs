/*
 * Four boolean switches for an upgrade run, each false unless a caller sets it.
 */
namespace Prirenor.MD.Upgrade
{
    public class UpgradeFlags
    {
        public bool SkipValidations { get; set; }

        public bool AllowUpgradeFrom10_7 { get; set; }

        public bool ResaveAllRules { get; set; }

        public bool ShowValidationsAlert { get; set; }
    }
}
