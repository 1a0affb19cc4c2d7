/*
 * View model for a dialog that asks the user for one line of text. The public constructor fills in
 * caption, prompt and default text, sets a question icon and OK/Cancel buttons, and wires
 * ResultCommand. When a button's command runs, the chosen button is stored in Result and a close
 * request carrying this view model is passed to CloseNotification, leaving Result and Response on
 * this object for whoever holds it.
 */
using System;
using System.Data.SqlTypes;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MineRex.Interactions;

namespace MineRex.ViewModels
{
    public class InteractionInputBox : ViewModelBase
    {
        /// <summary>
        /// Points the base class's Model at this same instance; the public constructor chains here,
        /// so every instance gets this.
        /// </summary>
        private InteractionInputBox() 
        {
            this.Model = this;
        }

        public InteractionInputBox(string _caption, string _prompt, string _defaultResponse, ModalityType _modality) : this()
        {
            Caption = _caption;
            Prompt = _prompt;
            DefaultResponse = _defaultResponse;
            // Response starts as the default text, so confirming without typing returns that text;
            // DefaultResponse keeps the original value even after the user edits Response.
            Response = _defaultResponse;

            Modality = _modality;

            Icon = System.Windows.MessageBoxImage.Question;
            Buttons = InteractionMsgboxButton.OKCancel;
            // Each button passes its value as the command parameter, typed as a nullable button.
            this.resultCommand = new Commands.RelayCommand<InteractionMsgboxButton?>(this.ExecuteResultCommand, this.CanExecuteResultCommand);
        }

        // Result button clicked
        private InteractionMsgboxButton result = InteractionMsgboxButton.No;
        /// <summary>
        /// Stays No until a result command runs.
        /// </summary>
        public virtual InteractionMsgboxButton Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
                OnPropertyChanged("Result");
            }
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

        // Buttons to be show, Yes, No etc.
        private InteractionMsgboxButton buttons;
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
        // Message box Prompt.
        private string prompt;
        public string Prompt
        {
            get
            {
                return prompt;
            }
            set
            {
                prompt = value;
                OnPropertyChanged("Prompt");
            }
        }
        private bool m_IsPasswordInput;
        public bool IsPasswordInput
        {
            get
            {
                return m_IsPasswordInput;
            }
            set
            {
                // Unlike the other setters here, this one notifies only when the value really
                // changes.
                if (m_IsPasswordInput != value)
                {
                    m_IsPasswordInput = value;
                    OnPropertyChanged("IsPasswordInput");
                }
            }
        }
        private string response;
        public string Response
        {
            get
            {
                return response;
            }
            set
            {
                response = value;
                OnPropertyChanged("Response");
            }
        }
        private string defaultResponse;

        public string DefaultResponse
        {
            get
            {
                return defaultResponse; 
            }
            set
            {
                defaultResponse = value;
                OnPropertyChanged("DefaultResponse");
            }
        }

        private System.Windows.MessageBoxImage icon;
        public virtual System.Windows.MessageBoxImage Icon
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
        /// Built anew through SystemIconConverter on each read, with Icon as the converter
        /// parameter; there is no backing field.
        /// </summary>
        public System.Windows.Media.ImageSource IconImage
        {
            get
            {
                SystemIconConverter tmpSysIconCOnvert = new SystemIconConverter();
                return (ImageSource)tmpSysIconCOnvert.Convert(null, typeof(System.Windows.MessageBoxImage), this.Icon, null);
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

        /// <summary>
        /// Virtual so a derived box can handle results differently; arg must carry a value, because
        /// reading Value on a null throws InvalidOperationException before anything is raised. The
        /// close request uses this box's own Modality and an empty caption.
        /// </summary>
        protected virtual void ExecuteResultCommand(InteractionMsgboxButton? arg)
        {
            this.Result = arg.Value;
            GenericInteractionRequestEventArgs tmpArgs = new GenericInteractionRequestEventArgs(this, this.Modality, "", MineRex.Interactions.InteractionRequestType.Dialog);
            this.CloseNotification.Raise(tmpArgs);
        }

        /// <summary>
        /// Always true, so no result button is ever disabled by the command.
        /// </summary>
        protected virtual bool CanExecuteResultCommand(InteractionMsgboxButton? arg)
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
