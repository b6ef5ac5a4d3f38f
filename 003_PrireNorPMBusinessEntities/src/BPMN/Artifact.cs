using System;
using ActivityType = PrireNor.PM.BusinessEntities.BPMN20.ActivityType;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x artifact.
    /// </summary>
    [Serializable]
    public abstract class Artifact : GraphicalElement
    {
        public abstract ArtifactType ArtifactType { get; }
    }

    /// <summary>
    /// Artifacts of the modeler beyond the BPMN ones (formatted text, header, image).
    /// </summary>
    [Serializable]
    public abstract class PrireNorArtifact : Artifact
    {
    }

    public enum ArtifactType
    {
        DataObject,
        Group,
        Annotation,
        FormattedText,
        Header,
        Image,
        Custom
    }

    [Serializable]
    public struct ActivityDescriptor
    {
        public ActivityType Type;
        public TaskType TaskType;
        public SubProcessType SubProcessType;
    }
}
