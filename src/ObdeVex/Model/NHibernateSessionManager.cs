using System;
using System.Runtime.Remoting.Messaging;
using NHibernate;
using NHibernate.Cfg;
using ObdeVex.Domain;
using ICallbackNHException = NHibernate.Cache.CacheException;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model.NHibernate;

namespace ObdeVex.Model {
	/// <summary>
	/// NHibernateSessionManager handles all NHibernate object management using a singleton.
	/// To configure NHibernate, simply call the Init method once.
	/// </summary>
	public sealed class NHibernateSessionManager {
		private const string TRANSACTION_KEY = "CONTEXT_TRANSACTION";
		private const string SESSION_KEY = "CONTEXT_SESSION";

		private ISessionFactory sessionFactory;
		public string Password { get; set; }
		public string DatabaseFile { get; set; }

		private string ConnectionString {
			get {
				string ConnectionString = "Data Source=" + this.DatabaseFile;
				// No password (null or empty) leaves the database unencrypted.
				if (!string.IsNullOrEmpty(Password)) {
					ConnectionString += ";Password=" + Password;
				}
				return ConnectionString;
			}
		}
		/// <summary>
		/// Property to retrieve the current context's transaction.
		/// </summary>
		private ITransaction ContextTransaction {
			get {
				if (IsInWebContext()) {
					return null;
				} else {
					// Logical call context data flows into async calls and child threads started
					// from this context.
					return (ITransaction)CallContext.LogicalGetData(TRANSACTION_KEY);
				}
			}
			set {
				if (!IsInWebContext()) {
					CallContext.LogicalSetData(TRANSACTION_KEY, value);
				}
			}
		}

		/// <summary>
		/// Property for managing the context's session
		/// </summary>
		private ISession ContextSession {
			get {
				if (IsInWebContext()) {
					return null;
				} else {
					return (ISession)CallContext.LogicalGetData(SESSION_KEY);
				}
			}
			set {
				if (!IsInWebContext()) {
					CallContext.LogicalSetData(SESSION_KEY, value);
				}
			}
		}

		/// <summary>
		/// Post a trivial query to the database, to ensure it's still there
		/// </summary>
		public void TestDB() {
			Model.TransactionManager.InTransaction(() =>
				Instance.GetSession().CreateSQLQuery("SELECT COUNT(*) FROM AVX_TAG").UniqueResult() );
		}

		public void ChangePassword(string NewPassword) {
			using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(ConnectionString)) {
				connection.Open();
				// An empty new password becomes null so the database is left unencrypted.
				if (string.Empty.Equals(NewPassword)) NewPassword = null;
				connection.ChangePassword(NewPassword);
			}
			// Password is updated only after ChangePassword succeeds, then the factory is rebuilt
			// so new sessions use the new connection string.
			Password = NewPassword;
			InitSessionFactory();
		}

		private void InitSessionFactory() {
			try {
				Configuration c = new Configuration();

				c.SetProperty(global::NHibernate.Cfg.Environment.ConnectionString, ConnectionString);
				c.Configure();
				c.AddAssembly(typeof(Device).Assembly);

                sessionFactory = c.BuildSessionFactory();



                // SchemaUpdate alters the schema to match the mappings; Execute(false, true)
                // applies it without writing the script out.
                global::NHibernate.Tool.hbm2ddl.SchemaUpdate su = new global::NHibernate.Tool.hbm2ddl.SchemaUpdate(c);
                su.Execute(false, true);

			} catch (Exception e) {
                throw e;
			}

		}

		/// <summary>
		/// Only checks that no session is open; the interceptor passed in is not stored.
		/// </summary>
		public void RegisterInterceptor(IInterceptor interceptor) {
			ISession session = ContextSession;

			if (session != null && session.IsOpen) {
				throw new ICallbackNHException("You cannot register an interceptor once a session has already been opened");
			}
		}

		public ISession OpenSession() {
			return OpenSession(new AuditInterceptor());
		}

		public ISession GetSession() {
			if (ContextSession == null) {
				throw new ICallbackNHException("No session open");
			}
			return ContextSession;
		}

		/// <summary>
		/// Reuses the context session when one exists, so the interceptor only applies to a newly
		/// opened session.
		/// </summary>
		private ISession OpenSession(IInterceptor interceptor) {
			ISession session = ContextSession;

			if (session == null) {
				if (interceptor != null) {
					session = sessionFactory.OpenSession(interceptor);
				} else {
					session = sessionFactory.OpenSession();
				}
				ContextSession = session;
			}

			return session;
		}

		public void CloseSession() {
			ISession session = ContextSession;

			if (session != null && session.IsOpen) {
				// Flushes before closing so pending changes are sent; without an open transaction
				// they may not be committed.
				session.Flush();
				session.Close();
			}

			ContextSession = null;
		}

		/// <summary>
		/// Begins a NHibernate transaction on the threadbound ISession
		/// </summary>
		public void BeginTransaction() {
			ITransaction transaction = ContextTransaction;

			if (transaction == null) {
				// Opens the context session if needed; a transaction already in the context is
				// kept, so nested begins join it.
				transaction = OpenSession().BeginTransaction();
				ContextTransaction = transaction;
			}
		}

		/// <summary>
		/// Commits a transaction in progress
		/// </summary>
		public void CommitTransaction() {
			ITransaction transaction = ContextTransaction;

			try {
				if (HasOpenTransaction()) {
					transaction.Commit();
					ContextTransaction = null;
				}
			} catch (HibernateException) {
				// A failed commit rolls back and closes the session before rethrowing.
				RollbackTransaction();
				throw;
			}
		}

		public bool HasOpenTransaction() {
			ITransaction transaction = ContextTransaction;
			return transaction != null && !transaction.WasCommitted && !transaction.WasRolledBack;
		}

		/// <summary>
		/// Rolls back a NHibernate transaction on the threadbound ISession
		/// </summary>
		public void RollbackTransaction() {
			ITransaction transaction = ContextTransaction;

			try {
				if (HasOpenTransaction()) {
					transaction.Rollback();
				}

				// The transaction is cleared even if none was open, and the session is always
				// closed afterwards.
				ContextTransaction = null;
			} finally {
				if (ContextSession != null && ContextSession.IsOpen) ContextSession.Clear();
				CloseSession();
			}
		}


		//*** PRIVATE METHODS AND PROPERTIES ***//

		/// <summary>
		/// Web contexts are not supported, so this always reports false.
		/// </summary>
		/// <returns></returns>
		private bool IsInWebContext() {
			return false;
		}

		public static NHibernateSessionManager Instance {
			get { return Nested.NHibernateSessionManager; }
		}


		private NHibernateSessionManager() {
			string appData_Dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
 			// The database lives in the user's roaming application data folder unless DatabaseFile
 			// is changed before Init.
 			DatabaseFile = System.IO.Path.Combine(appData_Dir, "AmpliView.sqlite");

		}

		/// <summary>
		/// Must be called once before any session is opened, since sessionFactory is null until
		/// then.
		/// </summary>
		public void Init() {
			InitSessionFactory();
		}

		// Nested class to implement Singleton instance
		private class Nested {
			// Explicit static constructor to tell C# compiler
			// not to mark type as beforefieldinit
			static Nested() {
			}

			internal static readonly NHibernateSessionManager NHibernateSessionManager =
				new NHibernateSessionManager();
		}
	}
}
