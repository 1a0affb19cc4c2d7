/*
 * Holds the state a progress dialog binds to: either an indeterminate bar, or a ranged bar whose
 * Value starts at the minimum and grows through Increment. Every setter raises a change
 * notification only when the value really differs. Cancelling, through the bound CommandCancel or
 * through Cancelar, sets Canceled and then Closing and raises CloseNotification. Fechar closes
 * without touching Canceled, so a caller that checks Canceled afterwards can tell a user cancel
 * from a normal finish.
 */
using System;
using MineRex.Commands;

namespace MineRex.ViewModels
{
    public class ProgbarVM : ViewModelBase
    {
        /// <summary>
        /// Created once in the private constructor that both public constructors chain to, so every
        /// instance has exactly one cancel command.
        /// </summary>
        RelayCommand commandCancel = null;

        bool m_IsIndeterminate;
        bool m_Canceled;
        double m_Minimum;
        double m_Maximum;
        double m_LargeChange;
        double m_SmallChange;
        double m_Value;
        bool m_Closing;

        /// <summary>
        /// Maximum comes before minimum in the argument list; for example (100, 0, 1, 10) gives a
        /// 0..100 bar whose Value starts at 0, and IsIndeterminate keeps its default of false.
        /// </summary>
        public ProgbarVM(double maximum, double minimum, double smallChange, double largeChange)
            : this()
        {
            Maximum = maximum;
            Minimum = minimum;
            LargeChange = largeChange;
            SmallChange = smallChange;
            Value = minimum;
        }

        /// <summary>
        /// A call with no arguments gives an indeterminate bar and leaves the range values at zero.
        /// </summary>
        public ProgbarVM(bool isIndeterminate = true)
            : this()
        {
            IsIndeterminate = isIndeterminate;
        }

        ProgbarVM()
        {
            commandCancel = new RelayCommand(this.CommandCancel_Executed, this.CanExecute_CommandCancel);
        }

        /// <summary>
        ///  Botao Cancelar
        /// </summary>
        public RelayCommand CommandCancel
        {
            get { return commandCancel; }
        }

        public bool IsIndeterminate
        {
            get { return m_IsIndeterminate; }
            set { if (m_IsIndeterminate != value) { m_IsIndeterminate = value; OnPropertyChanged("IsIndeterminate"); } }
        }

        public bool Canceled
        {
            get { return m_Canceled; }
            set { if (m_Canceled != value) { m_Canceled = value; OnPropertyChanged("Canceled"); } }
        }

        public double Minimum
        {
            get { return m_Minimum; }
            set { if (m_Minimum != value) { m_Minimum = value; OnPropertyChanged("Minimum"); } }
        }

        public double Maximum
        {
            get { return m_Maximum; }
            set { if (m_Maximum != value) { m_Maximum = value; OnPropertyChanged("Maximum"); } }
        }

        public double LargeChange
        {
            get { return m_LargeChange; }
            set { if (m_LargeChange != value) { m_LargeChange = value; OnPropertyChanged("LargeChange"); } }
        }

        public double SmallChange
        {
            get { return m_SmallChange; }
            set { if (m_SmallChange != value) { m_SmallChange = value; OnPropertyChanged("SmallChange"); } }
        }

        public double Value
        {
            get { return m_Value; }
            set { if (m_Value != value) { m_Value = value; OnPropertyChanged("Value"); } }
        }

        public bool Closing
        {
            get { return m_Closing; }
            set { if (m_Closing != value) { m_Closing = value; OnPropertyChanged("Closing"); } }
        }

        public void Cancelar()
        {
            // Passing null makes the handler also raise CloseNotification, so Cancelar both flags
            // and closes.
            CommandCancel.Execute(null);
        }

        public void Fechar()
        {
            // Canceled is left as it is, so a normal finish is not reported as a cancel.
            Closing = true;
            CloseNotification.Raise(null);
        }

        void CommandCancel_Executed(object e)
        {
            try
            {
                // Canceled is set before Closing, so a listener that reacts to the Closing
                // notification already sees Canceled as true.
                Canceled = true;
                Closing = true;

                // A non-null argument only sets the flags and leaves closing to the caller;
                // Cancelar, and a command bound without a parameter, pass null and so close the
                // dialog.
                if (e == null)
                {
                    CloseNotification.Raise(null);
                }
            }
            catch (Exception ex)
            {
                // Errors from close listeners are shown through Util.ShowEventHandlerError instead
                // of reaching the button that ran the command.
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandCancel(Object args)
        {
            return true;
        }

        public void Increment(double value)
        {
            // Adds to Value with no clamping to Maximum, so for a 0..100 bar, ten calls with 15
            // leave Value at 150; Util.DoEvents is called after every step.
            Value += value;
            Util.DoEvents();
        }
    }
}
