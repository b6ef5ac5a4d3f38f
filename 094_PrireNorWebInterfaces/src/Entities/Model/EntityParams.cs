/*
 * Carries entity display parameters: surrogate key, xpath, entity guid text, and a size whose
 * width and height never drop below 50.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class EntityParams
    {
        private const int MinWidth = 50;
        private const int MinHeight = 50;

        public int SurrogateKey { get; set; }
        public string Xpath { get; set; }
        public string GuidEntity { get; set; }
        private int _width;
        public int Width
        {
            get { return _width; }
            // Assigning 30 stores 50, while assigning 80 stores 80.
            set { _width = value < MinWidth ? MinWidth : value; }
        }
        private int _height;
        public int Height
        {
            get { return _height; }
            set { _height = value < MinHeight ? MinHeight : value; }
        }

        /// <summary>
        /// Sets both sizes to 50 directly, because a field's default of zero would bypass the
        /// setters' clamping. Being private, it cannot be called with new from outside.
        /// </summary>
        private EntityParams()
        {
            _width = MinWidth;
            _height = MinHeight;
        }
    }
}
