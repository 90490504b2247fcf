/*
 * Supplies an autocomplete control with organisations and their sites. OrganisationQuerySource
 * turns each query into an observable that runs one company lookup. It flattens the companies
 * found into AutoCompleteQueryResult entries, one per company followed by one per site of that
 * company. Each entry displays Title, which is the company name alone or joined with the site
 * name.
 */
using ObdeVex.Domain;
using ObdeVex.Model;
using Bralera.Common.Logging;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using WpfRxControls;

namespace ObdeVex.Modules.Common.Views.Reactive
{
    public class AutoCompleteQueryResult : IAutoCompleteQueryResult
    {
        public AutoCompleteQueryResult(OrganisationalItem item)
        {
            // Any other kind of OrganisationalItem leaves both properties null, so Title is empty.
            if (item is Company)
            {
                this.Organisation = item as Company;
            }
            else if (item is Site)
            {
                this.Site = item as Site;
                this.Organisation = this.Site.Company;
            }
        }

        public AutoCompleteQueryResult()
        {

        }

        public Company Organisation { get; set; }

        public Site Site { get; set; }

        public string Title
        {
            get
            {
                // A company named A with site B gives "A - B"; company A with no site gives "A".
                if (this.Organisation == null)
                {
                    return "";
                }

                if (this.Site != null)
                {
                    return this.Organisation.Name + " - " + this.Site.Name;
                }

                return this.Organisation.Name;
            }
        }
    }

    public class OrganisationQuerySource : IAutoCompleteQuerySource
    {
        public string Title
        {
            get { return "Organisation Source"; }
        }

        public Func<AutoCompleteQuery, IObservable<IEnumerable<IAutoCompleteQueryResult>>> QueryResultFunction
        {
            get 
            {
                // Observable.FromAsync starts GetR only on subscription, and each subscription
                // runs its own lookup.
                return q => Observable.FromAsync(() => GetR(q.Term));
            }
        }


        private async System.Threading.Tasks.Task<IEnumerable<IAutoCompleteQueryResult>> GetR(string term)
        {
            List<IAutoCompleteQueryResult> list = new List<IAutoCompleteQueryResult>();
            // The term is wrapped in % signs, so "ab" is sent as "%ab%", the SQL LIKE form of a
            // contains-match.
            var companies = await ServiceLocator.Instance.CompanyService.QueryForCompanies("%"+term+"%");

            foreach (Company c in companies)
            {
                AutoCompleteQueryResult companyResult = new AutoCompleteQueryResult();
                companyResult.Organisation = c;
                list.Add(companyResult);

                // Each company's sites come right after its own entry, so the list stays grouped
                // by company.
                foreach (Site s in c.Sites)
                {
                    companyResult = new AutoCompleteQueryResult();
                    companyResult.Organisation = c;
                    companyResult.Site = s;
                    list.Add(companyResult);
                }
            }
            return list;
        }
    }
}
