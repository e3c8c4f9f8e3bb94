using GalveVia;
using System;

using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace ValdaLor
{
    public static class class_JalleLio_DLL_Declare
    {
#if true
        [DllImport("EnCnt.DLL", EntryPoint = "fnEnCnt_Cert_OImpoert")]
        static extern int fnEnCnt_Cert_OImpoert(StringBuilder strb_CertPath, StringBuilder strb_CompanyName);

        [DllImport("EnCnt.DLL", EntryPoint = "fnEnCnt_Cert_Odelete")]
        static extern void fnEnCnt_Cert_Odelete(StringBuilder strb_CompanyName);

        [DllImport("EnCnt.DLL", EntryPoint = "fnEnCnt_Config_EncPasswd")]
        static extern void fnEnCnt_Config_EncPasswd(
            StringBuilder strb_PlainText,
            StringBuilder ref_strb_Encryption);

        [DllImport("EnCnt.DLL", EntryPoint = "fnEnCnt_Config_DecPasswd")]
        static extern void fnEnCnt_Config_DecPasswd(
            StringBuilder strb_Encryption,
            StringBuilder ref_strb_PlainText);

        [DllImport("CCCom.DLL", EntryPoint = "fnCCCom_Password_Encrypt")]
        static extern void fnCCCom_Password_Encrypt(
            StringBuilder strb_PlainText,
            StringBuilder ref_strb_Encryption);

        [DllImport("CCCom.DLL", EntryPoint = "fnCCCom_Password_Decrypt")]
        static extern void fnCCCom_Password_Decrypt(
            StringBuilder strb_Encryption,
            StringBuilder ref_strb_PlainText);
#endif
        //=====================================================
        // 인증서 추가 ( 정상 : 1, 교체 : 0 )
        //=====================================================
        public static int int_Cert_Import(string str_CertPath, string str_CompanyName)
        {
            try
            {
                return fnEnCnt_Cert_OImpoert(new StringBuilder(str_CertPath),
                                             new StringBuilder(str_CompanyName));
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("fn_Cert_Import", ex);

                return -4;
            }
        }

        //=====================================================
        // 인증서 삭제
        //=====================================================
        public static void fn_Cert_Delete(string str_CompanyName)
        {
            try
            {
                fnEnCnt_Cert_Odelete(new StringBuilder(str_CompanyName));
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("fn_Cert_Delete", ex);
            }
        }

        //=====================================================
        // 평문 -> 암호문(이기종, 도스)
        //=====================================================
        public static string str_Encryption_C(string str_PlainText)
        {
            try
            {
                var strb_returnString = new StringBuilder(256);

                fnEnCnt_Config_EncPasswd(new StringBuilder(str_PlainText), strb_returnString);

                return strb_returnString.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Encryption_C", ex);

                return "";
            }
        }

        //=====================================================
        // 암호문(이기종, 도스) -> 평문
        //=====================================================
        public static string str_Decryption_C(string str_Encryption)
        {
            try
            {
                var strb_returnString = new StringBuilder(256);

                fnEnCnt_Config_DecPasswd(new StringBuilder(str_Encryption), strb_returnString);

                return strb_returnString.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Decryption_C", ex);

                return "";
            }
        }

        //=====================================================
        // 평문 -> 암호문(확장자)
        //=====================================================
        public static string str_Encryption_S(string str_PlainText)
        {
            try
            {
                var strb_returnString = new StringBuilder(256);

                fnCCCom_Password_Encrypt(
                    new StringBuilder(str_PlainText),
                    strb_returnString);

                return strb_returnString.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Encryption_S", ex);

                return "";
            }
        }

        //=====================================================
        // 암호문(확장자) -> 평문
        //=====================================================
        public static string str_Decryption_S(string str_Encryption)
        {
            try
            {
                var strb_returnString = new StringBuilder(256);

                fnCCCom_Password_Decrypt(
                    new StringBuilder(str_Encryption),
                    strb_returnString);

                return strb_returnString.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Decryption_S", ex);

                return "";
            }
        }
    }
}
