/*
 * View model for the error window. It holds the message and stack text, the icon and whether
 * details are expanded, and exposes three always-enabled commands: close, expand and copy. Setting
 * Icon also decides whether the error-only buttons are shown, and IconImage turns the current icon
 * into an image on demand. Each command body catches its own exceptions and passes them to
 * Util.ShowEventHandlerError instead of letting them escape. Close raises the inherited
 * CloseNotification.
 */
using System;
using System.Windows;
using MineRex.Commands;
using MineRex.Interactions;
using System.Windows.Media;
using System.Security.Permissions;
using System.Security.Principal;

namespace MineRex.ViewModels
{
    /// <summary>
    /// This class is a ViewModel of the View ErrorMessageVw . This object is normally created by the Util.ShowEventHandlerError method.
    /// </summary>
    public class ErrorMessageVM : ViewModelBase
    {
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, so the error buttons are shown
        /// until Icon is first set.
        /// </summary>
        private Visibility m_ErrorButtonsVisibility;
        /// <summary>
        /// Starts as MessageBoxImage.None until it is assigned.
        /// </summary>
        private MessageBoxImage icon;
        private bool m_Expanded;
        private string m_Caption;
        /// <summary>
        /// Provides the command for the button close.
        /// </summary>
        private RelayCommand commandClose;        
        /// <summary>
        /// Provides the command for the button expand.
        /// </summary>
        private RelayCommand commandExpandInfo;
        /// <summary>
        /// Provides the command for the button to copy data to clipboard.
        /// </summary>
        private RelayCommand commandCopyErrorInfo;
        private string m_Stack;
        private string m_Message;

        /// <summary>
        /// Creates an instance of ErrorMessageVM.
        /// </summary>
        /// <param name="message">Sets the message to display in the focal area of the window.</param>
        /// <param name="stack">Sets the stack data to enable the user to send the information to the support.</param>
        public ErrorMessageVM(string message, string stack)
        {
            Message = message;
            Stack = stack;

            // The commands are created once here and exposed through read-only properties, so
            // bindings always see the same instances.
            this.commandCopyErrorInfo = new RelayCommand(new Action<object>(this.CommandCopyErrorInfo_Executed), new Predicate<object>(this.CanExecute_CommandCopyErrorInfo));
            this.commandExpandInfo = new RelayCommand(new Action<object>(this.CommandExpandInfo_Executed), new Predicate<object>(this.CanExecute_CommandExpandInfo));
            this.commandClose = new RelayCommand(new Action<object>(this.CommandClose_Executed), new Predicate<object>(this.CanExecute_CommandClose));

        }

        /// <summary>
        /// Gets or sets buttons visibility. This property is bound with the Buttons.Visibility of the window. Normally buttons has hidden visibility unless the application generates a error
        /// </summary>
        public Visibility ErrorButtonsVisibility
        {
            get
            {
                return this.m_ErrorButtonsVisibility;
            }
            set
            {
                if (m_ErrorButtonsVisibility != value)
                {
                    m_ErrorButtonsVisibility = value;
                    OnPropertyChanged("ErrorButtonsVisibility");
                }
            }
        }

        /// <summary>
        /// Converts the System Icon to a ImageSource. 
        /// </summary>
        public ImageSource IconImage
        {
            get
            {
                SystemIconConverter converter = new SystemIconConverter();
                // A new converter and a new image are built on every read, passing Icon as the
                // value with no converter parameter or culture.
                return (ImageSource)converter.Convert(null, typeof(MessageBoxImage), Icon, null);
            }
        }

        /// <summary>
        /// Gets or sets the MessageBoxImage code that represents the standard MessageBox icon mode to be used.
        /// </summary>
        public MessageBoxImage Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
                // MessageBoxImage.Error has the same underlying value as Hand and Stop, so those
                // icons also show the buttons. Every other icon, including None, hides them.
                // Hidden keeps their layout space, unlike Collapsed.
                if (icon == MessageBoxImage.Error)
                {
                    ErrorButtonsVisibility = Visibility.Visible;
                }
                else
                {
                    ErrorButtonsVisibility = Visibility.Hidden;
                }

                // Unlike the other setters, this one raises the change notification even when the
                // value has not changed.
                this.OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Gets or sets whether the error details are expanded.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return this.m_Expanded;
            }
            set
            {
                if (m_Expanded != value)
                {
                    m_Expanded = value;
                    OnPropertyChanged("Expanded");
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the application.
        /// </summary>
        public string Caption
        {
            get
            {
                // A null or empty caption falls back to the application title, which is cached in
                // the field without a change notification. Assigning null or empty later makes the
                // next read fall back again.
                if (String.IsNullOrEmpty(m_Caption))
                {
                    m_Caption = Util.App.Title;
                }

                return this.m_Caption;
            }
            set
            {
                if (m_Caption != value)
                {
                    m_Caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// Gets the command for the close button.
        /// </summary>
        public RelayCommand CommandClose
        {
            get
            {
                return this.commandClose;
            }
        }
        /// <summary>
        /// Gets the command for the expand button.
        /// </summary>
        public RelayCommand CommandExpandInfo
        {
            get
            {
                return this.commandExpandInfo;
            }
        }

        /// <summary>
        /// Gets the command for the copy data to clipboard button.
        /// </summary>
        public RelayCommand CommandCopyErrorInfo
        {
            get
            {
                return this.commandCopyErrorInfo;
            }
        }

        /// <summary>
        /// Gets or sets the stack data.
        /// </summary>
        public string Stack
        {
            get
            {
                return this.m_Stack;
            }
            set
            {
                if (m_Stack != value)
                {
                    m_Stack = value;
                    OnPropertyChanged("Stack");
                }
            }
        }

        /// <summary>
        /// Gets or sets the message to displat at the focal area of the window.
        /// </summary>
        public string Message
        {
            get
            {
                return this.m_Message;
            }
            set
            {
                if (m_Message != value)
                {
                    m_Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }



        private void CommandClose_Executed(object args)
        {
            try
            {
                // Raised with a null argument; what the close does depends on whatever is
                // subscribed to the notification.
                this.CloseNotification.Raise(null);
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }
        /// <summary>
        /// Close, expand and copy are always available; their CanExecute methods ignore the
        /// argument and return true.
        /// </summary>
        private bool CanExecute_CommandClose(object args)
        {
            return true;

        }

        private void CommandExpandInfo_Executed(object args)
        {
            try
            {
                // Toggles, so repeated clicks switch back and forth between expanded and collapsed
                // details.
                Expanded = !Expanded;
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandExpandInfo(object args)
        {
            return true;

        }

        private void CommandCopyErrorInfo_Executed(object args)
        {
            try
            {
                // The clipboard text is the message, a line break, the label Pilha:, another line
                // break, then the stack. A null message or stack simply adds nothing. If the
                // clipboard call fails, the failure is reported below and the confirmation box is
                // skipped.
                Clipboard.SetText(this.Message + Environment.NewLine + "Pilha:" + Environment.NewLine + this.Stack);
                Util.MessageBox("As informações sobre o erro foram copiadas para a área de transferência.", Util.App.Title, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.None);
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandCopyErrorInfo(object args)
        {
            return true;

        }
    }
}
