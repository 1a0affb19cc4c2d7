/*
 * Base control that listens for WPF Validation.Error events bubbling up from bound children and
 * copies binding exception errors into the UI error list of its ViewModelBase DataContext. The
 * handler is attached when the template is applied, attached again on Loaded if an Unloaded
 * removed it, and detached on Unloaded. For each event it turns the binding path into a friendly
 * name, gathers the exception messages of the source element, and adds or removes a
 * UIValidationError keyed by data item and friendly name. ViewModelBase.IsValid thus also reflects
 * values the binding failed to push into the view model.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using MineRex.ViewModels;

namespace MineRex.ViewModels
{
    public abstract class ViewControlBase : Control
    {
        /// <summary>
        /// Holds the handler while it is attached; null means detached, which is how
        /// ControlBase_Loaded knows to attach again after an Unloaded.
        /// </summary>
        RoutedEventHandler _objErrorEventRoutedEventHandler;

        public ViewControlBase()
        {
        }


        public bool IsClosed
        {
            get;
            set;
        }
        

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            MyInitializeThis();
        }

        void MyInitializeThis()
        {
            // A template applied again subscribes nothing twice.
            this.Unloaded -= ControlBase_Unloaded;
            this.Loaded -= ControlBase_Loaded;
            this.Unloaded += ControlBase_Unloaded;
            this.Loaded += ControlBase_Loaded;
            if (_objErrorEventRoutedEventHandler != null)
                return;

            //Handles application exceptions
            _objErrorEventRoutedEventHandler = new RoutedEventHandler(ExceptionValidationErrorHandler);
            // handledEventsToo is true, so errors that a child already marked as handled still
            // reach this handler.
            this.AddHandler(Validation.ErrorEvent, _objErrorEventRoutedEventHandler, true);
        }

        /// <summary>
        /// Handles all error events for any FrameworkElement.
        /// </summary>        
        void ExceptionValidationErrorHandler(object sender, RoutedEventArgs e)
        {
            // Validation.ErrorEvent is raised with ValidationErrorEventArgs, so the cast holds for
            // every event this handler is registered for.
            ValidationErrorEventArgs objValidationErrorEventArgs = (ValidationErrorEventArgs)e;
            //acquire the ViewModel (DataContext of FrameworkElement)
            var objUIBase = this.DataContext as ViewModelBase;

            BindingExpression objBindingExpression = (BindingExpression)objValidationErrorEventArgs.Error.BindingInError;

            // The text of the data item is part of the error key, so an error without a data item
            // is ignored rather than recorded with no way to match it later.
            if (objBindingExpression.DataItem == null)
            {
                return;
            }
            string strItemName = objBindingExpression.DataItem.ToString();
            // The binding path, such as "Model.Name", becomes a display name through the view
            // model; with no ViewModelBase DataContext the raw path is used.
            string strFriendlyName = objBindingExpression.ParentBinding.Path.Path;
            strFriendlyName = objUIBase != null ? objUIBase.GetPropertyFriendlyName(strFriendlyName) : strFriendlyName;
            
            //Get Message
            StringBuilder objMessageBuilder = new StringBuilder(1024);

            // Only errors raised by ExceptionValidationRule are recorded here; errors from other
            // rules are left to the view model's own IDataErrorInfo rules.
            if (objValidationErrorEventArgs.Error.RuleInError is System.Windows.Controls.ExceptionValidationRule)
            {
                if (objUIBase != null)
                {
                    //reacquire message
                    foreach (ValidationError objValidationError in Validation.GetErrors(objValidationErrorEventArgs.OriginalSource as DependencyObject))
                    {
                        //only get Exception messages here.  User defined messages will be handled by the domain object's UIValidationErrorUserMessages property.
                        if (objValidationError.RuleInError is ExceptionValidationRule)
                        {
                            objMessageBuilder.AppendFormat("{0} tem erro ", strFriendlyName);

                            //if the application fails to do stuff
                            if (objValidationError.Exception == null || objValidationError.Exception.InnerException == null)
                            {
                                objMessageBuilder.AppendLine(objValidationError.ErrorContent.ToString());
                            }
                            else
                            {
                                objMessageBuilder.AppendLine(objValidationError.Exception.InnerException.Message);
                            }
                        }                                                
                    }

                    // Added records a new entry and Removed clears every entry for this data item
                    // and name; other action values are not expected and end in an exception.
                    if (objValidationErrorEventArgs.Action == ValidationErrorEventAction.Added)
                    {
                        objUIBase.AddUIValidationError(new UIValidationError(strItemName, strFriendlyName, objMessageBuilder.ToString()));
                    }
                    else if (objValidationErrorEventArgs.Action == ValidationErrorEventAction.Removed)
                    {
                        objUIBase.RemoveUIValidationError(strItemName, strFriendlyName);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Action", objValidationErrorEventArgs.Action, "Action value was not programmed.");
                    }
                }
            }
            else if (objValidationErrorEventArgs.Action == ValidationErrorEventAction.Added && objUIBase != null)
            {                
                objUIBase.RemoveUIValidationError(strItemName, strFriendlyName);
            }
        }

        void ControlBase_Loaded(Object sender, RoutedEventArgs e)
        {
            //hook up validation checking on each UserControl root (or parent control) that inherits from ViewControlBase to listen for Validation.Error events bubbling up
            //from child controls
            if (this._objErrorEventRoutedEventHandler == null)
            {
                this._objErrorEventRoutedEventHandler = new RoutedEventHandler(ExceptionValidationErrorHandler);
                this.AddHandler(Validation.ErrorEvent, this._objErrorEventRoutedEventHandler, true);
            }
        }

        void ControlBase_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (this._objErrorEventRoutedEventHandler != null)
            {
                // Removing the handler and nulling the field lets ControlBase_Loaded attach a
                // fresh handler if the control is loaded again.
                this.RemoveHandler(Validation.ErrorEvent, this._objErrorEventRoutedEventHandler);
                this._objErrorEventRoutedEventHandler = null;
            }
        }
    }
}
