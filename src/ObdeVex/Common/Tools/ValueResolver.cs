/*
 * Chooses a result by testing an input against rule sets in the order they were registered.
 * Register adds a rule set and returns it, so predicates can be chained onto it with AddRule. A
 * rule set matches when all of its predicates return true, and its result factory then supplies
 * the value. ResolveFirstMatch throws when nothing matches, while TryResolveFirstMatch reports
 * failure through its return value instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Common.Tools
{
    public sealed class ValueResolver<TResultType, TInputType>
    {
        /// <summary>
        /// Registration order is evaluation order; entries are only removed by Clear.
        /// </summary>
        List<IRuleSet<TResultType, TInputType>> data = new List<IRuleSet<TResultType, TInputType>>();

        public void Clear()
        {
            data.Clear();
        }

        public IRuleSet<TResultType, TInputType> Register(TResultType result)
        {
            // The fixed result is captured in a closure, so every match returns the same value;
            // the factory overload instead calls its function on each match.
            var newRuleSet = new RuleSet<TResultType, TInputType>(() => result);
            data.Add(newRuleSet);
            return newRuleSet;
        }

        public IRuleSet<TResultType, TInputType> Register(Func<TResultType> resultFactory)
        {
            var newRuleSet = new RuleSet<TResultType, TInputType>(resultFactory);
            data.Add(newRuleSet);
            return newRuleSet;
        }

        public TResultType ResolveFirstMatch(TInputType input)
        {
            // OfType keeps only RuleSet instances, the type that both Register overloads create.
            foreach (var ruleSet in data.OfType<RuleSet<TResultType, TInputType>>())
            {
                bool pass = true;
                foreach (var rule in ruleSet.Rules)
                {
                    // Stops at the first failing predicate. A rule set with no predicates matches
                    // every input, so one registered last acts as a fallback.
                    pass &= rule(input);
                    if (!pass)
                    {
                        break;
                    }
                }

                if (pass)
                {
                    return ruleSet.ResultFactory();
                }
            }

            // Exceptions thrown by predicates or by the factory propagate unchanged.
            throw new InvalidOperationException("No ruleset defined that matches given input object");
        }


        public bool TryResolveFirstMatch(TInputType input, out TResultType outValue)
        {
            try
            {
                foreach (var ruleSet in data.OfType<RuleSet<TResultType, TInputType>>())
                {
                    bool pass = true;
                    foreach (var rule in ruleSet.Rules)
                    {
                        pass &= rule(input);
                        if (!pass)
                        {
                            break;
                        }
                    }

                    if (pass)
                    {
                        outValue = ruleSet.ResultFactory();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from a predicate or the factory is swallowed and reported the same
                // way as no match.
                outValue = default;
                return false;
            }

            outValue = default;
            return false;
        }
    }

    /// <summary>
    /// Holds the predicates added through AddRule and the factory that runs when all of them pass.
    /// </summary>
    class RuleSet<TResultType, TInputType> : IRuleSet<TResultType, TInputType>
    {
        internal List<Func<TInputType, bool>> Rules = new List<Func<TInputType, bool>>();
        public Func<TResultType> ResultFactory;

        public RuleSet(Func<TResultType> resultFacotry)
        {
            ResultFactory = resultFacotry;
        }

        public IRuleSet<TResultType, TInputType> AddRule(Func<TInputType, bool> predicate)
        {
            Rules.Add(predicate);
            // Returns itself so that AddRule calls chain after Register.
            return this;
        }
    }
}
