namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Kinds of artifact named in a flow element's "artifactType" runtime value; compared by name.
    /// </summary>
    internal enum ArtifactType
    {
        Association
    }
}
