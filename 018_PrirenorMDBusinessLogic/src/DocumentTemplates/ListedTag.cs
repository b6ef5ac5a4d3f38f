/*
 * Table-style tag that inherits all construction and matching behavior from TabledTag.
 */
namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class ListedTag : TabledTag
    {
        public ListedTag(string tagName, ITag[] partsNames) : base(tagName, partsNames)
        {
        }
    }
}
