// Stands in for the part of the ChinhDo Transactional File Manager library that the vendored copy
// under src/ChinhDo lacks: the operation interface.
namespace ChinhDo.Transactions.FileManager
{
    /// <summary>
    /// One file system change that can be undone. Execute makes the change, Rollback undoes it.
    /// </summary>
    public interface IRollbackableOperation
    {
        void Execute();
        void Rollback();
    }
}
