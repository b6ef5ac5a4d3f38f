// Stand-in for Aspose.Email.Clients.SecurityOptions (Aspose.Email is not served by any registry).
namespace Aspose.Email.Clients
{
    public enum SecurityOptions
    {
        None,
        SSLExplicit,
        SSLImplicit,
        Auto,
    }
}
