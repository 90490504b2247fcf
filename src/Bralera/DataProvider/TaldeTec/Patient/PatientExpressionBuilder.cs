/*
 * Builds one filter string by joining per-column fragments with "&&".
 * SetTranslationWithCorrespondingTypes must supply the (property, type, column) list before any
 * AddCondition call. Each AddCondition call resolves a name against that list and asks
 * ExpresionFactory for a fragment. The fragment is stored under the column, so a later call for
 * the same property replaces it, or removes it when the value is empty. GetExpression joins the
 * fragments that remain.
 */
using Bralera.DataProvider.TaldeTec.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class PatientExpressionBuilder
    {
        private IDictionary<string, string> conditions = new Dictionary<string, string>();
        private IList<(string property, Type type, string column)> translationPropertyTypes;
        public PatientExpressionBuilder AddCondition(string columnName, string value)
        {
            // Without a translation list no name can be resolved, so AddCondition throws if
            // SetTranslationWithCorrespondingTypes has not been called first.
            if (this.translationPropertyTypes == null)
            {
                throw new ArgumentNullException(nameof(this.translationPropertyTypes));
            }

            // Names are matched against the property element, not the column. Names absent from
            // the list are ignored and the builder is returned unchanged.
            if (this.translationPropertyTypes.Any(x => x.property == columnName))
            {
                (string prop, Type propType, string col) = this.translationPropertyTypes.Where(x => x.property == columnName).FirstOrDefault();
                var expr = ExpresionFactory.GetExpresion(prop, propType, col, value);
                // A null or empty value clears a stored condition for this column, and a non-empty
                // value overwrites it. For a column not yet stored, an empty value adds nothing.
                if (this.conditions.ContainsKey(col))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        this.conditions.Remove(col);
                    }
                    else
                    {
                        this.conditions[col] = expr;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        return this;
                    }
                    else
                    {
                        this.conditions.Add(col, expr);
                    }
                }
            }

            return this;
        }

        public string GetExpression()
        {
            // With fragments A and B stored this yields "A && B". With none stored it yields an
            // empty string.
            return string.Join(" && ", this.conditions.Values.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public PatientExpressionBuilder SetTranslationWithCorrespondingTypes(IList<(string property, Type type, string column)> translationPropertyTypes)
        {
            this.translationPropertyTypes = translationPropertyTypes;
            return this;
        }
    }
}
