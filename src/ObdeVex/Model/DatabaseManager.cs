/*
 * Gathers the application's database reads and writes over the NHibernate session bound to the
 * current call context. Each public method wraps its work in
 * TransactionManager.RequiresTransaction, because NHibernateSessionManager.GetSession throws when
 * no session is bound. Reads use HQL join fetches, or extra queries in the same session, to load
 * related data before returning; entity saves, merges and deletes flush before leaving. Patient
 * searches build native SQL through Query, and MakeFilterTerms turns a PatientFilter into
 * sub-queries whose parameter values are copied into the outer query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Domain;
using NHibernate;
using ObdeVex.Model.Filter;
using ObdeVex.Common.Tools;

namespace ObdeVex.Model {
	public class DatabaseManager {

		/// <summary>
		/// Loads one patient by number with addresses and employments fetched; UniqueResult gives
		/// null when no patient has that number.
		/// </summary>
		public Patient FindPatientByPatientNo(string patNo) {
			return TransactionManager.RequiresTransaction(() =>
				 NHibernateSessionManager.Instance.GetSession()
				  .CreateQuery("from Patient p left join fetch p.Addresses left join fetch p.Employments e where p.PatientNumber=:patNo")
				  .SetParameter("patNo", patNo)
				  .UniqueResult<Patient>()
			);
		}
		/// <summary>
		/// Returns an employment whose window contains the date, inclusive at both ends, with a
		/// null end date counting as ongoing: start 2020-01-01 and no end matches 2023-05-01. The
		/// query has no ordering, so when several employments overlap, the one returned is
		/// whichever the database lists first; no match gives null.
		/// </summary>
		public Employment GetEmploymentAtDate(Guid patientId, DateTime date) {
			return TransactionManager.RequiresTransaction(() => {
				IList<Employment> emps = NHibernateSessionManager.Instance.GetSession()
				  .CreateQuery("from Employment e left join fetch e.Department d left join fetch e.Organisation org where e.Patient.Id = :patId and e.StartDate <= :dt and ( (e.EndDate is null ) or (e.EndDate >= :dt) )")
				  .SetParameter("patId", patientId)
				  .SetParameter("dt", date)
				  .List<Employment>();

				if (emps.Count == 0) return null;

				Employment emp = emps[0];
				OrganisationalItem org = emp.Organisation;
				// When the organisation is a site, reading its company's name loads that company
				// while the session is open, if it is mapped lazily; the string itself is not
				// used.
				if (org is Site) {
					string s = ((Site)org).Company.Name;
				}
				return emp;

			}
			);

		}


		/// <summary>
		/// Fetches a company by exact name, then fills its sites (with addresses) and its
		/// departments through two more queries in the same session. NHibernate hands back the same
		/// instance, so the discarded results initialise collections on comp. One collection join
		/// per query keeps rows from multiplying across sites and departments.
		/// </summary>
		public Company GetCompanyAndDetails(string company) {
			return TransactionManager.RequiresTransaction(() => {
				ISession s = NHibernateSessionManager.Instance.GetSession();

				Company comp = s.CreateQuery("from Company c left join fetch c.Address a where c.Name=:name")
				  .SetParameter("name", company)
				  .UniqueResult<Company>();

				// An unknown name returns null before the follow-up queries, which need comp.Id.
				if (comp == null) return null;


				s.CreateQuery("from Company c left join fetch c.Sites site left join fetch site.Address where c.id=:id")
				  .SetParameter("id", comp.Id)
				  .UniqueResult<Company>();

				s.CreateQuery("from Company c left join fetch c.Departments d where c.id=:id")
					  .SetParameter("id", comp.Id)
					  .UniqueResult<Company>();

				return comp;
			});
		}

		/// <summary>
		/// SaveOrUpdate inserts a new item or updates a detached one; Flush sends the SQL before
		/// the transaction ends.
		/// </summary>
		public void Save(Item p) {
			TransactionManager.RequiresTransaction(() => {
				ISession s = NHibernateSessionManager.Instance.GetSession();
				s.SaveOrUpdate(p);
				s.Flush();
			});
		}

		public AVModule GetModule(Guid mID) {

			return TransactionManager.RequiresTransaction(() =>
			 NHibernateSessionManager.Instance.GetSession()
			  .CreateQuery("from AVModule m left join fetch m.CurrentSettings where m.id=:id")
			  .SetParameter("id", mID)
			  .UniqueResult<AVModule>());
		}

		public Test GetTestAndTags(Guid testId) {
			return TransactionManager.RequiresTransaction(() =>
			 NHibernateSessionManager.Instance.GetSession()
			  .CreateQuery("from Test t left join fetch t.Tags left join fetch t.Session s left join fetch s.Patient p where t.id=:id")
			  .SetParameter("id", testId)
			  .UniqueResult<Test>());
		}

		public void DeleteItem(Item i) {
			TransactionManager.RequiresTransaction(() => {
				ISession s = NHibernateSessionManager.Instance.GetSession();
				s.Delete(i);
				s.Flush();
			});
		}

		/// <summary>
		/// The bulk HQL delete runs straight in the database, so summaries already loaded in the
		/// session stay in memory.
		/// </summary>
		public void DeletePatientCategorySummaries(Guid patientId) {
			TransactionManager.RequiresTransaction(() =>
			 NHibernateSessionManager.Instance.GetSession()
			  .CreateQuery("delete from CategorisationSummary cs where cs.Patient.id = :id")
			  .SetParameter("id", patientId)
			  .ExecuteUpdate()
		  );
		}

		/// <summary>
		/// Merge copies p's state onto a persistent instance and returns that instance. The lambda
		/// reassigns the captured p, so the caller gets the merged instance, not the object passed
		/// in.
		/// </summary>
		public Company SaveCompany(Company p) {
			TransactionManager.RequiresTransaction(() => {
				ISession s = NHibernateSessionManager.Instance.GetSession();
				p = s.Merge(p);
				s.Flush();
			});
			return p;
		}
		public void SaveTest(SessionRecord t) {
			TransactionManager.RequiresTransaction(() => {
				ISession s = NHibernateSessionManager.Instance.GetSession();
				s.Save(t);
				s.Flush();

			});
		}
		/// <summary>
		/// Same merge pattern as SaveCompany: the returned download is the session's instance.
		/// </summary>
		public Download StoreDownload(Download dl) {
			TransactionManager.RequiresTransaction(() => {
				ISession s = NHibernateSessionManager.Instance.GetSession();
				dl = s.Merge(dl);
				s.Flush();

			});
			return dl;
		}

		public IList<Patient> GetPatients() {
			return TransactionManager.RequiresTransaction(() =>
				NHibernateSessionManager.Instance.GetSession().CreateQuery("from Patient").List<Patient>()
			);
		}

		/// <summary>
		/// Native SQL lists every patient with the summary stored for categorisation group rId. The
		/// correlated sub-select yields null for a patient with no summary in that group, and
		/// PatientSummaryTransformer shapes each row.
		/// </summary>
		public IList<Object> GetPatientSummaries(Guid rId) {
			return TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();
				try {

					var query = session.CreateSQLQuery("select p.Id as Id, p.FirstName as FirstName, p.LastName as LastName, p.DOB as DOB, " +
													   "(SELECT cs.Summary as Categorisation FROM AVX_CategorisationSummary cs where cs.Patient_id = p.Id AND cs.CategorisationGroupId = :cId)  as Categorisation from AVX_Patient p");
					return query.SetParameter("cId", rId)
							.SetResultTransformer(new PatientSummaryTransformer())
							.List<Object>();
				} catch (Exception e) {
					throw e;
				}
			}
			);
		}
		public IList<Company> GetCompanies() {
			return TransactionManager.RequiresTransaction(() =>
				NHibernateSessionManager.Instance.GetSession().CreateQuery("from Company").List<Company>()
			);
		}

		public IList<Device> GetDevices() {
			return TransactionManager.RequiresTransaction(() => {
				return NHibernateSessionManager.Instance.GetSession().CreateQuery("from Device").List<Device>();
			}
			);
		}

		/// <summary>
		/// Lists downloads whose test belongs to no session, newest DownloadedAt first.
		/// </summary>
		public IList<Download> GetUnassignedDownloads() {
			return TransactionManager.RequiresTransaction(() => {
				return NHibernateSessionManager.Instance.GetSession().CreateQuery("from Download d left join fetch d.Test t where t.Session is null order by DownloadedAt desc").List<Download>();
			}
			);
		}


		/// <summary>
		/// Runs the same summary select as GetPatientSummaries, narrowed by a free-text name search
		/// and an optional filter.
		/// </summary>
		public IList<Object> FindPatients(Guid rId, PatientFilter filter, string search) {
			return TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();
				try {

					Query query = new Query("select p.Id as Id, p.FirstName as FirstName, p.LastName as LastName, p.DOB as DOB, (SELECT cs.Summary as Categorisation FROM AVX_CategorisationSummary cs where cs.Patient_id = p.Id AND cs.CategorisationGroupId = :cId)  as Categorisation from AVX_Patient p");
					// A search without % is wrapped for a contains match, so "smi" becomes
					// "%smi%"; text that already holds % is used as typed. Null or whitespace adds
					// no name term.
					if (!string.IsNullOrWhiteSpace(search) && !search.Contains("%")) { search = "%" + search + "%"; }
					if (!string.IsNullOrWhiteSpace(search)) query.AddTerm("((p.FirstName like :search) or (p.LastName like :search))", "search", search);
					if (filter != null) MakeFilterTerms(query, filter);

					var finalQuery = query.MakeSQLQuery(session);
					// cId is bound on the final query because the select list's sub-select uses
					// it, not any term.
					return finalQuery.SetParameter("cId", rId)
							  .SetResultTransformer(new PatientSummaryTransformer())
							  .List<Object>();
				} catch (Exception e) {
					throw e;
				}
			});
		}

		/// <summary>
		/// Adds the filter's patient fields and tags to q. The employment, session and
		/// categorisation criteria each become a sub-query of patient ids, added as a "p.Id IN
		/// (...)" clause.
		/// </summary>
		private void MakeFilterTerms(Query q, PatientFilter filter) {
			q.StringTerm(filter.PatientNo, "p.PatientNumber", "patientNumber");
			q.StringTerm(filter.Forename, "p.FirstName", "forename");
			q.StringTerm(filter.Surname, "p.LastName", "surname");
			q.EnumTerm(filter.Gender, "p.Gender", "gender");
			q.DateTerm(filter.DoB, "p.DOB", "dob");

			// Tags
			q.TagTerm(filter.Tag1, Patient.TAG_1, "tag1");
			q.TagTerm(filter.Tag2, Patient.TAG_2, "tag2");
			q.TagTerm(filter.Tag3, Patient.TAG_3, "tag3");

			// Employment
			if (!filter.Employment.IsEmpty) {
				// These parameter names differ from the outer query's, so they do not clash once
				// eq's values are merged into q.
				Query eq = new Query("select e.Patient_Id from AVX_Employment e");
				eq.StringTerm(filter.Employment.Position, "e.Position", "positionId");
				eq.IdTerm(filter.Employment.Department, "e.Department_Id", "departmentId");
				if (filter.Employment.When.HasValue) {
					eq.DateWithinTerm(filter.Employment.When.Value, "e.StartDate", "e.EndDate", "dateId");
				}

				if (filter.Employment.Organisation != null) {
					// A site matches only its own id. Any other organisation matches employments
					// at that organisation or at any item whose Company_Id is its id, so a company
					// also covers its sites.
					if (filter.Employment.Organisation is Site) {
						eq.IdTerm(filter.Employment.Organisation, "e.Organisation_Id", "siteId");
					} else {
						eq.AddTerm("(e.Organisation_Id = :orgId OR e.Organisation_Id IN ( SELECT Id from AVX_ORGITEM s WHERE s.Company_Id = :orgId))", "orgId", filter.Employment.Organisation.Id);
					}
				}

				Term employmentTerm = new Term();
				employmentTerm.Clause = "p.Id IN ( " + eq.HQL + ")";
				q.terms.Add(employmentTerm);
				// The sub-query text goes into q as a plain clause, so its parameter values must
				// be copied across to be bound.
				q.AddValues(eq.values);
			}

			// Session
			if (!filter.Session.IsEmpty) {
				Query sq = new Query("select s.Patient_Id from AVX_Session s");
				sq.DateTerm(filter.Session.SessionDate, "s.Date", "sessionDate");
				sq.DateTerm(filter.Session.RecallDate, "s.RecallDate", "recallDate");

				Term sessionTerm = new Term();
				sessionTerm.Clause = "p.Id IN (" + sq.HQL + ")";
				q.terms.Add(sessionTerm);
				q.AddValues(sq.values);
			}

			// Categorisation
			if (!filter.Categorisation.IsEmpty) {
				Query pqSub = new Query("select ppp.PATIENT_Id from AVX_CATEGORISATIONSUMMARY ppp " +
				  "JOIN AVX_TEST p2 ON p2.ID=ppp.TEST_ID " +
				  "JOIN AVX_CATEGORISATION cat ON cat.TEST_ID=p2.ID");
				string tclause = string.Empty;
				// Joins one clause per categorisation with OR, with the values written into the
				// SQL text: two entries give "(cat.CategorisationType = A and
				// cat.CategorisationValue = B) OR (...)". There are no parameters here, so no
				// values are copied to q.
				foreach (Categorisation t in filter.Categorisation.Categorisations) {
					string clause = string.Format("(cat.CategorisationType = {0} and cat.CategorisationValue = {1}) ", t.CategorisationType, t.CategorisationValue);

					if (tclause == string.Empty) {
						tclause = clause;
					} else {
						tclause = tclause + "OR " + clause;
					}
				}
				pqSub.AddTerm(tclause);
				Term hazardTerm = new Term();
				hazardTerm.Clause = "p.Id IN (" + pqSub.HQL + ")";
				q.terms.Add(hazardTerm);
			}
		}


		/// <summary>
		/// Loads a patient with its sessions and each session's records in one query; an unknown id
		/// gives null.
		/// </summary>
		public Patient GetPatient(Guid id) {
			return TransactionManager.RequiresTransaction(() =>
			 NHibernateSessionManager.Instance.GetSession()
			  .CreateQuery("from Patient p left join fetch p.Sessions s left join fetch s.Records test where p.id=:id")
			  .SetParameter("id", id)
			  .UniqueResult<Patient>()
		  );
		}


		/// <summary>
		/// Get returns null when no entry has this id.
		/// </summary>
		public AuditEntry GetAuditEntry(Guid id) {
			return TransactionManager.RequiresTransaction(() =>
			 NHibernateSessionManager.Instance.GetSession().Get<AuditEntry>(id)
		  );
		}

		/// <summary>
		/// Attaches test t to the patient's session on the calendar day of when, creating that
		/// session if none exists.
		/// </summary>
		public void AssignTestToPatient(SessionRecord t, Guid patientId, DateTime when) {
			TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();

				// Load gives references without querying first. t is re-read by id so that the
				// record belongs to this session.
				Patient p = session.Load<Patient>(patientId);
				SessionRecord t2 = session.Load<SessionRecord>(t.Id);

				// Is there already a mt for this day?
				Session tsession = null;
				// Compares dates only: when at 16:00 on 10 Oct 2014 joins a session dated 09:00
				// that day. A new session keeps when's full time.
				tsession = p.Sessions.FirstOrDefault(s => s.Date.Date == when.Date);

				if (tsession == null) {
					tsession = new Session();
					tsession.Date = when;
					p.AddSession(tsession);
				}

				tsession.AddRecord(t2);

				session.Save(tsession);
				session.Flush();
			});
		}

		/// <summary>
		/// Loads a patient with contact details, addresses and employments (organisation and
		/// department). A second query then fetches tags, which fills the same instance.
		/// </summary>
		public Patient GetPatientAndDetails(Guid id) {
			return TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();

				Patient p = session.CreateQuery("from Patient p left join fetch p.ContactDetails left join fetch p.Addresses left join fetch p.Employments emp left join fetch emp.Organisation org left join fetch emp.Department where p.id=:id")
				  .SetParameter("id", id)
				  .UniqueResult<Patient>();
				foreach (Employment emp in p.Employments) {
					OrganisationalItem org = emp.Organisation;
					if (org is Site) {
						string s = ((Site)org).Company.Name;
					}
				}

				session.CreateQuery("from Patient p left join fetch p.Tags where p.id=:id")
				  .SetParameter("id", id)
				  .UniqueResult<Patient>();

				return p;
			});
		}

		/// <summary>
		/// Like the name overload but keyed by id; an unknown id returns null.
		/// </summary>
		public Company GetCompanyAndDetails(Guid id) {
			return TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();

				Company c = session.CreateQuery("from Company c left join fetch c.Address a where c.id=:id")
				  .SetParameter("id", id)
				  .UniqueResult<Company>();

				session.CreateQuery("from Company c left join fetch c.Sites site left join fetch site.Address where c.id=:id")
				  .SetParameter("id", id)
				  .UniqueResult<Company>();

				session.CreateQuery("from Company c left join fetch c.Departments d where c.id=:id")
				  .SetParameter("id", id)
				  .UniqueResult<Company>();

				return c;
			});
		}

		/// <summary>
		/// name is used as the LIKE pattern exactly as given, so callers supply any wildcards.
		/// distinct removes the repeated company rows that the Sites fetch join produces.
		/// </summary>
		public IList<Company> FindCompanyAndSites(string name) {
			return TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();

				return session.CreateQuery("select distinct c from Company c left join fetch c.Sites a where c.Name like :search")
				  .SetParameter("search", name)
				  .List<Company>();
			});
		}

		public IList<Session> GetPatientSessionsAndTests(Guid patientId) {
			return TransactionManager.RequiresTransaction(() => NHibernateSessionManager.Instance.GetSession()
				  .CreateQuery("from Session s left join fetch s.Records t left join fetch t.Tags where s.Patient.id=:id")
				  .SetParameter("id", patientId)
				  .List<Session>());
		}

		/// <summary>
		/// Deletes, in one bulk statement, the downloads whose test belongs to any session of the
		/// patient.
		/// </summary>
		public void DeletePatientAssociatedDownloads(Guid patientId) {
			TransactionManager.RequiresTransaction(() =>
				NHibernateSessionManager.Instance.GetSession()
				 .CreateQuery("delete from Download d where d.Test.id IN (select t.id from Test t where t.Session.Patient.id=:id)")
				 .SetParameter("id", patientId)
				 .ExecuteUpdate()
		 );
		}

		public void DeleteAssociatedDownload(Guid testId) {
			TransactionManager.RequiresTransaction(() =>
				NHibernateSessionManager.Instance.GetSession()
				 .CreateQuery("delete from Download d where d.Test.id=:id")
				 .SetParameter("id", testId)
				 .ExecuteUpdate()
		 );
		}

		/// <summary>
		/// Get returns null when no T has this id.
		/// </summary>
		public T GetItemById<T>(Guid id) {
			return TransactionManager.RequiresTransaction(() => NHibernateSessionManager.Instance.GetSession().Get<T>(id));
		}

		public Item Merge(Item item) {
			TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();
				item = session.Merge(item);
				session.Flush();
			});
			return item;
		}
	}
}
