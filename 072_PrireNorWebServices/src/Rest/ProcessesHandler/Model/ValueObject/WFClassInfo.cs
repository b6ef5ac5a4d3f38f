/*
 * Holds the display and offline settings for one workflow class: id, name, description, render
 * version and two offline flags. The parameterless constructor leaves every field at its default,
 * while the six-argument one sets all six through the properties.
 */
namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    public class WFClassInfo
    {
        private int _idWfClass;
        private string _displayName;
        private string _description;
        /// <summary>
        /// RenderVersion is an int the class never checks; an unset instance reports 0.
        /// </summary>
        private int _renderVersion;
        private bool _hasOfflineForm;
        /// <summary>
        /// ForceOffline and HasOfflineForm are stored independently, so nothing here stops
        /// ForceOffline being true while HasOfflineForm is false.
        /// </summary>
        private bool _forceOffline;

        public int IdWFClass
        {
            get
            {
                return _idWfClass;
            }
            set
            {
                _idWfClass = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        public int RenderVersion
        {
            get
            {
                return _renderVersion;
            }
            set
            {
                _renderVersion = value;
            }
        }
        public bool HasOfflineForm
        {
            get
            {
                return _hasOfflineForm;
            }
            set
            {
                _hasOfflineForm = value;
            }
        }
        public bool ForceOffline
        {
            get
            {
                return _forceOffline;
            }
            set
            {
                _forceOffline = value;
            }
        }

        public WFClassInfo()
        { }

        public WFClassInfo(int idWfClass, string displayName, string description, int renderVersion,
                           bool hasOfflineForm, bool forceOffline)
        {
            IdWFClass = idWfClass;
            DisplayName = displayName;
            Description = description;
            RenderVersion = renderVersion;
            HasOfflineForm = hasOfflineForm;
            ForceOffline = forceOffline;
        }
    }
}
