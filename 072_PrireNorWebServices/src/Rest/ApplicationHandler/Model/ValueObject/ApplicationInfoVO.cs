/*
 * Holds one application's id, display name and sprite image data in mutable properties over
 * private fields, with no checks. The process tree builder uses these objects as dictionary keys,
 * and since Equals and GetHashCode are not overridden, two objects with equal values are distinct
 * keys.
 */
namespace PrireNor.Web.Services.Rest.ApplicationHandler.Model.ValueObject
{
    #region Namespaces

    using System;

    #endregion 

    /// <summary>
    /// Value object that contains information of an application
    /// </summary>
    public class ApplicationInfoVO
    {
        #region Internal Member

        private int _id;
        private String _appName;
        private String _spriteUrl;
        private String _spritePosititon;


        #endregion 

        #region Properties

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public String AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }

        public String SpriteUrl
        {
            get { return _spriteUrl; }
            set { _spriteUrl = value; }
        }

        public String SpritePosititon
        {
            get { return _spritePosititon; }
            set { _spritePosititon = value; }
        }

        #endregion 

        #region Constructor
        
        public ApplicationInfoVO()
        {
        }

        /// <summary>
        /// Assigns each field through its property and passes nulls through unchanged. The tree
        /// builder calls it with the application's id and name plus "imagen.png" and "0px 0px".
        /// </summary>
        public ApplicationInfoVO(int id, String appName, String spriteUrl, String spritePosititon)
        {
            Id = id;
            AppName = appName;
            SpriteUrl = spriteUrl;
            SpritePosititon = spritePosititon;
        }

        #endregion
    }
}
