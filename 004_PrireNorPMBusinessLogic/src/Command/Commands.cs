using System;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// This enum defines the special commands that the framework can handle related to the renderer
    /// </summary>
    public enum CommandType
    {
        /// <summary>Adds a diagram</summary>
        AddDiagram,
        /// <summary>Adds a element</summary>
        AddElement,
        /// <summary>Attaches an event</summary>
        AttachEvent,
        /// <summary>Change the properties of connector</summary>
        ChangeConnector,
        /// <summary>Change the properties of diagram</summary>
        ChangeDiagramProperties,
        /// <summary>Change the color of element</summary>
        ChangeElementColor,
        /// <summary>Change the font of element</summary>
        ChangeElementFont,
        /// <summary>Change the location of element</summary>
        ChangeElementLocation,
        /// <summary>Change the properties of element</summary>
        ChangeElementProperties,
        /// <summary>Change the size of element</summary>
        ChangeElementSize,
        /// <summary>Change the element type</summary>
        ChangeElementType,
        /// <summary>Cut elements</summary>
        CutElements,
        /// <summary>Paste elements</summary>
        PasteElements,
        /// <summary>Refactor elements</summary>
        RefactorElements,
        /// <summary>Remove a diagram</summary>
        RemoveDiagram,
        /// <summary>Remove a element</summary>
        RemoveElement,
        /// <summary>Replace a element's text</summary>
        ReplaceElementText,
        /// <summary>Replace a element's text after the spell check</summary>
        ReplaceElementTextSpell,
        /// <summary>Translate element's in a diagram</summary>
        TranslateElements,
        /// <summary>Changes visibility in the images border </summary>
        ChangeImageBorderVisible,
        /// <summary>Allows execute many commands at once </summary>
        CollectionCommand,

        // Added: the commands the diagram browser and the properties panel of PrireNor.PM.UI.Controls name.
        DeleteElement,
        ElementPropertiesChanged,
        GeneralPropertiesChanged,
        AddHandleDiagramCommand,
        AddSubprocessCommand,
        AutoArrangeDiagramCommand,
        ClearAutoArrangeDiagramCommand,
        ConnectItemDiagramCommand,
        CutSubprocessCommand,
        DisconnectItemDiagramCommand,
        MoveDiagramRootDownCommand,
        MoveDiagramRootUpCommand,
        MoveDiagramSubprocessDownCommand,
        MoveDiagramSubprocessUpCommand,
        MoveSubprocessDownCommand,
        MoveSubprocessUpCommand,
        MoveTerminateCommand,
        RemoveHandleDiagramCommand,
        RenameElementCommand,
        SelectDiagramCommand,
        SetPresentationAction,
    }

    /// <summary>
    /// This interface defines the operations that every command must implement
    /// </summary>
    public interface ICommand: IDisposable
    {
        /// <summary>
        /// Gets or sets whether the command is added to the undo list.
        /// </summary>
        bool AddToUndoList { get; set; }
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        bool Execute();

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        /// <returns></returns>
        bool Undo();
    }
}
