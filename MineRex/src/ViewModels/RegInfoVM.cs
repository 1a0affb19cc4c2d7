/*
 * Backs an information dialog that shows a caption, a header, a message and link text. Both
 * commands are built in the constructor and are always enabled. Going to the link hands
 * HyperLinkText to Process.Start and then raises CloseNotification, while cancelling only raises
 * CloseNotification. Errors in either handler go to Util.ShowEventHandlerError instead of reaching
 * the command caller.
 */
using System;
using MineRex.Commands;
using System.Diagnostics;

namespace MineRex.ViewModels
{
    public class RegInfoVM : ViewModelBase
    {
        /// <summary>
        /// Both commands are created once in the constructor and exposed only through read-only
        /// properties.
        /// </summary>
        RelayCommand commandGoToLink = null;
        RelayCommand commandCancel = null;

        string m_Header;
        string m_Message;
        string m_HyperLinkText;
        string m_Caption;

        public RegInfoVM()
        {
            commandCancel = new RelayCommand(this.CommandCancel_Executed, this.CanExecute_CommandCancel);
            commandGoToLink = new RelayCommand(this.CommandGoToLink_Executed, this.CanExecute_CommandGoToLink);
        }

        public RelayCommand CommandGoToLink
        {
            get { return commandGoToLink; }
        }

        public RelayCommand CommandCancel
        {
            get { return commandCancel; }
        }


        public string Header
        {
            get { return m_Header; }
            set
            {
                if (m_Header != value)
                {
                    m_Header = value;
                    OnPropertyChanged("Header");
                }
            }
        }

        public string Message
        {
            get { return m_Message; }
            set
            {
                if (m_Message != value)
                {
                    m_Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// The same text is shown to the user and passed to Process.Start, so it must be something
        /// the shell can open, such as a web address or a file path.
        /// </summary>
        public string HyperLinkText
        {
            get { return m_HyperLinkText; }
            set
            {
                if (m_HyperLinkText != value)
                {
                    m_HyperLinkText = value;
                    OnPropertyChanged("HyperLinkText");
                }
            }
        }

        public string Caption
        {
            get { return m_Caption; }
            set
            {
                if (m_Caption != value)
                {
                    m_Caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        void CommandGoToLink_Executed(Object args)
        {
            try
            {
                // CloseNotification is raised only after Process.Start returns; if the start
                // throws, the dialog stays open and the error is shown.
                Process.Start(HyperLinkText);
                CloseNotification.Raise(null);
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandGoToLink(Object args)
        {
            return true;
        }


        void CommandCancel_Executed(Object args)
        {
            try
            {
                // Only closes the dialog; no other state changes.
                CloseNotification.Raise(null);
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandCancel(Object args)
        {
            return true;
        }
    }
}
