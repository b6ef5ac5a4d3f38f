using System.Xml.XPath;

namespace PrireNor.WorkPortal.Util
{
  /// <summary>
  /// Common functions
  /// </summary>
  public class WPQueryUtil
  {
    public WPQueryUtil()
    {
    }
  }
}
