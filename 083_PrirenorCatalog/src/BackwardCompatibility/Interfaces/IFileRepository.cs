namespace Prirenor.Catalog.BackwardCompatibility.Interfaces
{
    /// <summary>
    /// The schema repository read from the definition file (FileDefinitionRepository); callers
    /// use it as an IRepository.
    /// </summary>
    public interface IFileRepository : IRepository
    {
    }
}
