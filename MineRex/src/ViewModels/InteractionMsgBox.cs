/*
 * View model for a message box with a caption, a text, an icon and a chosen set of buttons. The
 * public constructor stores these together with the default result. Bindings can read the
 * HasXxxButton properties to find out which buttons Buttons contains. Running ResultCommand with a
 * button value stores it in ResultButton and passes a close request carrying this view model to
 * CloseNotification.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MineRex.Interactions;
using System.Windows.Media;

namespace MineRex.ViewModels
{
    public class InteractionMsgBox : ViewModelBase
    {
        /// <summary>
        /// The command is created here rather than in the public constructor; since that
        /// constructor chains to this one, every instance still gets it.
        /// </summary>
        private InteractionMsgBox() 
        {
            this.Model = this;
            this.resultCommand = new Commands.RelayCommand<InteractionMsgboxButton?>(this.ExecuteResultCommand, this.CanExecuteResultCommand);

        }

        public InteractionMsgBox(string _caption, string _messageBoxText, InteractionMsgboxButton _buttons, MessageBoxImage _icon, InteractionMsgboxButton _defaultResult, ModalityType _modality) : this()
        {
            this.MessageBoxText = _messageBoxText;
            this.Caption = _caption;
            this.Buttons = _buttons;
            this.Icon = _icon;
            // The default result stays in ResultButton if the dialog is closed without any result
            // command running.
            this.ResultButton = _defaultResult;

            this.Modality = _modality;
        }

        // ResultCommand - is the command for the result buttons of the message box (For example Yes, No etc).
        private ICommand resultCommand = null;
        public virtual ICommand ResultCommand
        {
            get
            {
                return this.resultCommand;
            }
            set
            {
                this.resultCommand = value;
                this.OnPropertyChanged("ResultCommand");
            }
        }

        // Result button clicked
        private InteractionMsgboxButton resultButton = InteractionMsgboxButton.No;
        public virtual InteractionMsgboxButton ResultButton
        {
            get
            {
                return this.resultButton;
            }
            set
            {
                this.resultButton = value;
                this.OnPropertyChanged("ResultButton");
            }
        }
        
        private MessageBoxImage icon;
        public virtual MessageBoxImage Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
                this.OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Computed through a new SystemIconConverter on each read, with Icon as the converter
        /// parameter.
        /// </summary>
        public ImageSource IconImage
        {
            get
            {
                SystemIconConverter tmpSysIconCOnvert = new SystemIconConverter();
                return (ImageSource)tmpSysIconCOnvert.Convert(null, typeof(MessageBoxImage), this.Icon, null);
            }
        }

        private string caption;
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
                this.OnPropertyChanged("Caption");
            }
        }

        private string messageBoxText;
        public virtual string MessageBoxText
        {
            get
            {
                return this.messageBoxText;
            }
            set
            {
                this.messageBoxText = value;
                this.OnPropertyChanged("MessageBoxText");
            }
        }

        // Buttons to be show, Yes, No etc.
        private InteractionMsgboxButton buttons;
        /// <summary>
        /// Read as a set of flags by the HasXxxButton properties below.
        /// </summary>
        public virtual InteractionMsgboxButton Buttons
        {
            get
            {
                return this.buttons;
            }
            set
            {
                this.buttons = value;
                this.OnPropertyChanged("Buttons");
            }
        }

        /// <summary>
        /// A button counts as present only when all of its bits are set in buttons, so a combined
        /// value such as OK and Cancel makes both HasOkButton and HasCancelButton true.
        /// </summary>
        public bool HasOkButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.OK) == InteractionMsgboxButton.OK;
            }
        }
        public bool HasCancelButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.Cancel) == InteractionMsgboxButton.Cancel;
            }
        }
        public bool HasAbortButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.Abort) == InteractionMsgboxButton.Abort;
            }
        }
        public bool HasRetryButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.Retry) == InteractionMsgboxButton.Retry;
            }
        }
        public bool HasIgnoreButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.Ignore) == InteractionMsgboxButton.Ignore;
            }
        }
        public bool HasYesButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.Yes) == InteractionMsgboxButton.Yes;
            }
        }
        public bool HasNoButton
        {
            get
            {
                return (this.buttons & InteractionMsgboxButton.No) == InteractionMsgboxButton.No;
            }
        }

        // Private Methods
        private void ExecuteResultCommand(InteractionMsgboxButton? arg)
        {
            this.ResultButton = arg.Value;
            GenericInteractionRequestEventArgs tmpArgs = new GenericInteractionRequestEventArgs(this, this.Modality, "", MineRex.Interactions.InteractionRequestType.Dialog);
            this.CloseNotification.Raise(tmpArgs);
        }

        /// <summary>
        /// Always true, so every result button stays enabled.
        /// </summary>
        private bool CanExecuteResultCommand(InteractionMsgboxButton? arg)
        {
            return true;
        }

        /// <summary>
        /// Sends the argument itself as the entity of a non-modal close request.
        /// </summary>
        private void ExecuteCloseCommand(object arg)
        {
            this.CloseNotification.Raise(new GenericInteractionRequestEventArgs(arg, MineRex.Interactions.ModalityType.None, "", MineRex.Interactions.InteractionRequestType.Dialog));
        }
    }
}
