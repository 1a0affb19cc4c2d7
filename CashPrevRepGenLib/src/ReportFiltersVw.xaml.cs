/*
 * Keeps a report-filter window's WPF binding validation errors in step with the view model's list
 * of UI validation errors. The constructor wires the Loaded and Unloaded events, and these attach
 * and detach a handler for the routed Validation.ErrorEvent. For bindings that fail with an
 * exception, the handler builds a message and adds it to the model or removes it there, keyed by
 * the data item's text and the property's friendly name. Closing the window runs the view model's
 * cancel command unless the view model is already closing.
 */
using Csla.Core;
using Csla.Wpf;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Interaction logic for ReportFiltersVw.xaml
    /// </summary>
    public partial class ReportFiltersVw : Window
    {

        /// <summary>
        /// The handler instance is kept in a field so Unloaded can detach the same delegate that
        /// Loaded attached.
        /// </summary>
        RoutedEventHandler _objErrorEventRoutedEventHandler;
        public ReportFiltersVw()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(ControlBase_Unloaded);
            this.Loaded += new RoutedEventHandler(ControlBase_Loaded);
        }

        void ExceptionValidationErrorHandler(object sender, RoutedEventArgs e)
        {
            ValidationErrorEventArgs objValidationErrorEventArgs = (ValidationErrorEventArgs)e;
            ViewModelBase<ReportFilters> objDataContext = this.DataContext as ViewModelBase<ReportFilters>;
            // The binding that failed gives both parts of the error key: the text of the bound
            // data item and the property path, which is then turned into its friendly name.
            BindingExpression objBindingExpression = (BindingExpression)objValidationErrorEventArgs.Error.BindingInError;
            if (objBindingExpression.DataItem == null) return;
            string strInstanceName = objBindingExpression.DataItem.ToString();
            string strPropertyPath = objBindingExpression.ParentBinding.Path.Path;
            strPropertyPath = objDataContext.GetPropertyFriendlyName(strPropertyPath);
            StringBuilder objError = new StringBuilder(1024);
            // Only exception-based errors, such as failed conversions, are mirrored into the
            // model; other rule types take the branch below.
            if (objValidationErrorEventArgs.Error.RuleInError is ExceptionValidationRule)
            {
                if (objDataContext != null)
                {
                    // Every current exception error on the source element goes into one message,
                    // one line each, so the stored text covers all of them, not just the error
                    // that raised this event.
                    foreach (ValidationError objValidationError in Validation.GetErrors((DependencyObject)objValidationErrorEventArgs.OriginalSource))
                    {
                        if (objValidationError.RuleInError is ExceptionValidationRule)
                        {
                            objError.AppendFormat("{0} tem erro ", strPropertyPath);
                            // The inner exception's message is used when there is one; otherwise
                            // the error content is used. For example, an inner exception with
                            // message "M" gives the line "<friendly name> tem erro M".
                            if (objValidationError.Exception == null || objValidationError.Exception.InnerException == null)
                            {
                                objError.AppendLine(objValidationError.ErrorContent.ToString());
                            }
                            else
                            {
                                objError.AppendLine(objValidationError.Exception.InnerException.Message);
                            }
                        }
                    }
                    if (objValidationErrorEventArgs.Action == ValidationErrorEventAction.Added)
                    {
                        // The model entry is keyed by instance and property, so the later Removed
                        // event for the same binding can find it.
                        objDataContext.Model.AddUIValidationError(new UIValidationError(strInstanceName, strPropertyPath, objError.ToString()));
                    }
                    else if (objValidationErrorEventArgs.Action == ValidationErrorEventAction.Removed)
                    {
                        objDataContext.Model.RemoveUIValidationError(strInstanceName, strPropertyPath);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Action", objValidationErrorEventArgs.Action, "Action value was not programmed.");
                    }
                }
            }
            else
            {
                if (objValidationErrorEventArgs.Action == ValidationErrorEventAction.Added)
                {
                    // When a non-exception rule adds an error to the same binding, the stored
                    // exception error for that instance and property is dropped from the model.
                    objDataContext.Model.RemoveUIValidationError(strInstanceName, strPropertyPath);
                }
            }
        }

        private void ControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _objErrorEventRoutedEventHandler = new RoutedEventHandler(ExceptionValidationErrorHandler);
                // Passing true lets the handler run even when an element lower in the tree has
                // already marked the validation event handled.
                this.AddHandler(Validation.ErrorEvent, _objErrorEventRoutedEventHandler, true);
            }
            catch (Exception ex)
            {
                MineRex.Util.ShowEventHandlerError(ex);
            }
        }

        private void ControlBase_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.RemoveHandler(Validation.ErrorEvent, _objErrorEventRoutedEventHandler);
                _objErrorEventRoutedEventHandler = null;
            }
            catch (Exception ex)
            {
                MineRex.Util.ShowEventHandlerError(ex);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // CLOSE PROTECTION
            var vm = DataContext as ReportFiltersVM;
            // When the view model has not started closing, closing the window is routed through
            // the cancel command; the event args are passed to it as the command parameter.
            if (vm != null && !vm.Closing)
                vm.CommandCancel.Execute(e);
        }
    }
}
