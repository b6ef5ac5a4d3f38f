using System;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.BusinessLogic.CollaborationMode
{
    /// <summary>
    /// Kind of shared model file a collaboration file event is about.
    /// </summary>
    public enum CollaborationFileType
    {
        ModelInfo,
        DiagramLock,
        Diagram,
        Attribute,
        AttributeOrder,
        CustomArtifactType,
        UserInfo,
        HeaderFooterImage,
        HeaderFooterSymbol,
        DiagramImage,
        AttributeBlob,
        Comment,
        Participants,
        Pallettes
    }

    /// <summary>
    /// Tells what happened to which shared model file.
    /// </summary>
    public class CollaborationFileEventArgs : System.EventArgs
    {
        public CollaborationFileEventArgs(string fileName, CollaborationFileType fileType, FileEventType eventType)
        {
            FileName = fileName;
            FileType = fileType;
            EventType = eventType;
        }

        public string FileName { get; private set; }

        public CollaborationFileType FileType { get; private set; }

        public FileEventType EventType { get; private set; }
    }
}

namespace PrireNor.PM.BusinessLogic.CollaborationMode
{
    /// <summary>
    /// A call without arguments, marshalled to the UI thread by the collaboration manager.
    /// </summary>
    public delegate void EmptyMethodDelegate();

    /// <summary>
    /// A call with one argument, marshalled to the UI thread by the collaboration manager.
    /// </summary>
    public delegate void ArgumentsDelegate<T>(T arguments);
}
