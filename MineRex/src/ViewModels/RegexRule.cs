/*
 * Rule that passes when the text of a named property of the checked object matches a regular
 * expression; the value is read by reflection on every check.
 */
using System.Text.RegularExpressions;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Summary description for RegexRule
    /// </summary>	
    public class RegexRule : Rule
    {
        string _regex;

        public RegexRule(string propertyName, string description, string regex)
            : base(propertyName, description)
        {
            _regex = regex;
        }

        public override bool ValidateRule(ViewModelBase domainObject)
        {
            // Regex.Match searches anywhere in the text unless the pattern is anchored, so the
            // value "abc" passes the pattern "b".
            // A null value is checked as empty text.
            if (Regex.Match(System.Convert.ToString(domainObject.GetType().GetProperty(PropertyName).GetValue(domainObject, null)), _regex).Success)
                return true;
            else
                return false;
        }
    }
}
