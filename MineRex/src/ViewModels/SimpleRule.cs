/*
 * Rule whose pass or fail comes from a delegate with no parameters. ValidateRule ignores the
 * object it is given and returns what the delegate returns, where true means valid.
 */
using System;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Delegate for broken rule
    /// </summary>
    /// <returns>True or false depending on broken rule</returns>
    public delegate bool SimpleRuleDelegate();

    /// <summary>
    /// Summary description for SimpleRule
    /// </summary>	
	public class SimpleRule : Rule
	{
        /// <summary>
        /// The delegate must itself capture whatever it checks, because the validated object is
        /// never passed to it.
        /// </summary>
        SimpleRuleDelegate _ruleDelegate;

        /// <summary>
        /// Simple constructor for SimpleRule
        /// </summary>
        /// <param name="propertyName">The name of the property being validated</param>
        /// <param name="brokenDescription">The description for the broken rule</param>
        /// <param name="ruleDelegate">The delegate to execute</param>
        public SimpleRule(string propertyName, string brokenDescription, SimpleRuleDelegate ruleDelegate)
            : base(propertyName, brokenDescription)
        {
            RuleDelegate = ruleDelegate;
        }

		/// <summary>
		/// Gets or sets the rule delegate to invoke for this rule
		/// </summary>
        protected virtual SimpleRuleDelegate RuleDelegate
		{
			get { return _ruleDelegate; }
			set { _ruleDelegate = value; }
		}

        /// <summary>
        /// This method will check for the object's broken rules using the rule delegate
        /// </summary>
        /// <param name="domainObject">Domain object to validate</param>
        /// <returns>True if the object's valid, otherwise false</returns>
        public override bool ValidateRule(ViewModelBase domainObject)
        {
            // For example, a delegate () => Age >= 18 returns false when Age is 17, so the rule is
            // listed as broken for its property.
            return RuleDelegate();
        }
	}
}
