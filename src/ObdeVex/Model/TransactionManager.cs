using System;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
	/// <summary>
	/// Per logical call context nesting state. depth counts the Begin calls that have not yet been
	/// committed or rolled back.
	/// </summary>
	class TxnData
	{
		public Guid txnId = Guid.NewGuid();
		public int depth;

		public override string ToString()
		{
			return "Transaction " + txnId + " [" + depth + "]";
		}
	}

	public class TransactionManagerException : Exception
	{
		public TransactionManagerException(string reason) : base(reason) {}
	}

	public class TransactionManager
	{
		private const string TRANSACTION_KEY = "TXN_DATA";

		private TransactionManager()
		{
		}

        /// <summary>
        /// Run the provided function within a transaction on a thread-pool thread.
        /// </summary>
        /// <remarks>
        /// If there is already a transaction in progress, we will simply rely on the
        /// commit/rollback of the parent. Ie. so nested calls to this function do not break
        /// the parent functions transactions.
        /// </remarks>
        /// <param name="f">A function to run within the transaction.</param>
        /// <returns>A task that completes when the function has run.</returns>
        public static Task InTransactionAsync(Action f)
        {
            // The logical call context flows into the task, so a transaction already open in the
            // caller is joined rather than a new one begun.
            return Task.Run(() => 
            { 
                InTransaction(f); 
            });
        }
        /// <summary>
        /// Run the provided function within the transaction already in progress.
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="TransactionManagerException"/> if no transaction is in progress.
        /// </remarks>
        /// <param name="f">A function to run within the transaction.</param>
        public static void RequiresTransaction(Action f)
        {
            // BeginTransaction(false) throws a TransactionManagerException when no transaction
            // data exists; the rollback then has nothing to do and that exception goes up.
            try
            {
                Instance.BeginTransaction(false);
                f.Invoke();
                Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                Instance.RollbackTransaction();
                // "throw e" resets the stack trace to this line.
                throw e;
            }
        }

		/// <summary>
		/// Run the provided function within a transaction in the main thread of execution.
		/// </summary>
		/// <remarks>
		/// If there is already a transaction in progress, we will simply rely on the 
		/// commit/rollback of the parent. Ie. so nested calls to this function do not break 
		/// the parent functions transactions.
		/// </remarks>
		/// <param name="f">A function to run within the transaction.</param>
        public static void InTransaction(Action f)
		{
			try
			{
				Instance.BeginTransaction(true);
				f.Invoke();
				Instance.CommitTransaction();
			}
			catch(Exception e)
			{
				Instance.RollbackTransaction();
				throw e;
			}
		}

        /// <summary>
        /// Run the provided function within a transaction on a thread-pool thread.
        /// </summary>
        /// <remarks>
        /// If there is already a transaction in progress, we will simply rely on the
        /// commit/rollback of the parent. Ie. so nested calls to this function do not break
        /// the parent functions transactions.
        /// </remarks>
        /// <param name="f">A function to run within the transaction.</param>
        /// <returns>The return value of the provided function.</returns>
        public static Task<T> InTransactionAsync<T>(Func<T> f)
        {
            return Task.Run(() =>
            {
                return InTransaction(f);
            });
        }
        /// <summary>
        /// Run the provided function within a transaction in the main thread of execution.
        /// </summary>
        /// <remarks>
        /// If there is already a transaction in progress, we will simply rely on the
        /// commit/rollback of the parent. Ie. so nested calls to this function do not break
        /// the parent functions transactions.
        /// </remarks>
        /// <param name="f">A function to run within the transaction.</param>
        /// <returns>The return value of the provided function.</returns>
        public static T InTransaction<T>(Func<T> f)
        {
            try
            {
                Instance.BeginTransaction(true);
                T rv = f.Invoke();
                Instance.CommitTransaction();
                return rv;
            }
            catch (Exception e)
            {
                Instance.RollbackTransaction();
                throw e;
            }
        }
        /// <summary>
        /// Run the provided function within the transaction already in progress.
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="TransactionManagerException"/> if no transaction is in progress.
        /// </remarks>
        /// <param name="f">A function to run within the transaction.</param>
        /// <returns>The return value of the provided function.</returns>
        public static T RequiresTransaction<T>(Func<T> f)
        {
            try
            {
                Instance.BeginTransaction(false);
                T rv = f.Invoke();
                Instance.CommitTransaction();
                return rv;
            }
            catch (Exception e)
            {
                Instance.RollbackTransaction();
                throw e;
            }
        }
        /// <summary>
        /// Only the outermost Begin, at depth 0, opens the NHibernate transaction; inner calls just
        /// raise the depth.
        /// </summary>
        public void BeginTransaction(bool createIfNotPresent)
		{
			TxnData txnData = GetTransactionData(createIfNotPresent);

			if (txnData.depth == 0)
			{
				NHibernateSessionManager.Instance.BeginTransaction();
			}

			txnData.depth++;
		}

		/// <summary>
		/// Only the last commit, when depth returns to 0, flushes, commits, closes the session and
		/// clears the context data. Inner commits only lower the depth.
		/// </summary>
		public void CommitTransaction()
		{
			TxnData txnData = GetTransactionData(false);

			txnData.depth--;

			if (txnData.depth == 0)
			{
				// The flush runs before the commit so pending changes and interceptor audit hooks
				// run inside the transaction.
				NHibernateSessionManager.Instance.GetSession().Flush();
				NHibernateSessionManager.Instance.CommitTransaction();			
				NHibernateSessionManager.Instance.CloseSession();
				ClearTransactionData();
			}
		}

		/// <summary>
		/// Any rollback, at any depth, ends the whole transaction and clears the data. A later
		/// outer Rollback then has nothing left to roll back, so the exception that caused the
		/// first one goes up unchanged.
		/// </summary>
		public void RollbackTransaction()
		{
			if (System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(TRANSACTION_KEY) == null) return;

			TxnData txnData = GetTransactionData(false);

			txnData.depth--;

			NHibernateSessionManager.Instance.RollbackTransaction();
			ClearTransactionData();
		}

		private TxnData GetTransactionData(bool create)
		{
			// LogicalGetData flows to child tasks, so async work started inside a transaction
			// shares the same TxnData and depth.
			TxnData txnData = (TxnData)System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(TRANSACTION_KEY);

			if ((txnData == null) && (create == true))
			{
				txnData = new TxnData();
				System.Runtime.Remoting.Messaging.CallContext.LogicalSetData(TRANSACTION_KEY, txnData);
			}

			if (txnData == null)
			{
				throw new TransactionManagerException(
                    string.Format("Could not get transaction (Create={0})", create));
			}

			return txnData;
		}
		
		private void ClearTransactionData()
		{
			System.Runtime.Remoting.Messaging.CallContext.LogicalSetData(TRANSACTION_KEY, null);
		}

		public static TransactionManager Instance { get { return Nested.TransactionManager; } }
		/// <summary>
		/// A nested class with a static constructor makes creation of the singleton lazy and
		/// thread-safe.
		/// </summary>
		class Nested
		{
			internal static readonly TransactionManager TransactionManager;
			static Nested() { TransactionManager = new TransactionManager(); }
		}
	}
}
