/*
 * The COM class that the host program creates. InicializarExtensao connects through the DAL and
 * loads the report definitions and the account lists; Show opens the generator's window. In an
 * unregistered copy the reports saved after the start are deleted when the generator closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using MineRex;
using MineRex.Commands;
using MineRex.Interactions;

namespace CashPrevRepGenLib
{
    [ComVisible(true)]
    [Guid("5C0E2E71-6A1B-4C39-9B7E-2F4D8A61C3B2")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CPReportGenerator : ICPReportGenerator, INotifyPropertyChanged
    {
        #region Fields

        RelayCommand commandClose;
        RelayCommand commandNewReport;
        RelayCommand commandEditReport;
        RelayCommand commandDeleteReport;
        RelayCommand commandShowReport;
        RelayCommand commandCompanyInfo;
        RelayCommand commandImportReport;
        ReportDefinition m_SelectedReport;
        HashSet<string> m_InitialReports = new HashSet<string>();

        #endregion

        #region Constructors

        public CPReportGenerator()
        {
            ReportDefinitions = new ObservableCollection<ReportDefinition>();
            GenericInteractionNotification = new GenericInteractionRequestObj();
            CloseNotification = new GenericInteractionRequestObj();
            commandClose = new RelayCommand(CommandClose_Executed, CanExecute_CommandClose);
            commandNewReport = new RelayCommand(CommandNewReport_Executed, CanExecute_CommandNewReport);
            commandEditReport = new RelayCommand(CommandEditReport_Executed, CanExecute_CommandSelectedReport);
            commandDeleteReport = new RelayCommand(CommandDeleteReport_Executed, CanExecute_CommandSelectedReport);
            commandShowReport = new RelayCommand(CommandShowReport_Executed, CanExecute_CommandSelectedReport);
            commandCompanyInfo = new RelayCommand(CommandCompanyInfo_Executed, CanExecute_CommandCompanyInfo);
            commandImportReport = new RelayCommand(CommandImportReport_Executed, CanExecute_CommandImportReport);
        }

        #endregion

        #region Props

        /// <summary>
        /// The registration of this copy. Nothing in this library produces one, so it stays null and
        /// every path reserved to registered copies refuses.
        /// </summary>
        public static object RegistrationInfo { get; private set; }

        public bool RegisteredExtension
        {
            get { return RegistrationInfo != null; }
        }

        public bool Closing { get; set; }

        public ObservableCollection<ReportDefinition> ReportDefinitions { get; private set; }

        public ReportDefinition SelectedReport
        {
            get { return m_SelectedReport; }
            set
            {
                if (m_SelectedReport != value)
                {
                    m_SelectedReport = value;
                    OnPropertyChanged("SelectedReport");
                }
            }
        }

        public GenericInteractionRequestObj GenericInteractionNotification { get; private set; }

        public GenericInteractionRequestObj CloseNotification { get; private set; }

        public string Title
        {
            get { return DAL.AppTitle; }
        }

        public RelayCommand CommandClose
        {
            get { return commandClose; }
        }

        public RelayCommand CommandNewReport
        {
            get { return commandNewReport; }
        }

        public RelayCommand CommandEditReport
        {
            get { return commandEditReport; }
        }

        public RelayCommand CommandDeleteReport
        {
            get { return commandDeleteReport; }
        }

        public RelayCommand CommandShowReport
        {
            get { return commandShowReport; }
        }

        public RelayCommand CommandCompanyInfo
        {
            get { return commandCompanyInfo; }
        }

        public RelayCommand CommandImportReport
        {
            get { return commandImportReport; }
        }

        #endregion

        #region ICPReportGenerator

        public void InicializarExtensao(string dbname, string idLogin, string userPsw)
        {
            DAL.Connect(dbname, idLogin, userPsw);
            ReportDefinitions.Clear();
            foreach (ReportDefinition rd in DAL.GetReportDefinitions())
                ReportDefinitions.Add(rd);
            ReorderReports();
            m_InitialReports = new HashSet<string>(ReportDefinitions.Select(r => r.Id));
            ReportFiltersVM.GetListas();
        }

        public void Show()
        {
            Util.App = new PseudoApp();
            ReportGenVw wnd = new ReportGenVw();
            wnd.DataContext = this;
            wnd.Title = Title;
            Util.App.MainWindow = wnd;
            wnd.ShowDialog();
        }

        #endregion

        #region Public methods

        public void RemoveReport(string id)
        {
            ReportDefinition rd = ReportDefinitions.FirstOrDefault(r => r.Id == id);
            if (rd != null) ReportDefinitions.Remove(rd);
        }

        public void ReorderReports()
        {
            List<ReportDefinition> ordered = ReportDefinitions.OrderBy(r => r.ReportName, StringComparer.CurrentCultureIgnoreCase).ToList();
            for (int n = 0; n < ordered.Count; n++)
            {
                int old = ReportDefinitions.IndexOf(ordered[n]);
                if (old != n) ReportDefinitions.Move(old, n);
            }
        }

        #endregion

        #region Commands

        private void OpenWindow(object vm, string caption, Type window)
        {
            GenericInteractionNotification.Raise(new GenericInteractionRequestEventArgs(vm, ModalityType.ModalApplicationWindow, caption, InteractionRequestType.HandleUIDynamicallyAndReturnFeedback, window));
        }

        private void CommandNewReport_Executed(object args)
        {
            try
            {
                OpenWindow(new ReportWizardVM(this, ReportDefinition.NewReportDefinition()), DAL.AppTitle + " - Assistente de criação de relatório", typeof(ReportWizardVw));
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandNewReport(object args)
        {
            return true;
        }

        private void CommandEditReport_Executed(object args)
        {
            try
            {
                OpenWindow(new ReportWizardVM(this, SelectedReport), DAL.AppTitle + " - Assistente de criação de relatório", typeof(ReportWizardVw));
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandSelectedReport(object args)
        {
            return SelectedReport != null;
        }

        private void CommandDeleteReport_Executed(object args)
        {
            try
            {
                if (Util.MessageBox("Deseja excluir o relatório \"" + SelectedReport.ReportName + "\"?", DAL.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) return;
                ReportDefinition.DeleteReportDefinition(SelectedReport);
                RemoveReport(SelectedReport.Id);
                SelectedReport = null;
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private void CommandShowReport_Executed(object args)
        {
            try
            {
                ReportDefinition report = SelectedReport;
                OpenWindow(new ReportFiltersVM(report, ReportFilters.NewReportFilters(report.Id), false, true), DAL.AppTitle + " - " + report.ReportName, typeof(ReportFiltersVw));
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private void CommandCompanyInfo_Executed(object args)
        {
            try
            {
                CompanyInfo ci = CompanyInfo.GetCompanyInfo() ?? CompanyInfo.NewCompanyInfo();
                OpenWindow(new CompanyInfoVM(ci), DAL.AppTitle + " - Dados da empresa", typeof(CompanyInfoVw));
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandCompanyInfo(object args)
        {
            return true;
        }

        private void CommandImportReport_Executed(object args)
        {
            try
            {
                string[] files;
                if (!Util.ShowOpenFileDialog("Selecione a definição de relatório a importar", "Definições de relatórios (*.rptd)|*.rptd;", out files)) return;
                foreach (string file in files)
                {
                    ReportDefinition rd = Util.DesserializeObject<ReportDefinition>(Util.GetFileBytes(file));
                    rd.Id = Guid.NewGuid().ToString().Replace("-", "");
                    rd.Locked = true;
                    rd.MarkMeNew();
                    rd = rd.Save();
                    ReportDefinitions.Add(rd);
                }
                ReorderReports();
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandImportReport(object args)
        {
            return true;
        }

        private void CommandClose_Executed(object args)
        {
            try
            {
                Closing = true;
                CancelEventArgs cea = args as CancelEventArgs;
                if (!RegisteredExtension)
                {
                    foreach (ReportDefinition rd in ReportDefinitions.Where(r => !m_InitialReports.Contains(r.Id)).ToList())
                    {
                        ReportDefinition.DeleteReportDefinition(rd);
                        ReportDefinitions.Remove(rd);
                    }
                }
                if (cea == null) CloseNotification.Raise(null);
            }
            catch (Exception exe)
            {
                Closing = false;
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandClose(object args)
        {
            return true;
        }

        #endregion

        #region INotifyPropertyChanged

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
