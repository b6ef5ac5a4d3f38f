/*
 * Describes one business process entry for a listing: workflow id, name, path, a count, favorite
 * status, icon and sprite data for display, and its category as both a string and a Guid id. Every
 * member is a get/set over a field or an auto-property. There is no constructor, so each value
 * starts at its CLR default and callers must fill whatever the listing needs.
 */
using System;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that contains the information of a business process
    /// </summary>
    public class ProcessInfo
    {
        private int _idWorkFlow;
        private string _name;
        private string _path;
        /// <summary>
        /// Count is stored as given; this class neither computes nor validates it.
        /// </summary>
        private int _count;
        private bool _isFavorite;
        private string _icon;
        /// <summary>
        /// Category holds a string while CategoryId holds a Guid, and nothing here keeps the two in
        /// step.
        /// </summary>
        private string _category;
        /// <summary>
        /// The workflow class GUID is kept as a string, so no format check happens on assignment.
        /// </summary>
        private string _guidWFClass;
        private string _spriteUrl;
        private string _spritePosititon;
        /// <summary>
        /// GuidFavorite is a string and IsFavorite is a separate bool; neither is derived from the
        /// other.
        /// </summary>
        private string _guidFavorite;

        /// <summary>
        /// Id work flow
        /// </summary>
        public int IdWorkFlow
        {
            get
            {
                return _idWorkFlow;
            }
            set
            {
                _idWorkFlow = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
            }
        }

        public bool IsFavorite
        {
            get
            {
                return _isFavorite;
            }
            set
            {
                _isFavorite = value;
            }
        }

        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Gets or sets the category identifier.
        /// </summary>
        /// <value>The category identifier.</value>
        public Guid CategoryId { get; set; }

        /// <summary>
        /// Kendo sprite Url
        /// </summary>
        public string SpriteUrl
        {
            get { return _spriteUrl; }
            set { _spriteUrl = value; }
        }

        /// <summary>
        /// Kendo sprite Posititon for images
        /// </summary>
        public string SpritePosititon
        {
            get { return _spritePosititon; }
            set { _spritePosititon = value; }
        }

        public string GuidWFClass
        {
            get { return _guidWFClass; }
            set { _guidWFClass = value; }
        }

        public string GuidFavorite
        {
            get
            {
                return _guidFavorite;
            }
            set
            {
                _guidFavorite = value;
            }
        }
    }
}
