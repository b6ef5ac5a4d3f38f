using PrireNor.Authentication;

namespace PrireNor.Web.Services.Rest.UserDelegateHandler.Util
{
  /// <summary>
  /// Implements assembly and disassembly methods for value objects pattern.
  /// </summary>
  public class HandlerVOAssembler
  {
    /// <summary>
    /// The credential is kept as given and is not read anywhere in this class.
    /// </summary>
    CCredential _credential;

    /// <summary>
    /// Initilize a new instance of the <see cref="HandlerVOAssembler"/> class.
    /// </summary>
    /// <param name="credential">Credential to this instance.</param>
    public HandlerVOAssembler(CCredential credential)
    {
      // Set attributes.
      _credential = credential;
    }
  }
}
