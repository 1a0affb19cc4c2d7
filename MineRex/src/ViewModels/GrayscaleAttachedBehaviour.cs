/*
 * An attached property that, when set to true on a Control, gives the control a new
 * GrayscaleEffect each time its IsEnabled changes. Setting it to true subscribes one static
 * handler to IsEnabledChanged, and setting it to false unsubscribes it. The handler chooses the
 * effect's DesaturationFactor from the new enabled state.
 */
using System.Windows.Controls;
using System.Windows;
using MineRex.Controls;
using System.Windows.Media.Effects;

namespace MineRex.ViewModels
{
    /// <summary>
    /// The class that provides the attached property to use in the UIElement, to make it grayscale if the IsEnabled is false
    /// </summary>
    public class GrayscaleAttachedBehaviour
    {
        public GrayscaleAttachedBehaviour()
        {
        }

        /// <summary>
        /// Gets a value in a UIElement.
        /// </summary>
        /// <param name="item">UIElement to get</param>
        /// <returns>The value of the UIElement</returns>
        public static bool GetApplyGrayscale(Control item)
        {
            // The property is registered as a bool with a default of false, so a control that
            // never set it reads false.
            return (bool)item.GetValue(ApplyGrayscaleProperty);
        }

        /// <summary>
        /// Sets a value in a UIElement
        /// </summary>
        /// <param name="item">UIElement to set</param>
        /// <param name="value">The value to set</param>
        public static void SetApplyGrayscale(Control item, bool value)
        {
            item.SetValue(ApplyGrayscaleProperty, value);
        }

        private static void OnApplyGrayscalePropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            Control frameworkElement = depObj as Control;
            if (frameworkElement == null)
                return;

            // Targets that are not a Control are ignored, and so is a value that is not a bool.
            if (!(e.NewValue is bool))
                return;

            
            // The callback fires only when the value actually changes, so setting true twice never
            // adds the handler twice.
            if ((bool)e.NewValue)
            {
                frameworkElement.IsEnabledChanged += AssociatedObject_IsEnabledChanged;
            }
            else
            {
                frameworkElement.IsEnabledChanged -= AssociatedObject_IsEnabledChanged;
            }

        }

        /// <summary>
        /// Nothing is applied when the attached property is set; the effect first appears on the
        /// next IsEnabled change. Each change replaces whatever Effect the element had with a fresh
        /// instance.
        /// </summary>
        private static void AssociatedObject_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = sender as UIElement;
            GrayscaleEffect grayscaleEffect = new GrayscaleEffect();

            if (element.IsEnabled == true)
            {
                grayscaleEffect.DesaturationFactor = 1;

                element.Effect = grayscaleEffect;
            }
            else
            {
                grayscaleEffect.DesaturationFactor = 0;

                element.Effect = grayscaleEffect;
            }
        }

        /// <summary>
        /// The dependency property of the attached property.
        /// </summary>
        public static readonly DependencyProperty ApplyGrayscaleProperty =
            DependencyProperty.RegisterAttached(
            "ApplyGrayscale",
             typeof(bool),
             typeof(GrayscaleAttachedBehaviour),
             new PropertyMetadata(false, new PropertyChangedCallback(OnApplyGrayscalePropertyChanged)));
    }
}
