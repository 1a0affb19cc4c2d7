// Stands in for CSLA.NET (namespace Csla.Validation): rules per object with priorities, broken
// rules and the common string rules, written from how the project calls them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Csla.Core;

namespace Csla.Validation
{
    public delegate bool RuleHandler(object target, RuleArgs e);

    public class RuleArgs
    {
        public RuleArgs(IPropertyInfo propertyInfo) { PropertyInfo = propertyInfo; }

        internal IPropertyInfo PropertyInfo { get; private set; }
        public string PropertyName { get { return PropertyInfo.Name; } }
        public string PropertyFriendlyName { get { return PropertyInfo.FriendlyName; } }
        /// <summary>Set by a failing rule: the text shown to the user.</summary>
        public string Description { get; set; }
    }

    [Serializable]
    public class BrokenRule
    {
        internal BrokenRule(string ruleName, string property, string description)
        {
            RuleName = ruleName;
            Property = property;
            Description = description;
        }

        public string RuleName { get; private set; }
        public string Property { get; private set; }
        public string Description { get; private set; }
    }

    public class BrokenRulesCollection : ReadOnlyCollection<BrokenRule>
    {
        internal BrokenRulesCollection(IList<BrokenRule> list) : base(list.ToList()) { }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, this.Select(b => b.Description));
        }
    }

    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }

    public class ValidationRules
    {
        private sealed class Rule
        {
            public RuleHandler Handler;
            public RuleArgs Args;
            public int Priority;
            public string Name { get { return Handler.Method.Name + "://" + Args.PropertyName; } }
        }

        private readonly BusinessBase _target;
        private readonly List<Rule> _rules = new List<Rule>();

        internal ValidationRules(BusinessBase target) { _target = target; }

        public void AddRule(RuleHandler handler, IPropertyInfo propertyInfo) { AddRule(handler, new RuleArgs(propertyInfo), 0); }
        public void AddRule(RuleHandler handler, IPropertyInfo propertyInfo, int priority) { AddRule(handler, new RuleArgs(propertyInfo), priority); }
        public void AddRule(RuleHandler handler, RuleArgs args) { AddRule(handler, args, 0); }

        public void AddRule(RuleHandler handler, RuleArgs args, int priority)
        {
            _rules.Add(new Rule { Handler = handler, Args = args, Priority = priority });
        }

        public void CheckRules() { Check(_rules); }

        public void CheckRules(IPropertyInfo propertyInfo)
        {
            Check(_rules.Where(r => r.Args.PropertyName == propertyInfo.Name));
        }

        /// <summary>Per property, in priority order; once a rule fails, rules of a later priority are skipped (and not broken).</summary>
        private void Check(IEnumerable<Rule> rules)
        {
            foreach (var group in rules.ToList().GroupBy(r => r.Args.PropertyName))
            {
                int? failedAt = null;
                foreach (var rule in group.OrderBy(r => r.Priority))
                {
                    string broken = null;
                    if (failedAt == null || rule.Priority <= failedAt)
                    {
                        rule.Args.Description = null;
                        if (!rule.Handler(_target, rule.Args))
                        {
                            broken = string.IsNullOrEmpty(rule.Args.Description) ? rule.Name : rule.Args.Description;
                            failedAt = failedAt ?? rule.Priority;
                        }
                    }
                    _target.SetBrokenRule(rule.Name, rule.Args.PropertyName, broken);
                }
            }
        }
    }

    public static class CommonRules
    {
        public static bool StringRequired(object target, RuleArgs e)
        {
            if (!string.IsNullOrEmpty(Convert.ToString(Value(target, e)))) return true;
            e.Description = string.Format("{0} requerido.", e.PropertyFriendlyName);
            return false;
        }

        public static bool StringMaxLength(object target, RuleArgs e)
        {
            int max = ((MaxLengthRuleArgs)e).MaxLength;
            if (Convert.ToString(Value(target, e)).Length <= max) return true;
            e.Description = string.Format("{0} não pode exceder {1} caracteres.", e.PropertyFriendlyName, max);
            return false;
        }

        private static object Value(object target, RuleArgs e)
        {
            var obj = target as BusinessBase;
            if (obj != null) return obj.ReadValue(e.PropertyInfo);
            var property = target.GetType().GetProperty(e.PropertyName);
            return property == null ? null : property.GetValue(target, null);
        }

        public class MaxLengthRuleArgs : RuleArgs
        {
            public MaxLengthRuleArgs(IPropertyInfo propertyInfo, int maxLength) : base(propertyInfo) { MaxLength = maxLength; }
            public int MaxLength { get; private set; }
        }
    }
}
