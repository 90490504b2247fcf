using System;

using NHibernate;
using NHibernate.Classic;


namespace ObdeVex.Model.NHibernate
{
    /// <summary>
    /// Stamps one audit id on every entity saved or flushed through this interceptor, then writes a
    /// single N_AUDIT row before the commit.
    /// </summary>
    public class AuditInterceptor:EmptyInterceptor
    {

		/// <summary>
		/// The user and function values are fixed, and the time is set when the interceptor is built.
		/// The id is shared by every save until its audit row is written, then a new one is taken.
		/// </summary>
		private readonly string function = "Func";
		private readonly string user = "me";
		Guid auditId = Guid.NewGuid();
		readonly DateTime when = DateTime.Now;

		private bool savedItems;

        #region IInterceptor Members

		public override bool OnFlushDirty (object entity, object id, object[] currentState, object[] previousState, string[] propertyNames, global::NHibernate.Type.IType[] types)
		{
			savedItems = true;
			// Returning true tells NHibernate the state array was changed and must be persisted.
			if (setAudit(currentState, propertyNames))
				return true;
			return base.OnFlushDirty (entity, id, currentState, previousState, propertyNames, types);
		}

		public override bool OnSave (object entity, object id, object[] state, string[] propertyNames, global::NHibernate.Type.IType[] types)
		{
			savedItems = true;
			if (setAudit(state, propertyNames))
				return true;
			return base.OnSave (entity, id, state, propertyNames, types);
		}

		private bool setAudit(object[] state, string[] propertyNames)
		{
			// Entities with no AuditId property are still saved but keep their state unchanged.
			// They do set savedItems, so the audit row is still written.
			int auditIdIndex = Array.IndexOf(propertyNames, "AuditId");
			if(auditIdIndex == -1) return false;

			var value = state[auditIdIndex];
			if ( value == null || !auditId.Equals(value) )
			{
				state[auditIdIndex] = auditId;
				return true;
			}
			return false;
		}

        public override void BeforeTransactionCompletion (global::NHibernate.ITransaction tx)
		{
			// The audit row is written only when at least one entity was saved or flushed since
			// this interceptor was created or its last audit row was written.
			if(!savedItems) return;

			NHibernateSessionManager.Instance.GetSession().CreateSQLQuery(
					"INSERT INTO N_AUDIT (ID, WHENDONE, USER, FUNCTION) VALUES (:id, :w, :u, :f)")
					.SetParameter("id", auditId)
					.SetParameter("w", when)
					.SetParameter("u", user)
					.SetParameter("f", function).ExecuteUpdate();

			savedItems = false;
			auditId = Guid.NewGuid();
        }

        #endregion
    }
}
