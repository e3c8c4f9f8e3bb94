using System.IO;

namespace ChinhDo.Transactions.FileManager.Operations
{
    /// <summary>
    /// A subclass sets backupPath in Execute when a file existed before the change. A null
    /// backupPath means the file counts as newly created, and Rollback deletes it.
    /// </summary>
    internal abstract class SingleFileOperation : IRollbackableOperation, System.IDisposable
    {
        protected readonly string path;

        // The path where a backup version of the file can be found.
        protected string backupPath;
        bool disposed;

        public SingleFileOperation(string path)
        {
            this.path = path;
        }

        ~SingleFileOperation()
        {
            InnerDispose();
        }

        public abstract void Execute();

        public void Rollback()
        {
            if (backupPath != null)
            {
                // Copy back the original version of the file.
                string dir = Path.GetDirectoryName(path);
                // The folder may have been removed since Execute, and File.Copy does not create
                // it.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.Copy(backupPath, path, true);
            }
            else
            {
                // If no original file existed, and a new one was created, we can simple remove it on a rollback.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
        public void Dispose()
        {
            InnerDispose();
            System.GC.SuppressFinalize(this);
        }
        private void InnerDispose()
        {
            if (!disposed)
            {
                if (backupPath != null)
                {
                    var fi = new FileInfo(backupPath);
                    // File.Delete rejects read-only files, so the attribute is cleared first.
                    if (fi.IsReadOnly)
                    {
                        fi.Attributes = FileAttributes.Normal;
                    }
                    File.Delete(backupPath);
                }
                disposed = true;
            }
        }
    }
}
