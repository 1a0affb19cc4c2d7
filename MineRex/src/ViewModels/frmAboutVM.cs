/*
 * A plain data holder for the About window. The constructor takes the title, subtitle,
 * registration name, TextoIniciando text and site address, while Image, AppIcon and Developer are
 * set later through properties. It implements no change notification, so values must be in place
 * before a view reads them, and later assignments are not pushed to bindings. Its one command
 * opens Site through the shell and reports any failure instead of throwing.
 */
using System;
using MineRex.Commands;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Drawing;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Provides the ViewModel for the window of the "About" form.
    /// </summary>
    public class frmAboutVM
    {
        /// <summary>
        /// Created once in the constructor and returned by CommandSite, so the same instance is
        /// always bound.
        /// </summary>
        private RelayCommand commandSite;
        private string m_Site;
        private string m_Title; 
        private string m_Subtitle; 
        private BitmapImage m_Image; 
        /// <summary>
        /// A System.Drawing icon, not a WPF image source, so a view must convert it before
        /// displaying it.
        /// </summary>
        private Icon m_AppIcon;
        private string m_TextoIniciando;
        private string m_RegistrationName;

        /// <summary>
        /// Create a new instance of frmAboutVM.
        /// </summary>
        /// <param name="title">Title of the application</param>
        /// <param name="subtitle">Subtitle of the application</param>
        /// <param name="registrationname">Name of the user to put in the form.</param>
        /// <param name="textoiniciando">Parts of the title to be replaced when the progress is made starting application.</param>
        /// <param name="site">A site for the user to open form Navigator.</param>
        public frmAboutVM(string title, string subtitle, string registrationname, string textoiniciando, string site)
        {
            this.m_Title = title;
            this.m_Subtitle = subtitle;
            this.m_RegistrationName = registrationname;
            this.m_TextoIniciando = textoiniciando;
            this.m_Site = site;

            this.commandSite = new RelayCommand(new Action<object>(CommandSite_Executed), new Predicate<object>(this.CanExecute_CommandSite));
        }

        /// <summary>
        /// Gets the command for the button that opens a site in a browser.
        /// </summary>
        public RelayCommand CommandSite
        {
            get
            {
                return commandSite;
            }
        }


        /// <summary>
        /// Gets or sets a site that user can access in a browser.
        /// </summary>
        public string Site
        {
            get
            {
                return this.m_Site;
            }
            set
            {
                // The equality check only skips an identical assignment; no notification follows
                // in either case.
                if (m_Site != value)
                {
                    m_Site = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the application.
        /// </summary>
        public string Title
        {
            get
            {
                return this.m_Title;
            }
            set
            {
                if (m_Title != value)
                {
                    m_Title = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the subtitle of the application.
        /// </summary>
        public string Subtitle
        {
            get
            {
                return this.m_Subtitle;
            }
            set
            {
                this.m_Subtitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the image to display at top right.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                return this.m_Image;
            }
            set
            {
                this.m_Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the icon of the application.
        /// </summary>
        public Icon AppIcon
        {
            get
            {
                return this.m_AppIcon;
            }
            set
            {
                this.m_AppIcon = value;
            }
        }

        /// <summary>
        /// Gets or sets a text used by the application to replace the last part of the title, to show a progress to start the application.
        /// </summary>
        public string TextoIniciando
        {
            get
            {
                return this.m_TextoIniciando;
            }
            set
            {
                if (m_TextoIniciando != value)
                {
                    m_TextoIniciando = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string RegistrationName
        {
            get
            {
                return this.m_RegistrationName;
            }
            set
            {
                if (m_RegistrationName != value)
                {
                    m_RegistrationName = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the Developer name to put in the title of the form.
        /// </summary>
        public string Developer
        {
            // Not set by the constructor, so it stays null until assigned.
            get;
            set;
        }
        /// <summary>
        /// Action of the CommandSites
        /// </summary>
        /// <param name="args"></param>
        private void CommandSite_Executed(object args)
        {
            try
            {
                // Process.Start passes the string to the shell, so a web address opens in the
                // default browser and a file path opens with its associated program. A null or
                // empty Site throws, and the error is reported through Util.ShowEventHandlerError.
                Process.Start(this.Site); 
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }

        }

        /// <summary>
        /// CanExecute for CommandSite
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool CanExecute_CommandSite(object args)
        {
            // Always enabled, even when Site is empty; in that case the failure appears only when
            // the command runs.
            return true;
        }
        
    }
}
