/*
 * Reads facts about the machine, operating system, drives, user and network for the current
 * Windows session through static members, keeping no state, so every read queries again. Most OS,
 * CPU, memory and device values go through obj_Win32_ManagementClass, which reads one property of
 * the first WMI instance of a class, and typed wrappers: the string reader gives null on failure,
 * while the numeric and date readers unbox or convert and so throw. Per-drive text comes from
 * str_Win32_ManagementObject, which returns "-1" on failure, and drive sizes come from DriveInfo.
 * User and domain values use environment variables or a new WindowsPrincipal; network values use
 * Dns, a web page or class_NetworkInformation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace GalveVia
{
///-------------------------------------------------
/// <summary>
///  マネージメント情報取得クラス
/// </summary>
///-------------------------------------------------
public class class_InformationGet
    {

///-------------------------------------------------
        /// <summary>
        ///  ManagementClass から、OSレベルの情報を取得する
        /// </summary>
///-------------------------------------------------
        private static object obj_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
        // Any WMI failure, such as an unknown class or property name or refused access, lands in
        // the catch below, is logged together with both arguments, and then falls through to the
        // null return.
        try
            {
            using (var w = new ManagementClass(str_ManagementPath))
                {
                // GetInstances enumerates every instance of the class; the using blocks dispose
                // both the collection and the class even when the loop returns early.
                using (var searcher = w.GetInstances())
                    {
                    // Only the first instance is read, because the return inside the loop ends the
                    // enumeration; on a machine with two processors, for example, only the first
                    // Win32_Processor instance is seen.
                    foreach (ManagementObject item in searcher)
                        {
                        // The value is returned boxed and raw, and it can itself be null when the
                        // property exists but holds no value.
                        return item[str_PropertyName];
                        }
                    }
                }
            }
        catch (Exception ex)
            {
            class_Developer_LorviDor.Console_Write("# ERROR # str_Win32_ManagementClass" +
                                            "\r\n" +
                                            "str_ManagementPath : " + str_ManagementPath +
                                            "\r\nstr_PropertyName : " + str_PropertyName
                                            , ex);
            }
        // Reached both after a caught exception and when the class has no instances, so callers
        // cannot tell these two cases apart.
        return null;
        }

///-------------------------------------------------
        /// <summary>
        ///  ManagementClass から、OSレベルの情報を取得する
        /// </summary>
///-------------------------------------------------
        private static string str_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
        object obj_Result = obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        // A null result stays null instead of becoming an empty string; this is what lets the
        // string properties below report failure as null.
        return obj_Result == null ? null : obj_Result.ToString();
        }

///-------------------------------------------------
        /// <summary>
        ///  ManagementClass から、OSレベルの情報を取得する
        /// </summary>
///-------------------------------------------------
        private static UInt16 usht_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
        // Unboxing needs the stored value to be exactly a UInt16: a null result (failure or no
        // instance) throws NullReferenceException, and a boxed value of another integer type
        // throws InvalidCastException. Callers therefore get an exception rather than a default
        // value.
        return (UInt16)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        }

///-------------------------------------------------
        /// <summary>
        ///  ManagementClass から、OSレベルの情報を取得する
        /// </summary>
///-------------------------------------------------
        private static uint uint_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
        // Same unboxing rule as the UInt16 reader, but the boxed value must be a uint; the CPU
        // properties then widen it to long.
        return (uint)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        }

///-------------------------------------------------
        /// <summary>
        ///  ManagementClass から、OSレベルの情報を取得する
        /// </summary>
///-------------------------------------------------
        private static ulong ulng_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
        // Same unboxing rule, here needing a boxed ulong; the memory properties widen the result
        // to decimal without loss.
        return (ulong)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        }

///-------------------------------------------------
        /// <summary>
        ///  ManagementClass から、OSレベルの情報を取得する
        /// </summary>
///-------------------------------------------------
        private static DateTime dtt_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
        // WMI reports dates as DMTF datetime strings, and ManagementDateTimeConverter parses them
        // into DateTime values. A null result goes straight into the converter, so a failed lookup
        // surfaces as an exception.
        return ManagementDateTimeConverter.ToDateTime((string)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName));
        }



///-------------------------------------------------
        /// <summary>
        ///  ManagementObject から、その他の情報を取得する
        /// </summary>
///-------------------------------------------------
        private static string str_Win32_ManagementObject(string str_ManagementPath, string str_PropertyName)
        {
// The path names a single object, for example Win32_LogicalDisk="C:" as built by the drive
// helpers; errors from binding that object or reading the property are caught below.
try
    {
    // The using disposes the object after the value has been turned into a string, so the returned
    // string does not depend on the object.
    using (var w = new ManagementObject(str_ManagementPath))
        {
        // A property that exists but holds null makes .Value.ToString() throw, so an empty
        // property is also reported as "-1", the same as a missing object.
        return w.Properties[str_PropertyName].Value.ToString();
        }
    }
catch (Exception ex)
    {
    class_Developer_LorviDor.Console_Write("# ERROR # str_Win32_ManagementObject" +
                                    "\r\n" +
                                    "str_ManagementPath : " + str_ManagementPath +
                                    "\r\nstr_PropertyName : " + str_PropertyName
                                    , ex);
    }
// The failure marker here is the string "-1", not null. The drive text readers below pass it on
// unchanged, and str_Get_Drive_Type parses it as its code.
return "-1";
        }

///-------------------------------------------------
        /// <summary>
        ///  System.Environment 情報を取得する
        /// </summary>
///-------------------------------------------------
        private static string str_GetEnvironmentVariables(string str_Key)
        {
// Takes a snapshot of the whole process environment on every call and then looks up the single
// key.
IDictionary f_GetEnvironmentVariables = Environment.GetEnvironmentVariables();

// A key that is absent gives null from the dictionary indexer; that case is logged and returned as
// null, which is how the domain and path properties report a missing variable.
if (f_GetEnvironmentVariables[str_Key] != null)
        {
        return f_GetEnvironmentVariables[str_Key].ToString();
        }
    else
        {
        class_Developer_LorviDor.Console_Write("str_GetEnvironmentVariables : null");
        return null;
        }
        }





///-------------------------------------------------
        /// <summary>
        ///  System.Security.Principal 情報を取得する
        /// </summary>
///-------------------------------------------------
        private static WindowsPrincipal p_winp_Get
        { get
            {
//WindowsIdentity : 現在のユーザーを表します。
            WindowsIdentity f_WindowsIdentity = WindowsIdentity.GetCurrent();
//WindowsPrincipal : アプリケーション コードのセキュリティ権限を表します。
            return new WindowsPrincipal(f_WindowsIdentity);
            }
        }




///-------------------------------------------------
        /// <summary>
        ///  すべてのフォーム上にあるコントロールを取得する
        /// </summary>
        /// <param name="ctrl_this">[この式] this</param>
///-------------------------------------------------
        public static System.Windows.Forms.Control[] ctrlA_GetAllControls(System.Windows.Forms.Control ctrl_this)
        {
// Collects in pre-order: each child is added before all of its descendants, and the starting
// control itself is never included. Example: a form holding a panel that contains a button,
// followed by a label, yields [panel, button, label].
ArrayList ctrl_list = new ArrayList();
foreach (System.Windows.Forms.Control c in ctrl_this.Controls)
        {
        ctrl_list.Add(c);
        // Recursion depth follows the nesting depth of the control tree; a control with no
        // children returns an empty array, so leaves add nothing at this point.
        ctrl_list.AddRange(ctrlA_GetAllControls(c));
        }
// ToArray with an element type builds a typed Control[] rather than object[], and that is what
// makes this cast succeed.
return (System.Windows.Forms.Control[])ctrl_list.ToArray(typeof(System.Windows.Forms.Control));
        }






//---ネットワーク関係---//

///-------------------------------------------------
        /// <summary>
        ///  ネットワーク接続状況（bool）
        /// </summary>
///-------------------------------------------------
        public static bool p_bol_Network
        { get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(); } }


//---システム情報取得関係---

//---OSレベルの情報取得---
///-------------------------------------------------
        /// <summary>
        ///  システムドライブ取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_SystemDrive
        { get { return str_Win32_ManagementClass("Win32_OperatingSystem", "SystemDrive"); } }

///-------------------------------------------------
        /// <summary>
        ///  システムドライブのOSフォルダ取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_OS_WindowsDirectory
        { get { return str_Win32_ManagementClass("Win32_OperatingSystem", "WindowsDirectory"); } }



///-------------------------------------------------
        /// <summary>
        ///  指定ドライブのドライブ種類を返す　※未入力なら null
        /// </summary>
///-------------------------------------------------
        public static string str_Get_Drive_Type(string str_Drive)
        {
// Only null and "" are rejected here; whitespace-only input goes on to the WMI lookup.
if (str_Drive == null || str_Drive == "") return null;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);

// The WMI path is the shortened value plus a colon; a value of "D" gives Win32_LogicalDisk="D:".
// DriveType is read as text, converted by int_Parse, and the numeric code chooses a label.
switch (class_Standard_LorviDorFunction_Aggregate.int_Parse(str_Win32_ManagementObject("Win32_LogicalDisk=\"" + str_Drive + ":\"", "DriveType")))
        {
        case 5:
        return "光ディスクドライブ";

        case 3:
        return "固定ディスク";

        case 4:
        return "ネットワークドライブ";

        case 1:
        return "ルートディレクトリ無し";

        case 6:
        return "RAMディスク";

        case 2:
        return "リムーバブルストレージデバイス";

        case 0:
        return "不明";

        // Every code not listed above, including -1, falls through to this same label.
        case -1:
        default:
        return "存在しないドライブ";
        }
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの ボリューム名_ラベル を取得　※未入力なら null、失敗なら "-1"
        /// </summary>
///-------------------------------------------------
        public static string str_Get_Drive_VolumeName(string str_Drive)
        {
// Null or "" returns null before any lookup, so callers see null for missing input and "-1" for a
// failed WMI read.
if (str_Drive == null || str_Drive == "") return null;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);
// Returns the volume label as text, or "-1" when the object or its property can't be read.
return str_Win32_ManagementObject("Win32_LogicalDisk=\"" + str_Drive + ":\"", "VolumeName");
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの ボリューム通し番号 を取得　※未入力なら null、失敗なら "-1"
        /// </summary>
///-------------------------------------------------
        public static string str_Get_Drive_VolumeSerialNumber(string str_Drive)
        {
if (str_Drive == null || str_Drive == "") return null;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);
// Returns the serial number as the WMI property's text form, or "-1" on failure; nothing here
// converts it to a number.
return str_Win32_ManagementObject("Win32_LogicalDisk=\"" + str_Drive + ":\"", "VolumeSerialNumber");
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの ファイルシステム を取得　※未入力なら null、失敗なら "-1"
        /// </summary>
///-------------------------------------------------
        public static string str_Get_Drive_FileSystem(string str_Drive)
        {
if (str_Drive == null || str_Drive == "") return null;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);
// Returns the file system name as WMI reports it, or "-1" when the drive can't be read.
return str_Win32_ManagementObject("Win32_LogicalDisk=\"" + str_Drive + ":\"", "FileSystem");
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの 説明 を取得　※未入力なら null、失敗なら "-1"
        /// </summary>
///-------------------------------------------------
        public static string str_Get_Drive_Description(string str_Drive)
        {
if (str_Drive == null || str_Drive == "") return null;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);
return str_Win32_ManagementObject("Win32_LogicalDisk=\"" + str_Drive + ":\"", "Description");
        }


///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの 全体容量 を取得　※失敗なら -1
        /// </summary>
///-------------------------------------------------
        public static long lng_Get_Drive_TotalSize(string str_Drive)
        {
// This size reader also rejects whitespace, while the free-space and used-space readers below
// reject only null and "", so an input of "  " gives -1 here but reaches DriveInfo in those
// readers.
if (String.IsNullOrWhiteSpace(str_Drive)) return -1;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);

// DriveInfo gets the shortened value; a value it cannot treat as a drive makes the constructor
// throw ArgumentException, which nothing here catches.
DriveInfo di_now = new DriveInfo(str_Drive);//ドライブ情報取得
// IsReady is false for a drive that exists but can't be used, such as an empty optical drive, so
// those drives give -1 rather than an exception from TotalSize.
if (!di_now.IsReady) return -1;

return di_now.TotalSize;
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの 全体空き容量 を取得　※失敗なら -1
        /// </summary>
///-------------------------------------------------
        public static long lng_Get_Drive_TotalFreeSpace(string str_Drive)
        {
if (str_Drive == null || str_Drive == "") return -1;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);

DriveInfo di_now = new DriveInfo(str_Drive);//ドライブ情報取得
if (!di_now.IsReady) return -1;

// TotalFreeSpace counts all free space on the volume, while AvailableFreeSpace in the next reader
// takes the current user's disk quota into account, so the two can differ.
return di_now.TotalFreeSpace;
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの 利用可能な空き容量 を取得　※失敗なら -1
        /// </summary>
///-------------------------------------------------
        public static long lng_Get_Drive_AvailableFreeSpace(string str_Drive)
        {
if (str_Drive == null || str_Drive == "") return -1;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);

DriveInfo di_now = new DriveInfo(str_Drive);//ドライブ情報取得
if (!di_now.IsReady) return -1;

// This is the free space the current user can actually use once quotas apply; it can be smaller
// than TotalFreeSpace.
return di_now.AvailableFreeSpace;
        }

///-------------------------------------------------
        /// <summary>
        ///  指定したドライブの 使用中の容量 を取得　※失敗なら -1
        /// </summary>
///-------------------------------------------------
        public static long lng_Get_Drive_UsingSpace(string str_Drive)
        {
if (str_Drive == null || str_Drive == "") return -1;

str_Drive = class_Standard_LorviDorFunction_Aggregate.Left(str_Drive, 1);

DriveInfo di_now = new DriveInfo(str_Drive);//ドライブ情報取得
// This readiness check only guards entry; the two calls below each repeat their own input and
// readiness checks with a fresh DriveInfo.
if (!di_now.IsReady) return -1;

// Used space is derived by calling the size and free-space readers again. For a 500 GB volume with
// 200 GB free, the result is 300 GB, expressed in bytes.
return lng_Get_Drive_TotalSize(str_Drive) - lng_Get_Drive_TotalFreeSpace(str_Drive);
        }







///-------------------------------------------------
        /// <summary>
        ///  OS名の取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_OS_Name
        { get { return str_Win32_ManagementClass("Win32_OperatingSystem", "Caption"); } }

///-------------------------------------------------
        /// <summary>
        ///  バージョン番号取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_OS_Version
        { get { return str_Win32_ManagementClass("Win32_OperatingSystem", "Version"); } }

///-------------------------------------------------
        /// <summary>
        ///  ビルド番号取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_OS_BuildNumber
        { get { return str_Win32_ManagementClass("Win32_OperatingSystem", "BuildNumber"); } }

///-------------------------------------------------
        /// <summary>
        ///  OSのビット数取得　※失敗すると 32 が返ってくる
        /// </summary>
///-------------------------------------------------
        public static int p_int_Get_OS_Bit
        { get {
            // This reports the operating system and not the process, so a 32-bit process on 64-bit
            // Windows still gets 64.
            if (Environment.Is64BitOperatingSystem) return 64;

                return 32;
            } }

///-------------------------------------------------
        /// <summary>
        ///  OSのインストール日を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static DateTime p_dtt_Get_OS_InstallDate
        { get { return dtt_Win32_ManagementClass("Win32_OperatingSystem", "InstallDate"); } }

///-------------------------------------------------
        /// <summary>
        ///  コンピュータが起動した時間を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static DateTime p_dtt_Get_OS_LastBootUpTime
        { get { return dtt_Win32_ManagementClass("Win32_OperatingSystem", "LastBootUpTime"); } }

///-------------------------------------------------
        /// <summary>
        ///  Microsoftライセンスの通し番号を取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_OS_ProductID
        { get { return str_Win32_ManagementClass("Win32_OperatingSystem", "SerialNumber"); } }




//---デバイス情報取得---

///-------------------------------------------------
        /// <summary>
        ///  マザーボードの製造番号を取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UUID
        { get { return str_Win32_ManagementClass("Win32_ComputerSystemProduct", "UUID"); } }

///-------------------------------------------------
        /// <summary>
        ///  PCのメーカー名:製造元を取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_PC_Manufacturer
        { get { return str_Win32_ManagementClass("Win32_ComputerSystem", "Manufacturer"); } }

///-------------------------------------------------
        /// <summary>
        ///  PCの型番を取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_PC_Model
        { get { return str_Win32_ManagementClass("Win32_ComputerSystem", "Model"); } }


///-------------------------------------------------
        /// <summary>
        ///  PCの識別番号を取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_PC_Identifyingnumber
        { get { return str_Win32_ManagementClass("Win32_BIOS", "SerialNumber"); } }


//---CPU関連---

///-------------------------------------------------
        /// <summary>
        ///  CPU型番取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CPU_Name
        { get { return str_Win32_ManagementClass("Win32_Processor", "Name"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUのコア数を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_CPU_Core
        { get { return uint_Win32_ManagementClass("Win32_Processor", "NumberOfCores"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUの論理プロセッサ数を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_CPU_LogicalProcessors
        { get { return uint_Win32_ManagementClass("Win32_Processor", "NumberOfLogicalProcessors"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUのProcessorIdを取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CPU_ProcessorId
        { get { return str_Win32_ManagementClass("Win32_Processor", "ProcessorId"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUのDeviceIDを取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CPU_DeviceID
        { get { return str_Win32_ManagementClass("Win32_Processor", "DeviceID"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUのCaption取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CPU_Caption
        { get { return str_Win32_ManagementClass("Win32_Processor", "Caption"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUの説明取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CPU_Description
        { get { return str_Win32_ManagementClass("Win32_Processor", "Description"); } }

///-------------------------------------------------
        /// <summary>
        ///  プロセッサの非推奨レベル値を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static int p_int_Get_CPU_Level
        { get { return usht_Win32_ManagementClass("Win32_Processor", "Level"); } }

///-------------------------------------------------
        /// <summary>
        ///  Windows XPでは使用されない。CPUの非推奨ファミリ値を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static int p_int_Get_CPU_Family
        { get { return usht_Win32_ManagementClass("Win32_Processor", "Family"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPUをシステム ボード上のプロセッサ ソケットまたは回路基板ソケットに差し込む名前取得　※失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CPU_SocketDesignation
        { get { return str_Win32_ManagementClass("Win32_Processor", "SocketDesignation"); } }

///-------------------------------------------------
        /// <summary>
        ///  CPU の最大速度（MHz）取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_CPU_MaxClockSpeed
        { get { return uint_Win32_ManagementClass("Win32_Processor", "MaxClockSpeed"); } }

///-------------------------------------------------
        /// <summary>
        ///  L2 キャッシュのサイズ（kB）取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_CPU_L2CacheSize
        { get { return uint_Win32_ManagementClass("Win32_Processor", "L2CacheSize"); } }

///-------------------------------------------------
        /// <summary>
        ///  L3 キャッシュのサイズ（kB）取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_CPU_L3CacheSize
        { get { return uint_Win32_ManagementClass("Win32_Processor", "L3CacheSize"); } }






//---メモリ関連---

///-------------------------------------------------
        /// <summary>
        ///  物理メモリの総容量 を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static decimal p_dec_Get_Memory_TotalVisible
        { get { return ulng_Win32_ManagementClass("Win32_OperatingSystem", "TotalVisibleMemorySize"); } }

///-------------------------------------------------
        /// <summary>
        ///  物理メモリの空き容量 を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static decimal p_dec_Get_Memory_FreePhysical
        { get { return ulng_Win32_ManagementClass("Win32_OperatingSystem", "FreePhysicalMemory"); } }

///-------------------------------------------------
        /// <summary>
        ///  物理＋仮想メモリの総容量（KB）を取得　※失敗なら 例外
        ///  ※ 仮想記憶域は『ページング ファイル サイズ』とも呼ばれる。ページング ファイル サイズ = 1（1.5 × 物理メモリの量）
        /// </summary>
///-------------------------------------------------
        public static decimal p_dec_Get_Memory_TotalVirtual
        { get { return ulng_Win32_ManagementClass("Win32_OperatingSystem", "TotalVirtualMemorySize"); } }

///-------------------------------------------------
        /// <summary>
        ///  物理＋仮想メモリの空き容量（KB）を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static decimal p_dec_Get_Memory_FreeSpaceInPagingFiles
        { get { return ulng_Win32_ManagementClass("Win32_OperatingSystem", "FreeSpaceInPagingFiles"); } }

///-------------------------------------------------
        /// <summary>
        ///  ページングファイル内に格納されている物理＋仮想メモリのサイズ（KB）を取得　※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static decimal p_dec_Get_Memory_SizeStoredInPagingFiles
        { get { return ulng_Win32_ManagementClass("Win32_OperatingSystem", "SizeStoredInPagingFiles"); } }

///-------------------------------------------------
        /// <summary>
        ///  メモリ多重領域として使用可能なメモリの量（KB）※失敗なら 例外
        /// </summary>
///-------------------------------------------------
        public static decimal p_dec_Get_Memory_TotalSwapSpaceSize
        { get { return ulng_Win32_ManagementClass("Win32_OperatingSystem", "TotalSwapSpaceSize"); } }






///-------------------------------------------------
        /// <summary>
        ///  コンピュータ名を取得する NetBIOS名
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_ComputerName_NetBIOSName
        { get {
                // Environment.MachineName gives this computer's NetBIOS name and needs no network
                // lookup.
                return Environment.MachineName; } }

///-------------------------------------------------
        /// <summary>
        ///  自PCのHostNameを取得　familyName のほう（DNS名）
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_LocalHostName_DNSName
        { get {
            // Dns.GetHostName returns the local host name without querying a DNS server.
            return Dns.GetHostName(); } }

///-------------------------------------------------
        /// <summary>
        ///  自PCのHostNameを取得　FQDN(Fully Qualified Domain Name=完全修飾ドメイン名)のほう　※失敗なら Exception
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_LocalHostFullName
        { get {
            // Dns.GetHostEntry("localhost") returns the resolver's name for that entry; with no
            // catch here, a resolution failure reaches the caller as an exception.
            return Dns.GetHostEntry("localhost").HostName; } }

///-------------------------------------------------
        /// <summary>
        ///  ユーザー名
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UserName
        { get { return Environment.UserName; } }


///-------------------------------------------------
        /// <summary>
        /// WindowsPrincipal : アプリケーション コードのセキュリティ権限を表します。
        /// </summary>
///-------------------------------------------------
        private static System.Security.Principal.WindowsPrincipal WindowsPrincipal_GetCurrent_Loacl()
            {
                //WindowsIdentity : 現在のユーザーを表します。
            WindowsIdentity f_WindowsIdentity = WindowsIdentity.GetCurrent();
                //WindowsPrincipal : アプリケーション コードのセキュリティ権限を表します。
            return new WindowsPrincipal(f_WindowsIdentity);
            }

///-------------------------------------------------
        /// <summary>
        ///  ドメイン/ユーザー名（取得：自PC名）
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_Win_UserName
        { get { return WindowsPrincipal_GetCurrent_Loacl().Identity.Name; } }

///-------------------------------------------------
        /// <summary>
        ///  Windowsに管理者としてログインしているか が取れる
        /// </summary>
///-------------------------------------------------
        public static bool p_str_Get_Win_Administrators
        { get { return WindowsPrincipal_GetCurrent_Loacl().IsInRole(WindowsBuiltInRole.Administrator); } }

///-------------------------------------------------
        /// <summary>
        ///  Windowsに一般ユーザーとしてログインしているか が取れる
        /// </summary>
///-------------------------------------------------
        public static bool p_str_Get_Win_Users
        { get { return WindowsPrincipal_GetCurrent_Loacl().IsInRole(WindowsBuiltInRole.User); } }

///-------------------------------------------------
        /// <summary>
        ///  Windowsにゲストとしてログインしているか が取れる
        /// </summary>
///-------------------------------------------------
        public static bool p_str_Get_Win_Guest
        { get { return WindowsPrincipal_GetCurrent_Loacl().IsInRole(WindowsBuiltInRole.Guest); } }

///-------------------------------------------------
        /// <summary>
        ///  ドメインのDNS名を取得 失敗なら null
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UserDomainDNS
        { get { return str_GetEnvironmentVariables("USERDNSDOMAIN"); } }

///-------------------------------------------------
        /// <summary>
        ///  ドメイン名（取得：pc名）
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UserDomainName
        { get { return str_GetEnvironmentVariables("USERDOMAIN"); } }

///-------------------------------------------------
        /// <summary>
        ///  ドメインのログオンサーバー名
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UserDomainLoginServer()
        {
// Returns the LOGONSERVER value, or null when that variable is absent; unlike its neighbours, this
// is a method rather than a property.
return str_GetEnvironmentVariables("LOGONSERVER");
        }

///-------------------------------------------------
        /// <summary>
        ///  ユーザーの日本語フルネームを取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UserFullName
        { get {
                using (DirectoryEntry f_DirectoryEntry
                = new DirectoryEntry("WinNT://" + p_str_Get_UserDomainName + "/" + p_str_Get_UserName ?? ""))
                // The directory is contacted only at this property access. A missing account or a
                // null FullName value throws, and nothing here catches it; the entry is disposed
                // either way.
                return f_DirectoryEntry.Properties["FullName"].Value.ToString(); } }


///-------------------------------------------------
        /// <summary>
        ///  ユーザーフォルダを示すパスを取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_UserHomePath
        { get { return str_GetEnvironmentVariables("HOMEPATH"); } }

///-------------------------------------------------
        /// <summary>
        ///  コマンド プロセッサを示すパスを取得
        ///  例 %SystemRoot%\system32\cmd.exe
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_CommandPath
        { get { return str_GetEnvironmentVariables("ComSpec"); } }





///-------------------------------------------------
        /// <summary>
        ///  ネットワークアダプタ名　を取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_Network_Name
        {get {return new class_NetworkInformation().str_Name;} }

///-------------------------------------------------
        /// <summary>
        ///  ネットワークアダプタの説明　を取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_Network_Description
        {get {return new class_NetworkInformation().str_Description;} }

///-------------------------------------------------
        /// <summary>
        ///  ネットワークアダプタの種類　を取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_Network_Type
        {get {return new class_NetworkInformation().str_Type;} }

///-------------------------------------------------
        /// <summary>
        ///  OBMELIO アドレス　を取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_Network_MACaddress
        {get {return new class_NetworkInformation().str_MACaddress;} }

///-------------------------------------------------
        /// <summary>
        ///  ネットワーク速度　を取得
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_Network_Speed
        {get {return new class_NetworkInformation().lng_Speed;} }

///-------------------------------------------------
        /// <summary>
        ///  受信データ　を取得
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_Network_Recv
        {get {return new class_NetworkInformation().lng_BytesRecv;} }

///-------------------------------------------------
        /// <summary>
        ///  送信データ　を取得
        /// </summary>
///-------------------------------------------------
        public static long p_lng_Get_Network_Send
        {get {return new class_NetworkInformation().lng_BytesSend;} }





///-------------------------------------------------
        /// <summary>
        ///  PCのWAN IP アドレス　を取得
        /// </summary>
///-------------------------------------------------
        public static string p_str_Get_WAN_IP
        { get {
                // Any failure here, whether no network, an unreachable page or no address in the
                // reply, is caught, logged and turned into null.
                try
                {
                System.Net.WebClient f_webCli = new System.Net.WebClient();
                // Downloads a plain page from the public checkip.dyndns.org service, which echoes
                // the address the request came from; this is a blocking HTTP call on every read of
                // the property.
                string str_ResultIP = f_webCli.DownloadString( "http://checkip.dyndns.org/"  );
                str_ResultIP = new System.Text.RegularExpressions.Regex("\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}").Matches( str_ResultIP )[0].ToString();
                return str_ResultIP;
                }
                catch (Exception ex)
                {
                class_Developer_LorviDor.Console_Write("str_Get_WAN_IP" , ex);
                }

                return null;
                }
        }

///-------------------------------------------------
        /// <summary>
        ///  ( 取得:PCのWAN IP アドレス ) のホスト名取得
        /// </summary>
///-------------------------------------------------
        public static string str_Get_WAN_IP_HostName { get { return str_nslookup_IP_HostName(p_str_Get_WAN_IP); } }

///-------------------------------------------------
        /// <summary>
        ///  IPアドレスを入れると、HostName(FQDN) を返す
        /// </summary>
///-------------------------------------------------
        public static string str_nslookup_IP_HostName(string str_IP)
        {
// A null argument, which str_Get_WAN_IP_HostName passes when the WAN address can't be fetched,
// throws inside this try and ends as a null result.
try
    {
    // When GetHostEntry is given an address string, it performs a reverse lookup and returns the
    // host name the resolver reports for that address.
    System.Net.IPHostEntry result_IPHostEntry = System.Net.Dns.GetHostEntry(str_IP);

    return result_IPHostEntry.HostName;
    }
catch (Exception ex)
    {
    class_Developer_LorviDor.Console_Write("str_nslookup_IP_HostName" , ex);
    }

// Null marks any lookup failure, including a missing reverse record, an invalid address text or a
// null input.
return null;
        }

///-------------------------------------------------
        /// <summary>
        ///  HostName_FQDN から、IPアドレスたちを返す
        /// </summary>
///-------------------------------------------------
        public static string[] strA_Get_HostName_IP_ALL(string str_HostName)
        {
// There is no try here: an unknown host or resolver failure propagates to the caller, unlike
// str_nslookup_IP_HostName, which returns null.
IPHostEntry ipHostEntry = Dns.GetHostEntry(str_HostName);                                   //リモートサーバのサーバ情報オブジェクトを作成
IPAddress[] ipAddress = ipHostEntry.AddressList;                                                    //リモートサーバのIPアドレスをIPAddress型の配列で受け取る
List<string> Result_strA = new List<string>();

foreach (var item in ipAddress)
        {
        // Keeps only IPv4 and IPv6 entries, in the order the resolver returned them, and drops
        // other address families. No matches give an empty array, not null.
        if (item.AddressFamily == AddressFamily.InterNetwork || item.AddressFamily == AddressFamily.InterNetworkV6) Result_strA.Add(item.ToString());
        }

return Result_strA.ToArray();
        }

///-------------------------------------------------
        /// <summary>
        ///  HostName_FQDN から、IPv4アドレスたちを返す
        /// </summary>
///-------------------------------------------------
        public static string[] strA_Get_HostName_IPv4(string str_HostName)
        {
// Resolver errors propagate as in the all-address variant; only the filter differs.
IPHostEntry ipHostEntry = Dns.GetHostEntry(str_HostName);                                   //リモートサーバのサーバ情報オブジェクトを作成
IPAddress[] ipAddress = ipHostEntry.AddressList;                                                    //リモートサーバのIPアドレスをIPAddress型の配列で受け取る
ArrayList ipv4Results = new ArrayList();

for (int intRow = 0; intRow < ipAddress.Length; ++intRow)
        {
        // Only InterNetwork entries pass, so a host that resolves only to IPv6 yields an empty
        // array.
        if (ipAddress[intRow].AddressFamily == AddressFamily.InterNetwork)                          //IPv4（AddressFamily.InterNetwork）の場合のみ
            {
            ipv4Results.Add(ipAddress[intRow].ToString());                                          //IPアドレスをListオブジェクトに格納する
            }
        }

// ToArray with typeof(string) produces a typed string[], which the cast requires; an ArrayList of
// boxed objects converted to object[] would fail this cast.
return (string[])ipv4Results.ToArray(typeof(string));                                               //Listオブジェクトには文字列の配列を返す
        }

///-------------------------------------------------
        /// <summary>
        ///  HostName_FQDN から、IPv6アドレスたちを返す
        /// </summary>
///-------------------------------------------------
        public static string[] strA_Get_HostName_IPv6(string str_HostName)
        {
//リモートサーバのサーバ情報オブジェクトを作成
IPHostEntry ipHostEntry = Dns.GetHostEntry(str_HostName);
//リモートサーバのIPアドレスをIPAddress型の配列で受け取る
IPAddress[] ipAddress = ipHostEntry.AddressList;
//リモートサーバのIPアドレスをListオブジェクトに格納する変数
ArrayList ipv6Results = new ArrayList();

//リモートサーバのIPアドレスを１つづつ取り出して
for(int intRow=0; intRow<ipAddress.Length; ++intRow)
        {
        // IPv6（AddressFamily.InterNetworkV6）の場合
        if (ipAddress[intRow].AddressFamily == AddressFamily.InterNetworkV6)
            {
            // IPアドレスをListオブジェクトに格納する
            ipv6Results.Add(ipAddress[intRow].ToString());
            }
        }


//Listオブジェクトには文字列の配列を返す
return (string[])ipv6Results.ToArray(typeof(string));

        }



///-------------------------------------------------
        /// <summary>
        ///  自PC の IP アドレスの取得　全てのIPv4 IPv6
        ///  localhost
        /// </summary>
///-------------------------------------------------
        public static string[] strA_Get_Local_IP_ALL
        { get { return strA_Get_HostName_IP_ALL("localhost"); } }

///-------------------------------------------------
        /// <summary>
        ///  自PC の IP アドレスの取得　最初に見つかったIPv4のみ　※無ければ null
        ///  自PCのホスト名
        /// </summary>
///-------------------------------------------------
        public static string str_Get_Local_IPv4
        { get {
            // Resolves the machine's own host name rather than "localhost". The first IPv4 address
            // in resolver order is returned, and null means only non-IPv4 addresses came back;
            // resolver exceptions are not caught.
            IPHostEntry ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress item in ipHostEntry.AddressList)
                {
                if (item.AddressFamily == AddressFamily.InterNetwork) return item.ToString();
                }
            return null;
            } }

///-------------------------------------------------
        /// <summary>
        ///  自PC の IP アドレスの取得　全てのIPv4
        ///  localhost
        /// </summary>
///-------------------------------------------------
        public static string[] strA_Get_Local_IPv4()
        {
// Uses the literal name "localhost", so the result is whatever the resolver maps that name to,
// which can differ from the machine-name lookup in str_Get_Local_IPv4.
return  strA_Get_HostName_IPv4("localhost");
        }

///-------------------------------------------------
        /// <summary>
        ///  自PC の IP アドレスの取得　全てのIPv6
        ///  localhost
        /// </summary>
///-------------------------------------------------
        public static string[] strA_Get_Local_IPv6()
        {
// Same "localhost" lookup, filtered to IPv6; with no IPv6 entry the result is an empty array.
return  strA_Get_HostName_IPv6("localhost");
        }







///-------------------------------------------------
        /// <summary>
        ///  現在のユーザー名を取得 （pc名） を返す
        /// </summary>
///-------------------------------------------------
        public static string p_str_LoginName
        {get {return p_winp_Get.Identity.Name;} }


///-------------------------------------------------
        /// <summary>
        ///  現在ログインながら管理者権限があるか
        /// </summary>
///-------------------------------------------------
        public static bool p_bol_Admin
        {get {
            // IsInRole checks the current process token, so under User Account Control a
            // non-elevated process run by an administrator account can get false.
            return p_winp_Get.IsInRole(WindowsBuiltInRole.Administrator);
            } }

///-------------------------------------------------
        /// <summary>
        ///  現在ログインながら一般ユーザー権限があるか
        /// </summary>
///-------------------------------------------------
        public static bool p_bol_User
        {get {
            // Checks the built-in Users role on the current process token; a true result does not
            // show whether the Administrator role is also held.
            return p_winp_Get.IsInRole(WindowsBuiltInRole.User);
            } }


    }
}
