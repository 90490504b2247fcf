/*
 * Builds query text from a base statement plus terms joined with AND, and collects named
 * parameters that are bound when the query is created on an NHibernate session. Helpers add a term
 * only when its value is set, and caller-supplied suffixes name the parameters, so each suffix
 * must be unique within one query.
 */
using System;
using System.Collections.Generic;
using ObdeVex.Domain;
using ObdeVex.Model.Filter;
using NHibernate;

namespace ObdeVex.Model
{
	class Query
	{
        private readonly string _hql;
		public Dictionary<string, object> values = new Dictionary<string, object>();

		public List<Term> terms = new List<Term>();

        public Query(string hql)
        {
            _hql = hql;
        }

        /// <summary>
        /// Example: base "from P p" with terms "a = :x" and "b = :y" yields "from P p where a = :x
        /// and b = :y ".
        /// </summary>
        public string HQL
		{
			get
			{
				string hql = _hql;
				bool first = true;
				foreach(Term term in terms)
				{
					if(!first)
					{
						hql += " and ";
					}
					else
					{
						hql += " where ";
					}
					hql += term.Clause + " ";
					first = false;
				}
				return hql;
			}
		}

		/// <summary>
		/// Duplicate keys throw, so reusing a suffix fails at build time instead of overwriting a
		/// value.
		/// </summary>
		public Query AddValue(string key, object value)
		{
			if(values.ContainsKey(key))
				throw new Exception("Already have key " + key);

			values[key] = value;
			return this;
		}

		public Query AddTerm(string term)
		{
			terms.Add(new Term{Clause = term});
			return this;
		}

		public Query AddTerm(string term, string key, object value)
		{
			terms.Add(new Term {Clause = term});
			AddValue(key, value);
			return this;
		}

		/// <summary>
		/// Skips blank values; otherwise binds the value to fv and the tag type id to tt plus fv.
		/// </summary>
		public void TagTerm(string value, Guid tagId, string fv)
		{
			if(string.IsNullOrWhiteSpace(value))
				return;

			AddTerm("p.Id in (select t.Item_Id from AVX_TAG t where t.TypeId = :tt" + fv + " and t.TagData = :" + fv+")", fv, value);
			AddValue("tt" + fv, tagId);
		}

		/// <summary>
		/// With From and To set and fv "d", this adds field &gt;= :fd and field &lt; :td, so To is
		/// exclusive.
		/// </summary>
		public void DateTerm(DateRange value, string field, string fv)
		{
			if(value == null || value.IsEmpty) return;
			if(value.From.HasValue)
			{
				AddTerm(field + " >= :f" + fv, "f" + fv, value.From.Value);
			}
			if(value.To.HasValue)
			{
				AddTerm(field + " < :t" + fv, "t" + fv, value.To.Value);
			}
		}

		/// <summary>
		/// Always adds both terms, and a null range end counts as open.
		/// </summary>
		public void DateWithinTerm(DateTime when, string fieldFrom, string fieldTo, string fv)
		{
			AddTerm(string.Format("({0} IS NULL OR {0} <= :f{1})",fieldFrom,fv), "f" + fv , when);
			AddTerm(string.Format("({0} IS NULL OR {0} >= :t{1})",fieldTo,fv), "t" + fv , when);
		}

		public void StringTerm(string value, string field, string fv)
		{
			if(!string.IsNullOrWhiteSpace(value))
			{
				AddTerm(field + " = :" + fv, fv, value);
			}
		}

		public void EnumTerm(object value, string field, string fv)
		{
			if(value != null)
			{
				AddTerm(field + " = :" + fv, fv, value);
			}
		}

		public IQuery MakeQuery(ISession session)
		{
			IQuery query = session.CreateQuery(HQL);
			foreach(string key in values.Keys)
			{
				query.SetParameter(key, values[key]);
			}
			return query;
		}

		/// <summary>
		/// Uses the same built text and parameters, but sends them as native SQL.
		/// </summary>
		public IQuery MakeSQLQuery(ISession session)
		{
			IQuery query = session.CreateSQLQuery(HQL);
			foreach(string key in values.Keys)
			{
				query.SetParameter(key, values[key]);
			}
			return query;
		}

		internal void IdTerm(Item item, string field, string fv)
		{
			if(item == null) return;
			AddTerm(field + " = :" + fv, fv, item.Id);
		}

		internal void AddValues(Dictionary<string, object> othervalues)
		{
			foreach (string key in othervalues.Keys)
			{
				AddValue(key, othervalues[key]);
			}
		}
	}

	class Term
	{
		public string Clause { get; set; }
	}
}
