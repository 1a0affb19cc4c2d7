/*
 * A XAML markup extension that takes an enum type and supplies an array of value-and-description
 * pairs, one for each enum value, for use as a list source. The type is checked once, at
 * construction. ProvideValue reads Enum.GetValues and asks GetDescription for each value's
 * DescriptionAttribute text, falling back to the value's name. The nested EnumerationMember
 * carries the raw value for code and the text for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.ComponentModel;

namespace MineRex.ViewModels
{
    /// <summary>
    /// ItemsSource to populate ListBox views of content of an enumerator.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        /// <summary>
        /// Start the instance with a enumeration type that will b returned by the "ItemsSource" property.
        /// </summary>
        /// <param name="enumType">An Enumerator type</param>
        public EnumerationExtension(Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }
            

            // Assigning through the property setter applies the enum check, so an invalid type
            // fails as soon as the extension is constructed.
            EnumType = enumType;

        }

        /// <summary>
        /// Gets or sets the enumeration type that will be returned by the "ItemsSource" property.
        /// </summary>
        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                if (value != _enumType)
                {
                    // A Nullable enum passes the check through its underlying type, which is the
                    // one that gets stored.
                    Type enumType = Nullable.GetUnderlyingType(value) ?? value;

                    if (enumType.IsEnum == false)
                        throw new ArgumentException("Type must be an Enum.");

                    _enumType = enumType;
                }
            }
        }

        /// <summary>
        /// The constructor of Markup. Provides the list of items that is the ItemsSource in the XAML.
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The array is rebuilt on every call and follows the order that Enum.GetValues
            // returns, which is by the values' underlying numbers.
            var enumValues = Enum.GetValues(EnumType);

            List<object> tempList = new List<object>();
            foreach (object enumValue in enumValues)
            {
                EnumerationMember objMember = new EnumerationMember();
                objMember.Value = enumValue;
                objMember.Description = GetDescription(enumValue);
                tempList.Add(objMember);
            }
            return tempList.ToArray();
        }

        private string GetDescription(object enumValue)
        {
            // Finds the field by the value's name and reads only a DescriptionAttribute declared
            // on it. A member declared with Description("Open orders") yields "Open orders"; a
            // member named Closed with no attribute yields "Closed".
            object[] attributes = EnumType.GetField(enumValue.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                return ((DescriptionAttribute)attributes[0]).Description;
            }
            else
            {
                return enumValue.ToString();
            }
        }



        /// <summary>
        /// This is class defines a member of a enumeration. The member contains a value and a description. The value can be used at the backend code and the Description use it at the user interface. 
        /// </summary>
        public class EnumerationMember
        {
            /// <summary>
            /// Gets or sets the description of this member.
            /// </summary>
            public string Description
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the value of the member.
            /// </summary>
            public object Value
            {
                get;
                set;
            }
        }
    }
}
