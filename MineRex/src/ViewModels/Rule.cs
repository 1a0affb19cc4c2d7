/*
 * Abstract base for validation rules: each rule pairs a property name with the text shown when it
 * fails, and subclasses decide pass or fail in ValidateRule. ViewModelBase creates its rules once,
 * picks them by PropertyName and joins the Description of each failing one into its error text.
 */
using System;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Summary description for Rule
    /// </summary>	
	public abstract class Rule
	{
        string _description;
		string _propertyName;

        /// <summary>
        /// This method will check for the object's broken rules
        /// </summary>
        /// <param name="domainObject">Domain object to validate</param>
        /// <returns>True if the object's valid, otherwise false</returns>
        public abstract bool ValidateRule(ViewModelBase domainObject);

        /// <summary>
        /// Default constructor for Rule
        /// </summary>
        /// <param name="propertyName">The property name</param>
        /// <param name="brokenDescription">The description of the broken rule</param>
        public Rule(string propertyName, string brokenDescription)
        {
            Description = brokenDescription;
            PropertyName = propertyName;
        }

		/// <summary>
		/// Gets the short description for the broken rule
		/// </summary>
		public virtual string Description
		{
			get { return _description; }
            protected set { _description = value; }
		}

        /// <summary>
        /// Gets the name for the property being addressed
        /// </summary>
        public virtual string PropertyName
        {
            // Returns a trimmed text that is never null, so a rule built with null or " Name "
            // matches the trimmed names that ViewModelBase searches with.
            get { return (this._propertyName ?? string.Empty).Trim(); }
            protected set { this._propertyName = value; }
        }

        /// <summary>
        /// Overrides object.ToString()
        /// </summary>
        /// <returns>String value to return</returns>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Overrides object.GetHashCode()
        /// </summary>
        /// <returns>Integer value to return</returns>
        public override int GetHashCode()
        {
            // The hash comes from Description alone, so two rules with the same text hash alike
            // even when they check different properties.
            return this.ToString().GetHashCode();
        }
	}
}
