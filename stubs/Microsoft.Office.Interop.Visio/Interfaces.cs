// Stand-in for the Microsoft Visio primary interop assembly (Microsoft.Office.Interop.Visio).
// Only the interfaces and members the modeler's Visio import/export calls, with the PIA's signatures; there
// is no Visio here: the program reaches Visio through Marshal.GetActiveObject("Visio.Application"), which
// fails without it, so nothing ever implements these interfaces. Visio's indexed properties (Cells["PinX"],
// ResultInt[units, round], ...) are given as an indexer object plus the PIA's get_/set_ accessor methods.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Visio
{
    /// <summary>
    /// The interop assembly's Application carries a coclass attribute, so new Application() starts
    /// Visio there; this interface has none, so that expression does not compile against this stub.
    /// </summary>
    public interface Application
    {
        Application Application { get; }
        Document ActiveDocument { get; }
        Page ActivePage { get; }
        string Version { get; }
        short AlertResponse { get; set; }
        Documents Documents { get; }
        int Language { get; }
        bool Visible { get; set; }
        void Quit();
    }

    public interface Documents : IEnumerable
    {
        short Count { get; }
        Document this[object index] { get; }
        Document Add(string fileName);
        Document OpenEx(string fileName, short flags);
    }

    public interface Document
    {
        Application Application { get; }
        string Name { get; }
        string FullName { get; }
        Pages Pages { get; }
        Masters Masters { get; }
        void Close();
        void SaveAsEx(string fileName, short saveFlags);
    }

    public interface Pages : IEnumerable
    {
        short Count { get; }
        Page this[object index] { get; }
        Page Add();
    }

    public interface Page
    {
        Application Application { get; }
        string Name { get; set; }
        string NameU { get; set; }
        Shape PageSheet { get; }
        Shapes Shapes { get; }
        Selection CreateSelection(VisSelectionTypes selType, VisSelectMode iterationMode, object data);
        Shape Drop(object objectToDrop, double xPos, double yPos);
        Shape DropContainer(object objectToDrop, object targetShapes);
        Shape DropIntoList(object objectToDrop, Shape targetList, int position);
    }

    public interface Shapes : IEnumerable
    {
        short Count { get; }
        Shape this[object index] { get; }
        Shape get_ItemFromID(int nID);
    }

    /// <summary>Indexed property Shape.Cells[name].</summary>
    public interface ShapeCells
    {
        Cell this[string localeSpecificCellName] { get; }
    }

    /// <summary>Indexed property Shape.CellsSRC[section, row, column].</summary>
    public interface ShapeCellsSRC
    {
        Cell this[short section, short row, short column] { get; }
    }

    /// <summary>Indexed property Shape.CellExists[name, fExistsLocally].</summary>
    public interface ShapeCellExists
    {
        short this[string localeSpecificCellName, short fExistsLocally] { get; }
    }

    /// <summary>Indexed property Shape.UniqueID[flags].</summary>
    public interface ShapeUniqueID
    {
        string this[short flags] { get; }
    }

    /// <summary>
    /// The interop interfaces declare many more members than these; only the listed ones can be
    /// called against this stub.
    /// </summary>
    public interface Shape
    {
        Application Application { get; }
        int ID { get; }
        string Name { get; set; }
        string NameU { get; set; }
        string Text { get; set; }
        short Type { get; }
        Master Master { get; }
        Shape ContainingShape { get; }
        ContainerProperties ContainerProperties { get; }
        Connects Connects { get; }
        Connects FromConnects { get; }
        Shapes Shapes { get; }
        ShapeCells Cells { get; }
        ShapeCellsSRC CellsSRC { get; }
        ShapeCellExists CellExists { get; }
        ShapeUniqueID UniqueID { get; }
        Cell get_Cells(string localeSpecificCellName);
        Cell get_CellsSRC(short section, short row, short column);
        short get_CellExists(string localeSpecificCellName, short fExistsLocally);
        string get_UniqueID(short flags);
        void Delete();
    }

    public interface ContainerProperties
    {
        Array GetMemberShapes(int flags);
    }

    public interface Masters : IEnumerable
    {
        short Count { get; }
        Master this[object index] { get; }
        MastersItemU ItemU { get; }
        Master get_ItemU(object nameUIDOrIndex);
        void GetNames(out Array localeSpecificNameArray);
    }

    /// <summary>Indexed property Masters.ItemU[name].</summary>
    public interface MastersItemU
    {
        Master this[object nameUIDOrIndex] { get; }
    }

    public interface Master
    {
        string Name { get; set; }
        string NameU { get; set; }
    }

    /// <summary>Indexed property Cell.ResultInt[units, fRound].</summary>
    public interface CellResultInt
    {
        int this[object unitsNameOrCode, short fRound] { get; set; }
    }

    public interface Cell
    {
        string Formula { get; set; }
        string FormulaU { get; set; }
        string FormulaForceU { get; set; }
        string Name { get; }
        Shape Shape { get; }
        double ResultIU { get; set; }
        string ResultStr(object unitsNameOrCode);
        CellResultInt ResultInt { get; }
        int get_ResultInt(object unitsNameOrCode, short fRound);
        void set_ResultFromInt(object unitsNameOrCode, int value);
        double get_Result(object unitsNameOrCode);
        void set_Result(object unitsNameOrCode, double value);
        void GlueTo(Cell cellObject);
    }

    public interface Selection : IEnumerable
    {
        int Count { get; }
        Shape this[int index] { get; }
        Shape DrawRegion(double tolerance, short flags, object resultsMaster, object flagsLegacy, object reserved);
        void Move(double dx, double dy, object unitsNameOrCode);
        void Select(Shape sheetObject, short selectAction);
    }

    public interface Connects : IEnumerable
    {
        short Count { get; }
        Connect this[short index] { get; }
    }

    public interface Connect
    {
        Shape FromSheet { get; }
        Shape ToSheet { get; }
        Cell FromCell { get; }
        Cell ToCell { get; }
        short FromPart { get; }
        short ToPart { get; }
    }
}
