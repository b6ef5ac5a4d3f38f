namespace Prirenor.Cloud.Catalog.Common.Cloning
{
    /// <summary>
    /// Defines the level of cloning of a concrete item
    /// <list type="bullet">
    /// <item>
    /// <description>Children: the item will be cloned along with all its childrens</description>
    /// </item>
    /// <item>
    /// <description>
    /// DeployOnParent: only applies to the first item in the operation.
    /// The cloned item will be in the root of the workspace where it is deployed
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// OnlyInput: the input is just a reference from the item being cloned
    /// (child references included)
    /// </description>
    /// </item>
    /// </list>
    /// </summary>
    public enum CloneLevel
    {
        /// <summary>
        /// Enum values are implicit, so Children is 0, DeployOnParent 1 and OnlyInput 2; inserting
        /// or reordering members shifts any value stored or sent as an integer.
        /// </summary>
        Children,
        DeployOnParent,
        OnlyInput
    }
}
