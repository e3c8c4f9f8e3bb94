// Stands in for the ChinhDo Transactional File Manager library's TxFileManager and its enlistment
// (only CreateDirectory and Move), which the vendored copy under src/ChinhDo lacks.
using System;
using System.Collections.Generic;
using System.Transactions;

namespace ChinhDo.Transactions.FileManager
{
    /// <summary>
    /// File operations that join the ambient transaction: each runs at once and is undone, newest
    /// first, when the transaction rolls back. Without an ambient transaction they just run.
    /// </summary>
    public class TxFileManager
    {
        /// <summary>
        /// One enlistment per transaction, keyed by its local identifier.
        /// </summary>
        private static readonly Dictionary<string, TxEnlistment> _enlistments = new Dictionary<string, TxEnlistment>();

        public void CreateDirectory(string path)
        {
            EnlistOperation(new Operations.CreateDirectory(path));
        }

        public void Move(string srcFileName, string destFileName)
        {
            EnlistOperation(new Operations.Move(srcFileName, destFileName));
        }

        private static void EnlistOperation(IRollbackableOperation operation)
        {
            Transaction tx = Transaction.Current;
            if (tx == null)
            {
                operation.Execute();
                (operation as IDisposable)?.Dispose();
                return;
            }
            TxEnlistment enlistment;
            lock (_enlistments)
            {
                string id = tx.TransactionInformation.LocalIdentifier;
                if (!_enlistments.TryGetValue(id, out enlistment))
                {
                    enlistment = new TxEnlistment(tx);
                    _enlistments.Add(id, enlistment);
                    tx.TransactionCompleted += (s, e) => { lock (_enlistments) _enlistments.Remove(id); };
                }
            }
            enlistment.EnlistOperation(operation);
        }

        /// <summary>
        /// Keeps the operations run in one transaction. Commit keeps their changes; Rollback undoes
        /// them in reverse order. Either way the backups are then deleted.
        /// </summary>
        private sealed class TxEnlistment : IEnlistmentNotification
        {
            private readonly List<IRollbackableOperation> _journal = new List<IRollbackableOperation>();

            public TxEnlistment(Transaction tx)
            {
                tx.EnlistVolatile(this, EnlistmentOptions.None);
            }

            /// <summary>
            /// An operation that throws in Execute is not journaled, so it is not rolled back.
            /// </summary>
            public void EnlistOperation(IRollbackableOperation operation)
            {
                operation.Execute();
                _journal.Add(operation);
            }

            public void Prepare(PreparingEnlistment preparingEnlistment)
            {
                preparingEnlistment.Prepared();
            }

            public void Commit(Enlistment enlistment)
            {
                Done(enlistment);
            }

            public void Rollback(Enlistment enlistment)
            {
                // A rollback that throws stops here and the exception reaches the caller.
                for (int i = _journal.Count - 1; i >= 0; i--) _journal[i].Rollback();
                Done(enlistment);
            }

            public void InDoubt(Enlistment enlistment)
            {
                Rollback(enlistment);
            }

            private void Done(Enlistment enlistment)
            {
                foreach (IRollbackableOperation operation in _journal) (operation as IDisposable)?.Dispose();
                _journal.Clear();
                enlistment.Done();
            }
        }
    }
}
