/*
 * Builds a CryptCtrl from the install path and two directories, calls its CheckDataInterFile on
 * Target, and hands the result as text to DosFLDM; any exception is written to the console and not
 * rethrown.
 */
using System;
using System.Data.SqlClient;
using ValdaLor;
using GalveVia;
namespace EvdaFen
{
	public static partial class class_CLContract
	{
		/// <summary>
		/// On .NET Framework, this lets the catch block below also receive corrupted-state
		/// exceptions such as access violations.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public static void CheckDataInterFile(string Target)
		{
			try
			{
				string HardEDI = class_Path_And_Name.Dir.CreateHardEDI();
				CLCONTRACTLib.CryptCtrl obj_CryptCtrl = new CLCONTRACTLib.CryptCtrl();
				obj_CryptCtrl.Init(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, HardEDI, class_Path_And_Name.Dir.Etrade);
				class_Developer_LorviDor.DosFLDM(obj_CryptCtrl.CheckDataInterFile(Target).ToString());
			}
			catch (System.Exception ex)
			{
				System.Console.WriteLine("Exception! ({0})", ex.HResult);
				System.Console.WriteLine(ex.Message);
				System.Console.WriteLine(ex.StackTrace);
			}
		}
	}
}
