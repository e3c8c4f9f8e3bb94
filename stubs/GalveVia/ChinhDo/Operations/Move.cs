// Stands in for the move operation of the ChinhDo Transactional File Manager library, which the
// vendored copy under src/ChinhDo lacks.
using System.IO;

namespace ChinhDo.Transactions.FileManager.Operations
{
    /// <summary>
    /// Moves one file. Execute first copies the source into the temp folder and keeps that copy as
    /// backupPath, so Rollback removes the moved file and puts the source back from the copy.
    /// </summary>
    internal sealed class Move : SingleFileOperation, IRollbackableOperation
    {
        private readonly string destFileName;

        public Move(string sourceFileName, string destFileName)
            : base(sourceFileName)
        {
            this.destFileName = destFileName;
        }

        public override void Execute()
        {
            GalveVia.FileUtils.EnsureTempFolderExists();
            string temp = GalveVia.FileUtils.GetTempFileName(Path.GetExtension(path));
            File.Copy(path, temp);
            backupPath = temp;
            File.Move(path, destFileName);
        }

        // Re-implements the interface method: SingleFileOperation.Rollback only restores the
        // source, and the moved file must go as well. The source comes back first, so a failed
        // restore leaves the moved file in place.
        void IRollbackableOperation.Rollback()
        {
            Rollback();
            File.Delete(destFileName);
        }
    }
}
