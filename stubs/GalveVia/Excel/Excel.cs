// Stands in for the Microsoft Excel primary interop assembly (Microsoft.Office.Interop.Excel):
// compile-time declarations of only the members class_MicrosoftOffice_Excel uses, with the
// interop's GUIDs and DispIds. They are declared as dispatch interfaces, so each call goes through
// IDispatch by DispId and the members left out do not shift any slot. Sheets' indexer is dynamic,
// as in embedded interop types. Under Mono, creating Excel by its CLSID aborts the runtime, so
// this path is traced only.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application
    {
        [DispId(572)]
        Workbooks Workbooks { get; }

        [DispId(343)]
        bool DisplayAlerts { get; set; }

        [DispId(302)]
        void Quit();
    }

    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    [ComImport, Guid("00024500-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }

    [ComImport, Guid("000208DB-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Workbooks
    {
        [DispId(1923)]
        Workbook Open(string Filename, [Optional] object UpdateLinks, [Optional] object ReadOnly, [Optional] object Format,
                      [Optional] object Password, [Optional] object WriteResPassword, [Optional] object IgnoreReadOnlyRecommended,
                      [Optional] object Origin, [Optional] object Delimiter, [Optional] object Editable, [Optional] object Notify,
                      [Optional] object Converter, [Optional] object AddToMru, [Optional] object Local, [Optional] object CorruptLoad);
    }

    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Workbook
    {
        [DispId(485)]
        Sheets Sheets { get; }
    }

    [ComImport, Guid("000208DA-0000-0000-C000-000000000046")]
    public interface Workbook : _Workbook
    {
    }

    [ComImport, Guid("000208D7-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Sheets
    {
        /// <summary>
        /// 1-based; a sheet number or name.
        /// </summary>
        [DispId(0)]
        dynamic this[object Index] { get; }
    }

    [ComImport, Guid("000208D8-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Worksheet
    {
        [DispId(235)]
        void Select([Optional] object Replace);
    }

    [ComImport, Guid("000208D8-0000-0000-C000-000000000046")]
    public interface Worksheet : _Worksheet
    {
    }
}
