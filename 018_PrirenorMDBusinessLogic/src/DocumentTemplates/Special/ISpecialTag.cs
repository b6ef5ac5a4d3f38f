namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Special
{
    /// <summary>
    /// Define all members for a special tag. The template receives this kind of object to retrieve a new value
    /// </summary>
    public interface ISpecialTag : ITag
    {
        /// <summary>
        /// Creates the value.
        /// </summary>
        IValue CreateValue();
    }
}
