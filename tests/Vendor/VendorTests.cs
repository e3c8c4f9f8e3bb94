/*
 * Calls the public methods of class_JalleLio_DLL_Declare and class_RSMail_DLL_Declare, with the
 * Certs helper supplying install folders and certificate files. V7 checks two encrypt/decrypt
 * round trips, then importing and deleting one partner certificate. V8 walks the key store: init,
 * password round trip, PKCS#12 import with wrong and right passwords, PKCS#7 partner import,
 * serial lookups, single and full delete, receiving, and the self-check output.
 */
using System;
using System.IO;
using ValdaLor;
using Xunit;

namespace Tests.Vendor
{
    /// <summary>
    /// V7 class_JalleLio_DLL_Declare（EnCnt / CCCom）と V8 class_RSMail_DLL_Declare の鍵管理を、
    /// 呼び出し側と同じ公開メソッドで代役 DLL（stubs/native）に対して使う。
    /// </summary>
    public class VendorTests
    {
        /// <summary>
        /// The round trips use a value longer than 16 bytes, so input cut at 16 bytes would fail
        /// the equality.
        /// </summary>
        private const string Password = "パスワードは16バイトより長い";

        [Fact]
        public void V7_Passwords_And_CertImportDelete()
        {
            var inst = Certs.NewInstall("v7");
            class_Share.bol_SetCurrentDirectory();   // EnCnt は証明書をカレント(InstallPath)の下に置く

            Assert.Equal(Password, class_JalleLio_DLL_Declare.str_Decryption_S(class_JalleLio_DLL_Declare.str_Encryption_S(Password)));
            Assert.Equal(Password, class_JalleLio_DLL_Declare.str_Decryption_C(class_JalleLio_DLL_Declare.str_Encryption_C(Password)));

            var cer = Path.Combine(Certs.Dir, "partner.pem");
            var kept = Path.Combine(inst, "KEYMANAGE", "EnCnt", "相手社.cer");
            // Return codes: 1 for the first import, 0 when the same name is imported again, and -1
            // when the file is missing.
            Assert.Equal(1, class_JalleLio_DLL_Declare.int_Cert_Import(cer, "相手社"));
            Assert.Equal(0, class_JalleLio_DLL_Declare.int_Cert_Import(cer, "相手社"));
            Assert.Equal(-1, class_JalleLio_DLL_Declare.int_Cert_Import(cer + ".none", "相手社"));
            Assert.Equal(File.ReadAllText(cer), File.ReadAllText(kept));
            class_JalleLio_DLL_Declare.fn_Cert_Delete("相手社");
            Assert.False(File.Exists(kept));
        }

        [Fact]
        public void V8_KeyStore_Passwords_RecvAll_Check()
        {
            var inst = Certs.NewInstall("v8");
            var keys = Path.Combine(inst, "KEYMANAGE");
            // On success these methods return null. On failure they return error text, which the
            // wrong-password call below checks for "CryptographicException".
            Assert.Null(class_RSMail_DLL_Declare.RSMailInit());
            Assert.Equal("pw-longer-than-16-bytes", class_RSMail_DLL_Declare.RSMailDecryptPasswd(class_RSMail_DLL_Declare.RSMailEncryptPasswd("pw-longer-than-16-bytes")));

            Assert.Contains("CryptographicException", class_RSMail_DLL_Declare.RSMailImportPKCS12(Path.Combine(Certs.Dir, "own.p12"), "wrong"));
            Assert.Null(class_RSMail_DLL_Declare.RSMailImportPKCS12(Path.Combine(Certs.Dir, "own.p12"), Certs.Pass));
            Assert.Null(class_RSMail_DLL_Declare.RSMailImportPKCS7(Path.Combine(Certs.Dir, "partner.p7b"), "相手社"));
            // With no name, the serial is the own key's; with "相手社", it is the partner's.
            Assert.Equal(Certs.OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());
            Assert.Equal(Certs.PartnerSerial, class_RSMail_DLL_Declare.GetKeySerialNumber("相手社"));
            Assert.True(File.Exists(Path.Combine(keys, "partner.p7b")));

            Assert.True(class_RSMail_DLL_Declare.DeleteKey("相手社"));
            Assert.Null(class_RSMail_DLL_Declare.GetKeySerialNumber("相手社"));
            Assert.False(File.Exists(Path.Combine(keys, "partner.p7b")));
            // Deleting the partner leaves the own key in place.
            Assert.Equal(Certs.OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());

            Assert.Equal("1", class_RSMail_DLL_Declare.RSMailRecvAll());   // 受信メールなし
            // A file named "1" holding a CINT0101 subject header and an empty body; after it is
            // placed, RecvAll is expected to return null.
            File.WriteAllText(class_Path_And_Name.Dir.Temp_RecvMail + "1", "Subject: CINT0101\r\n\r\n");
            Assert.Null(class_RSMail_DLL_Declare.RSMailRecvAll());

            Assert.True(class_RSMail_DLL_Declare.DeleteKey_All());
            // DeleteKey_All is expected to empty KEYMANAGE, subfolders included.
            Assert.Empty(Directory.GetFiles(keys, "*", SearchOption.AllDirectories));
            Assert.Null(class_RSMail_DLL_Declare.GetKeySerialNumber());

            // Standard output is captured while the self-check runs. The finally block restores it
            // even if the check throws.
            var out_Console = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { class_RSMail_DLL_Declare.動作検証(); }
            finally { Console.SetOut(out_Console); }
            Assert.Contains("RSMailInit:成功", sw.ToString());
        }
    }
}
