/*
 * Two flags that state whether data may be viewed and whether it may be modified. The only
 * constructor sets both flags.
 */
namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class PermissionInfo
    {
        public bool canViewData { get; set; }
        public bool canModify { get; set; }

        public PermissionInfo(bool canViewData, bool canModify)
        {
            this.canViewData = canViewData;
            this.canModify = canModify;
        }
    }
}
