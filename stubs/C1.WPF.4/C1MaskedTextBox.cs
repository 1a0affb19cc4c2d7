// Stand-in for ComponentOne's C1MaskedTextBox (C1.WPF.4): a plain WPF TextBox whose Mask
// ('0' = digit, '9' = digit or space, any other character = that literal) limits what is typed.
// The bound value is Text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.WPF
{
    public class C1MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(C1MaskedTextBox), new PropertyMetadata(""));

        public string Mask { get { return (string)GetValue(MaskProperty); } set { SetValue(MaskProperty, value); } }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(Mask)) {
                string t = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
                e.Handled = !Fits(t);
            }
            base.OnPreviewTextInput(e);
        }

        bool Fits(string t)
        {
            if (t.Length > Mask.Length) return false;
            for (int i = 0; i < t.Length; i++) {
                char m = Mask[i], c = t[i];
                if (m == '0' ? !char.IsDigit(c) : m == '9' ? !(char.IsDigit(c) || c == ' ') : c != m) return false;
            }
            return true;
        }
    }
}
