/*
 * Markup extension that carries the two values a boolean converter returns (OnTrue, OnFalse); it
 * is written in XAML as the converter parameter and gives itself as that parameter. Derived
 * classes can fix the two values.
 */
using System;
using System.Windows.Markup;

namespace MineRex
{
    public class GenBoolConvExtension : MarkupExtension
    {
        public object OnTrue { get; set; }
        public object OnFalse { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
