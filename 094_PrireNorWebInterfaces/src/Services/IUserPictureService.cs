using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.Services
{
    /// <summary>
    /// Defines the service for getting user picture images 
    /// </summary>
    public interface IUserPictureService
    {
        /// <summary>
        /// Gets the user picture.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>A picture with user image information</returns>
        PictureVO GetUserPicture(int idUser, int width, int height, bool square);

        /// <summary>
        /// Gets the picture from an attribute
        /// </summary>
        /// <param name="guidEnt">Entity GUID to retrieve value from</param>
        /// <param name="surrogateKeyValue">Entity instance surrogate key</param>
        /// <param name="xpath">attribute xpath to to retrieve value from</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        PictureVO GetPicture(System.Guid guidEnt, int surrogateKeyValue, string xpath, int width, int height, long? idScope = null, string contextXPath = "");
    }
}
