/*
 * Declares an empty public class that has no members.
 */
namespace PrireNor.Render.JQuery.Metadata
{
    public class XMLUtil
    {

    }
}
