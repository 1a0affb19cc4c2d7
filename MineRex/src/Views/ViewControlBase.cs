/*
 * A base control that turns WPF binding validation errors inside its template into entries on its
 * ViewModelBase data context. After the template is applied, it subscribes to Loaded, Unloaded and
 * the Validation.Error routed event. The error handler builds a message from the exception-based
 * errors on the element and asks the view model to add or remove a UIValidationError. Unloaded
 * detaches the error handler and clears the stored delegate. Loaded attaches a new one only while
 * that field is null, so an unload and reload leaves one active subscription.
 */
using System;
using System.Linq;
using System.Text;
using MineRex.Interactions;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using MineRex.ViewModels;

namespace MineRex.Views
{
    /// <summary>
    /// This is a class that all ViewControls should derive. The class ViewControlBase provide some features like events to ease the control of Window.
    /// </summary>
    public abstract class ViewControlBase : Control
    {
        /// <summary>
        /// Holds the delegate registered for Validation.Error. A null value means it is not
        /// attached, and Loaded and Unloaded use this to decide whether to add or remove it.
        /// </summary>
        private RoutedEventHandler _objErrorEventRoutedEventHandler;

        /// <summary>
        /// Creates an instance of ViewControlBase.
        /// </summary>
        public ViewControlBase()
        {
        }

        /// <summary>
        /// This property is true when ViewControlBase receives the closing event, from the ViewModel.
        /// </summary>
        public bool IsClosed
        {
            get;
            set;
        }

        /// <summary>
        /// This method is called when the ControlTemplate is constructed at the WPF. This method subscribes the event of error and others. The methods that are destination of the events are defined in this class and in their parents.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            MyInitializeThis();
        }

        private void MyInitializeThis()
        {
            // A template applied again subscribes nothing twice.
            this.Unloaded -= new RoutedEventHandler(ControlBase_Unloaded);
            this.Loaded -= new RoutedEventHandler(ControlBase_Loaded);
            this.Unloaded += new RoutedEventHandler(ControlBase_Unloaded);
            this.Loaded += new RoutedEventHandler(ControlBase_Loaded);
            if (_objErrorEventRoutedEventHandler != null)
                return;

            _objErrorEventRoutedEventHandler = new RoutedEventHandler(ExceptionValidationErrorHandler);
            // Passing true for handledEventsToo lets the handler see errors even when a child has
            // already marked the routed event handled.
            this.AddHandler(Validation.ErrorEvent, _objErrorEventRoutedEventHandler, true);


        }

        private void ExceptionValidationErrorHandler(object sender, RoutedEventArgs e)
        {
            ValidationErrorEventArgs args = (ValidationErrorEventArgs)e;
            ViewModelBase objViewModel = this.DataContext as ViewModelBase;
            BindingExpression bindingExpression = (BindingExpression)args.Error.BindingInError;

            // Errors whose binding has no source object are ignored, because no class name can be
            // taken from them, and so are errors while the data context is no view model.
            if (bindingExpression.DataItem == null || objViewModel == null)
            {
                return;
            }

            // The source object's ToString together with the friendly property name forms the key
            // used for both adding and removing the error.
            string sourceClassName = bindingExpression.DataItem.ToString();
            string sourcePropertyName = bindingExpression.ParentBinding.Path.Path;

            sourcePropertyName = objViewModel.GetPropertyFriendlyName(sourcePropertyName);

            String msg;

            if (args.Error.RuleInError is ExceptionValidationRule)
            {
                if (objViewModel != null)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                    // All current errors on the element that raised the event are read, not only
                    // the one in args, so the message lists every exception-based error on that
                    // target. For example, a friendly name of Price with an inner exception
                    // message of Value too long gives the line "Price tem erro Value too long".
                    var coll = Validation.GetErrors((DependencyObject)args.OriginalSource);
                    foreach (ValidationError itemrule in coll)
                    {
                        if (itemrule.RuleInError is ExceptionValidationRule)
                        {
                            sb.AppendFormat("{0} tem erro ", sourcePropertyName);
                            // When there is no exception, or no inner exception, the text comes
                            // from ErrorContent; otherwise the inner exception's message is used.
                            if ((itemrule.Exception == null) || (itemrule.Exception.InnerException == null))
                            {
                                sb.AppendLine(itemrule.ErrorContent.ToString());
                            }
                            else
                            {
                                sb.AppendLine(itemrule.Exception.InnerException.Message);
                            }
                        }
                    }

                    msg = sb.ToString();

                    if (args.Action == ValidationErrorEventAction.Added)
                    {
                        objViewModel.AddUIValidationError(new UIValidationError(sourceClassName, sourcePropertyName, msg));
                    }
                    else if (args.Action == ValidationErrorEventAction.Removed)
                    {
                        objViewModel.RemoveUIValidationError(sourceClassName, sourcePropertyName);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Action", args.Action, "Action value was not programmed.");
                    }
                }
            }
            else
            {
                // For an error from any other kind of rule, an Added action removes the entry
                // stored under the same key, and a Removed action changes nothing.
                if (args.Action == ValidationErrorEventAction.Added)
                {
                    objViewModel.RemoveUIValidationError(sourceClassName, sourcePropertyName);
                }
            }

        }

        private void ControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (_objErrorEventRoutedEventHandler == null)
            {
                _objErrorEventRoutedEventHandler = new RoutedEventHandler(ExceptionValidationErrorHandler);
                this.AddHandler(Validation.ErrorEvent, _objErrorEventRoutedEventHandler, true);
            }
        }

        private void ControlBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_objErrorEventRoutedEventHandler != null)
            {
                this.RemoveHandler(Validation.ErrorEvent, _objErrorEventRoutedEventHandler);
                _objErrorEventRoutedEventHandler = null;
            }
        }

    }
}
