namespace PrireNor.BL.Item
{
    /// <summary>
    /// The session user as the workflow pages create it (072's handlers, <see cref="CBLFactoryBase"/>).
    /// </summary>
    public class CUserWFBiz : PrireNor.BL.User.CUser
    {
    }
}
