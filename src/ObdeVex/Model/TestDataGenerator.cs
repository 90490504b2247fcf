/*
 * Seeds the database in one transaction with a device, a company holding one site and one
 * department, a patient employed there with a home address, and one session for that patient.
 */
using System;
using System.Collections.Generic;
using ObdeVex.Domain;
using FluorineFx.Configuration;
using NHibernate;
using System.Linq;


namespace ObdeVex.Model {
	public class TestDataGenerator {
		public void InitDb() {
			TransactionManager.RequiresTransaction(() => {
				ISession session = NHibernateSessionManager.Instance.GetSession();

				Device t = new Device();
				t.SerialNumber = "123123";
				t.Type = "Tymp";
				session.Save(t);

				// The company is built first because the employment takes its first department and
				// first site.
				Company c = makeCompany();
				session.Save(c);

				Patient p = new Patient();
				p.FirstName = "Eric";
				p.LastName = "Twinge";
				p.Gender = Gender.Male;
				p.Title = "Mr";
				p.PatientNumber = "123X";
				p.DOB = new DateTime(2001, 5, 4);

				Employment e = new Employment();
				e.Position = "Superhero";
				e.Department = c.Departments.ToArray()[0];
				e.Organisation = c.Sites.ToArray()[0];
				e.Patient = p;
				p.Employments = new List<Employment>();
				p.Employments.Add(e);

				PatientAddress ad = new PatientAddress();
				ad.Address1 = "29 Acacia Road";
				ad.Address2 = "Beanotown";
				ad.City = "Anyplace";
				ad.Country = "Wessex";
				ad.Postcode = "WO21 8AW";
				ad.Type = AddressType.Home;
				p.Addresses = new List<PatientAddress>();
				p.Addresses.Add(ad);
				ad.Patient = p;

				session.Save(p);
				// p is saved before the session is created and linked to it through p.AddSession;
				// Flush then writes everything before the transaction ends.
				Session pm = new Session();
				pm.Date = new DateTime(2014, 10, 10, 14, 15, 0);
				pm.Patient = p;
				p.Sessions = new List<Session>();
				p.AddSession(pm);

				session.Save(pm);

				session.Save(pm);
				session.Flush();
			});
		}

		/// <summary>
		/// Builds an unsaved company with one site and one department, each pointing back at the
		/// company.
		/// </summary>
		protected Company makeCompany() {
			Company c = new Company();
			c.Name = "Bananacorp";

			Site s = new Site();
			s.Company = c;
			s.Name = "Head Office";

			c.Sites = new List<Site>();
			c.Sites.Add(s);

			Department d = new Department();
			d.Name = "Crimefighting";
			d.Company = c;
			c.Departments = new List<Department>();
			c.Departments.Add(d);

			return c;
		}
	}
}
