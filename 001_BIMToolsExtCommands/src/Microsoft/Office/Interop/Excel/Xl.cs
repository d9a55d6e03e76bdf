/*
 * Declares a minimal set of Excel COM types in this assembly: the Range, Sheets and Workbooks
 * interfaces and four enumerations. [TypeIdentifier] with the Excel GUIDs lets the runtime treat
 * these local declarations as equivalent to the real Excel types, so no separate interop assembly
 * has to be loaded. Only the members this program calls are declared; each _VtblGap method stands
 * for interface slots that are skipped, so the declared members keep their true slot positions.
 * Members keep their DispId values, and enum members carry Excel's own constant values.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared as IDispatch, so calls go through Invoke by DispId. Removing or reordering a gap
    /// would shift every member below it.
    /// </summary>
    [TypeIdentifier]
    [Guid("00020846-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// The name gives the gap sequence number and then the number of slots skipped, here 29, so
        /// these names must not be changed.
        /// </summary>
        [SpecialName]
        void _VtblGap1_29();

        /// <summary>
        /// Row and column indexes in Excel ranges start at 1, not 0.
        /// </summary>
        [DispId(240)]
        int Column
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(240)]
            get;
        }

        [SpecialName]
        void _VtblGap2_1();

        [DispId(241)]
        Range Columns
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(241)]
            get;
        }

        [SpecialName]
        void _VtblGap3_6();

        [DispId(118)]
        int Count
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(118)]
            get;
        }

        [SpecialName]
        void _VtblGap4_6();

        /// <summary>
        /// Default member (DispId 0), used as range[row, column]; both arguments are optional
        /// variants, so a single index also works.
        /// </summary>
        [IndexerName("_Default")]
        [DispId(0)]
        object this[
            [Optional][In][MarshalAs(UnmanagedType.Struct)] object RowIndex,
            [Optional][In][MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(0)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: In]
            [param: Optional]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [SpecialName]
        void _VtblGap5_39();

        /// <summary>
        /// Typed as object, because Excel returns a variant here; it is set with XlHAlign values.
        /// </summary>
        [DispId(136)]
        object HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(136)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(136)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [SpecialName]
        void _VtblGap6_51();

        [DispId(257)]
        int Row
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(257)]
            get;
        }

        [SpecialName]
        void _VtblGap7_3();

        [DispId(258)]
        Range Rows
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(258)]
            get;
        }
    }

    /// <summary>
    /// Values are Excel constants and partly overlap with XlVAlign: both centre members are -4108,
    /// and both Distributed and both Justify members also share values.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlHAlign")]
    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
        xlHAlignCenterAcrossSelection = 7,
        xlHAlignDistributed = -4117,
        xlHAlignFill = 5,
        xlHAlignGeneral = 1,
        xlHAlignJustify = -4130,
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152,
    }

    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlLineStyle")]
    public enum XlLineStyle
    {
        xlContinuous = 1,
        xlDash = -4115,
        xlDashDot = 4,
        xlDashDotDot = 5,
        xlDot = -4118,
        xlDouble = -4119,
        xlSlantDashDot = 13,
        xlLineStyleNone = -4142,
    }

    [TypeIdentifier]
    [Guid("000208D7-0000-0000-C000-000000000046")]
    [ComImport]
    public interface Sheets : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_10();

        /// <summary>
        /// DispId -4 is the standard enumerator id; the custom marshaler wraps Excel's IEnumVARIANT
        /// as an IEnumerator, so foreach works over the sheets.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [SpecialName]
        void _VtblGap2_7();

        /// <summary>
        /// The index may be a 1-based number or a sheet name; the result comes back as an untyped
        /// IDispatch object, which the caller must cast.
        /// </summary>
        [IndexerName("_Default")]
        [DispId(0)]
        object this[[MarshalAs(UnmanagedType.Struct), In] object Index] { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlSaveAsAccessMode")]
    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2,
    }

    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlVAlign")]
    public enum XlVAlign
    {
        xlVAlignBottom = -4107,
        xlVAlignCenter = -4108,
        xlVAlignDistributed = -4117,
        xlVAlignJustify = -4130,
        xlVAlignTop = -4160,
    }

    [TypeIdentifier]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    [DefaultMember("_Default")]
    [ComImport]
    public interface Workbooks : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_3();

        /// <summary>
        /// LCIDConversion(1) tells the marshaler to pass the locale id as an extra argument at
        /// position 1, after Template.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(181)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [LCIDConversion(1)]
        Workbook Add([Optional][In][MarshalAs(UnmanagedType.Struct)] object Template);

        [SpecialName]
        void _VtblGap2_8();

        /// <summary>
        /// C# callers may leave out any of these optional variants, and Excel then applies its
        /// defaults. LCIDConversion(15) puts the locale id after the fifteen declared parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [LCIDConversion(15)]
        [DispId(1923)]
        Workbook Open([MarshalAs(UnmanagedType.BStr), In] string Filename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Password, [In][Optional][MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In][Optional][MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Origin, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Delimiter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Editable, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Notify, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Converter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddToMru, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Local, [In][Optional][MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
    }
}
