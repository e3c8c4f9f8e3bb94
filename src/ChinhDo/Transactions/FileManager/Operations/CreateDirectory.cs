using System;
using System.IO;

namespace ChinhDo.Transactions.FileManager.Operations
{
    internal sealed class CreateDirectory : IRollbackableOperation
    {
        private readonly string path;

        // The path of the folder to delete if rolling back.
        private string backupPath;

        public CreateDirectory(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Walks up to the highest ancestor that does not exist yet, so rollback removes every
        /// folder this call creates and none that were already there.
        /// </summary>
        public void Execute()
        {
            // Try to determine the correct folder to remove.
            string folder = System.IO.Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string parent = System.IO.Path.GetDirectoryName(folder);

            while (parent != null && !Directory.Exists(parent))
            {
                folder = parent;
                parent = System.IO.Path.GetDirectoryName(folder);
            }

            if (Directory.Exists(folder))
            {
                // The directory already exists; nothing to do.
            }
            else
            {
                Directory.CreateDirectory(path);
                backupPath = folder;
            }
        }

        public void Rollback()
        {
            if (backupPath != null)
            {
                // The delete is recursive, so anything placed inside the created folders after
                // Execute is removed as well.
                Directory.Delete(backupPath, true);
            }
        }
    }
}
