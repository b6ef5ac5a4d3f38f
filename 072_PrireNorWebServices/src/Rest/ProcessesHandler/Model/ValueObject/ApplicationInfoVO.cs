namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that represents an application
    /// </summary>
    public class ApplicationInfoVO
    {
        /// <summary>
        /// Default constructor leaves Id at zero and the strings null.
        /// </summary>
        private int _id;
        private string _appName;
        /// <summary>
        /// SpriteUrl and SpritePosititon are passed through unchanged as strings; no format is
        /// checked.
        /// </summary>
        private string _spriteUrl;
        private string _spritePosititon;

        /// <summary>
        /// Id of the application
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Name of the application
        /// </summary>
        public string AppName
        {
            get
            {
                return _appName;
            }
            set
            {
                _appName = value;
            }
        }

        /// <summary>
        /// Sprite Url
        /// </summary>
        public string SpriteUrl
        {
            get
            {
                return _spriteUrl;
            }
            set
            {
                _spriteUrl = value;
            }
        }

        /// <summary>
        /// Sprite Posititon for images
        /// </summary>
        public string SpritePosititon
        {
            get
            {
                return _spritePosititon;
            }
            set
            {
                _spritePosititon = value;
            }
        }

        /// <summary>
        /// Constructor without params
        /// </summary>
        public ApplicationInfoVO()
        {
        }

        /// <summary>
        /// Constructor with params
        /// </summary>
        public ApplicationInfoVO(int id, string appName, string spriteUrl, string spritePosititon)
        {
            // Fields are assigned directly, so no setter logic runs.
            _id = id;
            _appName = appName;
            _spriteUrl = spriteUrl;
            _spritePosititon = spritePosititon;
        }
    }
}
