/*
 * Declares the few Excel COM interfaces needed to create a workbook, add and name worksheets,
 * write and style cell ranges, and save the file. Each interface carries Excel's interface Guid
 * and TypeIdentifier, so the runtime treats it as the same type as Excel's own declaration, and
 * each member carries the DispId Excel knows it by. Control runs from Workbooks.Add to a Workbook,
 * whose Worksheets collection adds or indexes sheets. A sheet yields Range objects through
 * get_Range, and a Range exposes Font, Interior and Borders for styling and Value for data.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// Dispatch-only interface: every call is resolved through IDispatch by its DispId, so the
    /// DispIds here, not member order, must match Excel.
    /// </summary>
    [Guid("00020855-0000-0000-C000-000000000046"), TypeIdentifier, ComImport, DefaultMember("_Default"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Borders : IEnumerable
    {
        /// <summary>
        /// Typed as object because the value crosses as a VARIANT; Excel packs colours with red in
        /// the low byte, so pure red is 255 and pure blue 16711680.
        /// </summary>
        object Color
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(99), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
            // [In] only: the value goes to Excel and nothing is written back through the
            // parameter.
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(99), MethodImpl(MethodImplOptions.PreserveSig)]
            set;
        }
    }

    /// <summary>
    /// Color uses DispId 99 here, as in Borders and Interior; each interface has its own dispatch
    /// table, so the shared number does not clash.
    /// </summary>
    [TypeIdentifier, ComImport, Guid("0002084D-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Font
    {
        /// <summary>
        /// A VARIANT boolean; setting true makes the text of every cell in the range bold.
        /// </summary>
        object Bold
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(96), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(96), MethodImpl(MethodImplOptions.PreserveSig)]
            set;
        }

        object Color
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(99), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(99), MethodImpl(MethodImplOptions.PreserveSig)]
            set;
        }
    }

    /// <summary>
    /// Fill of the cells, reached through Range.Interior.
    /// </summary>
    [ComImport, Guid("00020870-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Interior
    {
        object Color
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(99), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(99), MethodImpl(MethodImplOptions.PreserveSig)]
            set;
        }
    }

    /// <summary>
    /// Reached through _Worksheet.get_Range or through Cells and EntireColumn on another Range;
    /// each property returns a separate COM object.
    /// </summary>
    [Guid("00020846-0000-0000-C000-000000000046"), TypeIdentifier, ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// On a column range it resizes the columns to fit their contents; the VARIANT result is
        /// rarely needed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(237), MethodImpl(MethodImplOptions.PreserveSig)]
        object AutoFit();

        Borders Borders
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(435), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        Range Cells
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(238), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        /// <summary>
        /// Widens the range to whole columns, so B2:C5 becomes B:C, which is the usual target for
        /// AutoFit.
        /// </summary>
        Range EntireColumn
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(246), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        Font Font
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(146), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        Interior Interior
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(129), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        /// <summary>
        /// IndexerName gives this indexer the COM name Value, DispId 6; the optional argument picks
        /// the value data type and is left out for plain reads and writes.
        /// </summary>
        [IndexerName("Value")]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RangeValueDataType]
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(6), MethodImpl(MethodImplOptions.PreserveSig)]
            get;
            [param: In, Optional, MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(6)]
            set;
        }
    }

    /// <summary>
    /// A workbook's sheet collection: new sheets come from Add, existing ones through the indexer
    /// by 1-based position or by name.
    /// </summary>
    [Guid("000208D7-0000-0000-C000-000000000046"), ComImport, TypeIdentifier]
    public interface Sheets : IEnumerable
    {
        /// <summary>
        /// LCIDConversion(4) makes the runtime insert the locale ID as the fifth unmanaged
        /// argument, after Type. The new sheet comes back as an untyped IDispatch object and needs
        /// a cast (typed dynamic, as embedded interop types give it).
        /// </summary>
        [LCIDConversion(4), DispId(181)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        dynamic Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Before,
                   [In, Optional, MarshalAs(UnmanagedType.Struct)] object After,
                   [In, Optional, MarshalAs(UnmanagedType.Struct)] object Count,
                   [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type);

        int Count
        {
            [DispId(118)]
            get;
        }

        /// <summary>
        /// DispId 170 is Item; the sheet comes back as IDispatch, typed dynamic, so members bind at
        /// run time.
        /// </summary>
        dynamic this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(170)]
            get;
        }

        /// <summary>
        /// DispId -4 is the standard enumerator id; the custom marshaler wraps Excel's IEnumVARIANT
        /// as an IEnumerator so foreach works.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 0 is the standard default-member id; SpecialName marks this as a property
        /// accessor rather than a plain method.
        /// </summary>
        [SpecialName, DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get__Default([In, MarshalAs(UnmanagedType.Struct)] object Index);
    }

    /// <summary>
    /// Entry point for creating workbooks.
    /// </summary>
    [TypeIdentifier, ComImport, Guid("000208DB-0000-0000-C000-000000000046"), DefaultMember("_Default")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// LCIDConversion(1) inserts the locale after Template; leaving Template out creates a
        /// blank workbook.
        /// </summary>
        [LCIDConversion(1), DispId(181)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Template);
    }

    /// <summary>
    /// The TypeIdentifier scope and name tie this enum to Excel's own XlSaveAsAccessMode, so the
    /// numeric values must stay as they are.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlSaveAsAccessMode")]
    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3,
        /// <summary>
        /// Value SaveAs sends when AccessMode is omitted.
        /// </summary>
        xlNoChange = 1,
        xlShared = 2
    }

    [Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface _Workbook
    {
        Sheets Worksheets
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(494)]
            get;
        }

        /// <summary>
        /// LCIDConversion(12) places the locale after all twelve parameters; AccessMode is the only
        /// typed one, and every omitted VARIANT argument leaves Excel's own default in place.
        /// </summary>
        [DispId(1925), LCIDConversion(12)]
        void SaveAs([In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object FileFormat,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object CreateBackup,
                    [In, Optional, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object ConflictResolution,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextCodepage,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextVisualLayout,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local);
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System;

    // Embedded interop declarations of the workbook and worksheet, with only the members
    // ExcelWriter calls; the Guids are Excel's and must not change.
    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Workbook : _Workbook
    {
    }

    /// <summary>
    /// Shares its Guid with Worksheet, which only derives from it.
    /// </summary>
    [ComImport, Guid("000208D8-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _Worksheet
    {
        string Name
        {
            [DispId(110)]
            get;
            [DispId(110)]
            set;
        }

        /// <summary>
        /// Cell1 may be a single address or a whole range; get_Range("A1", "C3") gives the same
        /// cells as get_Range("A1:C3").
        /// </summary>
        [DispId(197)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Range get_Range([In, MarshalAs(UnmanagedType.Struct)] object Cell1, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cell2);
    }

    [ComImport, Guid("000208D8-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Worksheet : _Worksheet
    {
    }
}
