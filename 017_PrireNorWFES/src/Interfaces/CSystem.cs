/*
 * Holds a system's numeric id, name and display name as plain read-write properties over private
 * fields, with no validation and no defaults beyond the language's own.
 */
namespace PrireNor.WFES.Interfaces
{
    public class CSystem
    {
        private int iId;
        private string sName;
        private string sDisplayName;

        public int Id
        {
            get { return iId; }
            set { iId = value; }
        }

        public string Name
        {
            get { return sName; }
            set { sName = value; }
        }

        public string DisplayName
        {
            get { return sDisplayName; }
            set { sDisplayName = value; }
        }
    }
}
