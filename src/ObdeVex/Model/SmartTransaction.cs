/*
 * Wraps the shared NHibernate session transaction so that nested users commit only a transaction
 * they started themselves.
 */
namespace ObdeVex.Model
{
	public class SmartTransaction
	{
		/// <summary>
		/// True only if Begin opened the transaction itself; Commit commits only then, leaving an
		/// outer transaction to its owner.
		/// </summary>
		private bool _transactionOwner;

		public bool IsActive { get; private set; }

		public void Begin()
		{
			if(IsActive) return;

			try
			{
				_transactionOwner = !NHibernateSessionManager.Instance.HasOpenTransaction();
				if(_transactionOwner) NHibernateSessionManager.Instance.BeginTransaction();
				IsActive = true;
			}
			catch
			{
				_transactionOwner = false;
				IsActive = false;
				throw;
			}
		}

		public void Commit()
		{
			if(!IsActive || !NHibernateSessionManager.Instance.HasOpenTransaction())
			{
				IsActive = false;
				return;
			}

			try
			{
				if(_transactionOwner) NHibernateSessionManager.Instance.CommitTransaction();
			}
			catch
			{
				NHibernateSessionManager.Instance.RollbackTransaction();
				throw;
			}
			finally
			{
				IsActive = false;
			}
		}

		/// <summary>
		/// Unlike Commit, rolls back any open transaction regardless of ownership.
		/// </summary>
		public void Rollback()
		{
			IsActive = false;
			if(!NHibernateSessionManager.Instance.HasOpenTransaction()) return;
			NHibernateSessionManager.Instance.RollbackTransaction();
		
		}
	}
}
