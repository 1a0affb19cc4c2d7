/*
 * The name shown to the user for a property (messages, validation errors); read by
 * ViewModelBase.GetPropertyFriendlyName before DisplayNameAttribute.
 */
using System;

namespace MineRex
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
