// Stand-in for the Microsoft Visio primary interop assembly: the enumerations the modeler uses (Visio's values).
namespace Microsoft.Office.Interop.Visio
{
    /// <summary>
    /// Each enumeration declares only some of Visio's members; the interop assembly defines many
    /// more.
    /// </summary>
    public enum VisUnitCodes : short { visNumber = 32, visPoints = 50, visMillimeters = 71 }
    public enum VisSectionIndices : short { visSectionObject = 1 }
    public enum VisRowIndices : short { visRowXFormOut = 1, visRowXForm1D = 4 }
    public enum VisCellIndices : short { visXFormPinX = 0, vis1DBeginX = 0, vis12DBeginX = 0, vis1DEndX = 2, vis12DEndX = 2 }
    public enum VisUniqueIDArgs : short { visGetGUID = 0, visGetOrMakeGUID = 1, visDeleteGUID = 2 }
    public enum VisOpenSaveArgs : short { visOpenRO = 2, visOpenDocked = 4, visOpenRW = 32, visOpenHidden = 64, visSaveAsWS = 1 }
    public enum VisFromParts : short { visFromBegin = 9, visBegin = 9, visFromEnd = 12, visEnd = 12 }
    public enum VisCellValueType : short { visConstant = 0 }
    public enum VisSelectMode : short { visSelModeSkipSuper = 256 }
    public enum VisSelectionTypes : short { visSelTypeEmpty = 0, visSelTypeSingle = 2 }
    public enum VisSelectArgs : short { visSelect = 2 }
    public enum VisContainerFlags { visContainerFlagsExcludeElements = 2 }
}
