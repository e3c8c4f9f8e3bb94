/*
 * Starts a background file download through WebClient and sends its progress and completion events
 * to virtual handlers that subclasses override; the URI and path given to the constructor are read
 * when fn_RunAsync is called.
 */
using System;
using System.IO.Compression;
using System.Windows.Forms;
namespace GalveVia
{
    //백그라운드로 파일 다운로드하여 완료 Event 처리
    public abstract class File_Asynchronously_DownLoad
    {
        //다운로드 URI
        public string p_str_Uri { get; set; }
        //저장 경로
        public string p_str_Path { get; set; }

        public File_Asynchronously_DownLoad(string str_URI, string str_Path)
        {
            this.p_str_Uri = str_URI;
            this.p_str_Path = str_Path;
        }
        public void fn_RunAsync()
        {
            // A new WebClient is made on each call, so every call starts its own download.
            System.Net.WebClient wc = new System.Net.WebClient();
            wc.DownloadProgressChanged += fn_DownloadProgressChanged;
            wc.DownloadFileCompleted += fn_DownloadFileCompleted;
            // Returns at once while the download continues in the background; an ill-formed URI
            // string makes the Uri constructor throw here.
            wc.DownloadFileAsync(new Uri(this.p_str_Uri), this.p_str_Path);
        }

        public virtual void fn_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Empty by default; an override can read e.Error and e.Cancelled to tell whether the file
        /// was saved.
        /// </summary>
        public virtual void fn_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
        }

    }

}
