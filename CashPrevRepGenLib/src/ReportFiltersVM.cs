/*
 * Holds the view model behind a report filter screen: the user edits a ReportFilters object for
 * one ReportDefinition, then saves, loads, deletes or resets it, or runs the report. The
 * constructor can fill the static master lists from DAL, and PrepareModel deep-copies those lists
 * into the model, where CreateAccountTrees builds the account trees. IdPainel records which panel
 * is showing ("0" for periods, then 1 to 5 for Contas, RecDesps, CCustos, Clientes and
 * Fornecedores), and the invert and leaf-selection commands act on the matching collection.
 * Showing a report checks dates and rules, gets ReportData from DAL, runs the report definition
 * through XmlDocument and opens a ReportVw window. Every command handler catches exceptions and
 * passes them to Util.ShowEventHandlerError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using MineRex;
using MineRex.Commands;
using MineRex.Interactions;
using MineRex.ViewModels;
using Csla.Core;
using Csla.Security;
using Csla.Validation;
using WFRptViewer;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Binds one ReportFilters at a time through the base Model property; the load, new, delete and
    /// save-as commands replace Model instead of editing it, so views must bind through Model.
    /// </summary>
    public class ReportFiltersVM : MyCSLAViewModel<ReportFilters>
    {
        #region Constructors

        /// <summary>
        /// When getlistas is true, the static master lists are reloaded from DAL before the model
        /// is prepared. Otherwise GetListas must already have run, because PrepareModel copies from
        /// those lists.
        /// </summary>
        public ReportFiltersVM(ReportDefinition report, ReportFilters model, bool MdFilterName = false, bool getlistas = false)
        {
            Report = report;

            // This must come before PrepareModel, since CreateAccountTrees deep-copies the static
            // lists into the model.
            if (getlistas)
                GetListas();

            PrepareModel(model);
            commandInvertSelection = new RelayCommand(CommandInvertSelection_Executed, CanExecute_CommandInvertSelection);
            commandSelLeafAccounts = new RelayCommand(CommandSelLeafAccounts_Executed, CanExecute_CommandSelLeafAccounts);
            commandChangePanel     = new RelayCommand(CommandChangePanel_Executed, CanExecute_CommandChangePanel);
            commandSaveFilters     = new RelayCommand(CommandSaveFilters_Executed, CanExecute_CommandSaveFilters);
            commandCancel          = new RelayCommand(CommandCancel_Executed, CanExecute_CommandCancel);
            commandNewFilters      = new RelayCommand(CommandNewFilters_Executed, CanExecute_CommandNewFilters);
            commandSaveAsFilters   = new RelayCommand(CommandSaveAsFilters_Executed, CanExecute_CommandSaveAsFilters);
            commandShowReport      = new RelayCommand(CommandShowReport_Executed, CanExecute_CommandShowReport);
            commandLoadFilters     = new RelayCommand(CommandLoadFilters_Executed, CanExecute_CommandLoadFilters);
            commandDeleteFilters   = new RelayCommand(CommandDeleteFilters_Executed, CanExecute_CommandDeleteFilters);
            // Errors raised through the base class's ErrorOccurred event, for example by DoSave
            // inside Save, reach the same error dialog as exceptions caught in the handlers.
            ErrorOccurred          += ErrorOcurredHandler;
        }

        /// <summary>
        /// Builds the trees first and only then marks the model clean, so building them does not
        /// leave IsDirty set. The ApplyEdit/BeginEdit pair then leaves the model in an open edit
        /// level for the view's changes. Every path that creates a fresh model (constructor, new,
        /// delete) goes through here.
        /// </summary>
        private void PrepareModel(ReportFilters model)
        {
            CreateAccountTrees(model);

            model.MarkMeClean();
            Model = model;
            Model.ApplyEdit();
            Model.BeginEdit();
        }

        /// <summary>
        /// Fills the five static master lists from DAL. They are shared by all instances of this
        /// view model, so a call here changes the source for every model prepared afterwards.
        /// </summary>
        internal static void GetListas()
        {
            ListaCCustos = DAL.GetCCustos();
            ListaClientes = DAL.GetClientes();
            ListaContas = DAL.GetContas();
            ListaFornecedores = DAL.GetFornecedores();
            ListaRecDesps = DAL.GetRecDesps();
        }
        #endregion

        #region Static Props
        /// <summary>
        /// Master lists shared across instances. Each ReportFilters gets a DeepCopy in
        /// CreateAccountTrees, so checking items in one filter set leaves these lists untouched.
        /// </summary>
        public static colAccountInfo ListaContas { get; set; }
        public static colAccountInfo ListaRecDesps { get; set; }
        public static colAccountInfo ListaCCustos { get; set; }
        public static colAccountInfo ListaClientes { get; set; }
        public static colAccountInfo ListaFornecedores { get; set; }
        #endregion

        #region Public Props
        /// <summary>
        /// True on every panel except "0", the periods panel, which has no list to invert.
        /// </summary>
        public bool ShowInvertSelectionButton
        {
            get
            {
                return IdPainel != "0";
            }
        }

        /// <summary>
        /// True only on the three panels whose lists CreateAccountTrees builds into trees. Panels 4
        /// and 5 show flat lists.
        /// </summary>
        public bool ShowSelectLeafAccountsButton
        {
            get
            {
                return IdPainel == "1" || IdPainel == "2" || IdPainel == "3";
            }
        }

        /// <summary>
        /// Each command is created once in the constructor; the getters return the same instance
        /// every time, so bindings never see a new command.
        /// </summary>
        RelayCommand commandInvertSelection;
        public RelayCommand CommandInvertSelection
        {
            get
            {
                return commandInvertSelection;
            }
        }
        RelayCommand commandSelLeafAccounts;
        public RelayCommand CommandSelLeafAccounts
        {
            get
            {
                return commandSelLeafAccounts;
            }
        }
        RelayCommand commandSaveAsFilters;
        public RelayCommand CommandSaveAsFilters
        {
            get
            {
                return commandSaveAsFilters;
            }
        }
        RelayCommand commandLoadFilters;
        public RelayCommand CommandLoadFilters
        {
            get
            {
                return commandLoadFilters;
            }
        }
        /// <summary>
        /// The report being filtered. Its Id is passed when new filters are created or saved ones
        /// are listed, and its ReportName becomes the report title.
        /// </summary>
        private ReportDefinition m_Report;
        public ReportDefinition Report
        {
            get { return m_Report; }
            set
            {
                if (m_Report != value)
                {
                    m_Report = value;
                    OnPropertyChanged("Report");
                }
            }
        }
        RelayCommand commandCancel;
        public RelayCommand CommandCancel
        {
            get
            {
                return commandCancel;
            }
        }
        RelayCommand commandShowReport;
        public RelayCommand CommandShowReport
        {
            get
            {
                return commandShowReport;
            }
        }
        RelayCommand commandDeleteFilters;
        public RelayCommand CommandDeleteFilters
        {
            get
            {
                return commandDeleteFilters;
            }
        }
        RelayCommand commandNewFilters;
        public RelayCommand CommandNewFilters
        {
            get
            {
                return commandNewFilters;
            }
        }
        RelayCommand commandSaveFilters;
        public RelayCommand CommandSaveFilters
        {
            get
            {
                return commandSaveFilters;
            }
        }
        /// <summary>
        /// Set true while CommandCancel is closing or saving on close, and reset to false in that
        /// method's finally block, so it stays true only during that call.
        /// </summary>
        bool m_Closing = false;
        public bool Closing
        {
            get
            {
                return m_Closing;
            }
            set
            {
                if (m_Closing != value) {
                    m_Closing = value;
                    OnPropertyChanged("Closing");
                }
            }
        }

        RelayCommand commandChangePanel;
        public RelayCommand CommandChangePanel
        {
            get
            {
                return commandChangePanel;
            }
        }

        /// <summary>
        /// Starts at "0" to match the initial panel title. The setter also raises change notices
        /// for both Show*Button properties, because their values are computed from this field.
        /// </summary>
        string m_IdPainel = "0";
        public string IdPainel
        {
            get
            {
                return m_IdPainel;
            }
            set
            {
                if (m_IdPainel != value) {
                    m_IdPainel = value;
                    OnPropertyChanged("IdPainel");

                    OnPropertyChanged("ShowInvertSelectionButton");
                    OnPropertyChanged("ShowSelectLeafAccountsButton");
                }
            }
        }
        /// <summary>
        /// The starting text is the same as the title that CommandChangePanel sets for panel "0".
        /// </summary>
        string m_TituloPainel = "Períodos e baixas";
        public string TituloPainel
        {
            get
            {
                return m_TituloPainel;
            }
            set
            {
                if (m_TituloPainel != value) {
                    m_TituloPainel = value;
                    OnPropertyChanged("TituloPainel");
                }
            }
        }

        #endregion

        #region Private & Protected Methods

        /// <summary>
        /// Toggles this node and then each descendant on its own, without copying the parent's
        /// state. A checked parent with one unchecked child therefore ends up unchecked with a
        /// checked child.
        /// </summary>
        private void InvertSelection(AccountInfo ac)
        {
            ac.IsChecked = !ac.IsChecked;
            if (ac.Children != null) {
                foreach (AccountInfo child in ac.Children) {
                    InvertSelection(child);
                }
            }
        }

        /// <summary>
        /// Chooses the root collection by IdPainel and inverts each root's whole subtree. For panel
        /// "0" or any other value, no case matches and nothing changes. The hourglass is shown
        /// while the recursion runs.
        /// </summary>
        void CommandInvertSelection_Executed(object args)
        {
            try {
                using (new WpfHourGlass()) {
                    switch (IdPainel) {
                        case "1":
                            foreach (AccountInfo ac in Model.Contas) {
                                InvertSelection(ac);
                            }
                            break;
                        case "2":
                            foreach (AccountInfo ac in Model.RecDesps) {
                                InvertSelection(ac);
                            }
                            break;
                        case "3":
                            foreach (AccountInfo ac in Model.CCustos) {
                                InvertSelection(ac);
                            }
                            break;
                        case "4":
                            foreach (AccountInfo ac in Model.Clientes) {
                                InvertSelection(ac);
                            }
                            break;
                        case "5":
                            foreach (AccountInfo ac in Model.Fornecedores) {
                                InvertSelection(ac);
                            }
                            break;
                    }
                }
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        /// <summary>
        /// Always executable; every CanExecute method in this class returns true.
        /// </summary>
        bool CanExecute_CommandInvertSelection(object args)
        {
            return true;
        }

        /// <summary>
        /// Checks only nodes with no children (either a null or an empty collection). Inner nodes
        /// keep their state, and no node is ever unchecked. MontaArvore gives leaves an empty
        /// collection, which is why the Count test is needed. For a tree A with children B and C,
        /// where C has child D, only B and D become checked.
        /// </summary>
        private void SelectLeafAccounts(AccountInfo tree)
        {
            if (tree.Children == null || tree.Children.Count == 0) {
                tree.IsChecked = true;
            } else {
                foreach (AccountInfo child in tree.Children) {
                    SelectLeafAccounts(child);
                }
            }
        }

        /// <summary>
        /// Uses the same panel-to-collection mapping as CommandInvertSelection_Executed, but
        /// without the hourglass. On the flat panels 4 and 5, every item whose Children is null or
        /// empty gets checked.
        /// </summary>
        private void CommandSelLeafAccounts_Executed(object args)
        {
            try {
                switch (IdPainel) {
                    case "1":
                        foreach (AccountInfo tree in Model.Contas) {
                            SelectLeafAccounts(tree);
                        }
                        break;
                    case "2":
                        foreach (AccountInfo tree in Model.RecDesps) {
                            SelectLeafAccounts(tree);
                        }
                        break;
                    case "3":
                        foreach (AccountInfo tree in Model.CCustos) {
                            SelectLeafAccounts(tree);
                        }
                        break;
                    case "4":
                        foreach (AccountInfo tree in Model.Clientes) {
                            SelectLeafAccounts(tree);
                        }
                        break;
                    case "5":
                        foreach (AccountInfo tree in Model.Fornecedores) {
                            SelectLeafAccounts(tree);
                        }
                        break;
                }
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandSelLeafAccounts(object args)
        {
            return true;
        }

        /// <summary>
        /// Either way, the screen ends up with a blank ReportFilters for the same report, built
        /// through PrepareModel. A model that was never saved is simply replaced. A saved model is
        /// first deleted by Id, and the success message is shown only in that case.
        /// </summary>
        void CommandDeleteFilters_Executed(object args)
        {
            try {
                if (Model.IsNew) {
                    ReportFilters md = ReportFilters.NewReportFilters(Report.Id);
                    PrepareModel(md);
                }
                else {
                    ReportFilters.DeleteReportFilters(Model.Id);
                    ReportFilters md = ReportFilters.NewReportFilters(Report.Id);
                    PrepareModel(md);
                    Util.MessageBox("Critérios excluídos com sucesso!", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandDeleteFilters(object args)
        {
            return true;
        }

        /// <summary>
        /// Saves the current criteria as a new record. The rules are checked, the name dialog edits
        /// Model in place, and then a deep copy gets a new identity and is saved, so the record
        /// that was loaded stays as it was.
        /// </summary>
        void CommandSaveAsFilters_Executed(object args)
        {
            try {
                // Runs the validation rules again so that IsValid reflects the current values
                // before the name dialog opens.
                Model.DoCheckRules();
                if (!Model.IsValid) {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                FilterNameVM vm = new FilterNameVM(Model);
                // The dialog is modal, so Raise returns only after the user closes it, and
                // vm.Canceled is set by then.
                GenericInteractionRequestEventArgs e = new GenericInteractionRequestEventArgs(vm, ModalityType.Modal, DAL.AppTitle + " - Editar critérios", InteractionRequestType.Popup, typeof(FilterNameVw));
                GenericInteractionNotification.Raise(e);

                if (vm.Canceled)
                    return;

                // Checked again because the name typed in the dialog is part of the model and can
                // make it invalid.
                if (Model.IsValid) {
                    ReportFilters md = Util.DeepCopy(Model);
                    // Marking the copy as new, with a fresh Id, makes Save treat it as an insert
                    // rather than an update of the loaded record.
                    md.MarkMeNew();
                    // Removing the hyphens from the Guid string leaves its 32 hexadecimal digits
                    // as the Id.
                    md.Id = Guid.NewGuid().ToString().Replace("-", "");
                    md.ApplyEdit();
                    // Model is replaced by the object Save returns, so the view from now on edits
                    // the saved copy and not the original.
                    Model = md.Save();
                    Util.MessageBox("Dados salvos com sucesso!", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                } else {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }

        }

        bool CanExecute_CommandSaveAsFilters(object args)
        {
            return true;
        }

        /// <summary>
        /// Opens a modal list of the saved filters for this report. If the user picks one, it
        /// becomes Model and the view goes back to panel "0". If the user picks nothing, the
        /// current model is kept.
        /// </summary>
        void CommandLoadFilters_Executed(object args)
        {
            try {
                ChooseReportFiltersVM vm = new ChooseReportFiltersVM(Report.Id);
                GenericInteractionRequestEventArgs e = new GenericInteractionRequestEventArgs(vm, ModalityType.Modal, DAL.AppTitle, InteractionRequestType.Popup, typeof(ReportFiltersListVw));
                GenericInteractionNotification.Raise(e);

                using (new WpfHourGlass()) {
                    if (vm.SelectedFilters != null) {
                        Model = vm.SelectedFilters;
                        // The list update runs only once for each loaded model. Setting
                        // ListasAtualizadas and then MarkMeClean keeps the update from making the
                        // model look edited by the user.
                        if (!Model.ListasAtualizadas) {
                            // Each call pairs a static master list with the matching list stored
                            // in the loaded filters, in the order RecDesps, Fornecedores, Contas,
                            // Clientes, CCustos.
                            Model.AjustaListas(ListaRecDesps, Model.ListaRecDesps);
                            Model.AjustaListas(ListaFornecedores, Model.ListaFornecedores);
                            Model.AjustaListas(ListaContas, Model.ListaContas);
                            Model.AjustaListas(ListaClientes, Model.ListaClientes);
                            Model.AjustaListas(ListaCCustos, Model.ListaCCustos);
                            Model.ListasAtualizadas = true;
                            Model.MarkMeClean();
                        }
                        IdPainel = "0";
                    }
                }
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandLoadFilters(object args)
        {
            return true;
        }

        /// <summary>
        /// Shows the base class's error through the same dialog that the command handlers use.
        /// </summary>
        private void ErrorOcurredHandler(object sender, Csla.Wpf.ErrorEventArgs e)
        {
            Util.ShowEventHandlerError(e.Error);
        }
        /// <summary>
        /// Saves through the base DoSave, which records a failure in Error instead of throwing.
        /// Callers check Error afterwards to decide whether to go on. When silent is true, only the
        /// success message is suppressed.
        /// </summary>
        public void Save(bool silent = false)
        {
            using (new WpfHourGlass()) {
                DoSave();
                if (Error == null && !silent) {
                    Util.MessageBox("Dados salvos com sucesso!", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// Checks the dates first and shows that rule's own message, then checks all rules. Only
        /// then does it get the data, rebuild the report definition stream and open the viewer. The
        /// window is opened with Show, so it is not modal and the filter screen stays usable.
        /// </summary>
        void CommandShowReport_Executed(object args)
        {
            try {
                // VerificarDatas is called directly with a RuleArgs tied to DummyProperty, so a
                // failed date check gives a message in e.Description without going through the
                // model's rule list.
                RuleArgs e = new RuleArgs(ReportFilters.DummyProperty);
                if (!ReportFilters.VerificarDatas(Model, e)) {
                    Util.MessageBox(e.Description, DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                Model.DoCheckRules();
                if (!Model.IsValid) {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de comandar a exibição do relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                ReportData rd = DAL.GetReportData(Report, Model);
                rd.ReportTitle = Report.ReportName;

                // ReportDefData must be a MemoryStream. If it is not, the as cast gives null, the
                // ToArray call throws, and the catch shows the error. ToArray copies the bytes
                // into a new stream.
                MemoryStream ms = new MemoryStream((rd.ReportDefData as MemoryStream).ToArray());
                // The definition is decoded as UTF-8 text so that XmlDocument can parse it from a
                // string.
                string xml = new StreamReader(ms, System.Text.Encoding.UTF8).ReadToEnd();
                ms.Position = 0;

                XmlDocument document = new XmlDocument();
                // With a null resolver, external resources such as DTDs or referenced entities are
                // not fetched while the XML is parsed.
                document.XmlResolver = null;
                document.LoadXml(xml);
                MemoryStream ms1 = new MemoryStream();
                document.Save(ms1);
                // The stream is rewound after Save so the viewer reads the definition from its
                // start.
                ms1.Position = 0;

                rd.ReportDefData = ms1;

                ReportVw rep = new ReportVw();
                ReportVM vm = new ReportVM(rd);
                rep.DataContext = vm;
                rep.Show();
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandShowReport(object args)
        {
            return true;
        }

        /// <summary>
        /// Builds root's subtree from the flat list col. The children are the items whose CodPai
        /// equals root.Codigo, leaving out items that are their own parent, sorted by AccountName,
        /// and each child is then expanded in turn. For example, with root "100", item "110"
        /// (CodPai "100") and item "111" (CodPai "110"), the result is 100 → 110 → 111. Each call
        /// scans the whole list, and every leaf gets an empty Children collection.
        /// </summary>
        void MontaArvore(colAccountInfo col, AccountInfo root)
        {
            root.Children = colAccountInfo.NewColAccountInfo();
            List<AccountInfo> children = col.Where(a => a.CodPai == root.Codigo && a.Codigo != a.CodPai).OrderBy(a => a.AccountName).ToList();
            for (int i = 0; i < children.Count; i++) {
                AccountInfo ai = children[i];
                root.Children.Add(ai);
                MontaArvore(col, ai);
            }
            // Marks the root clean after its Children is replaced, so building the tree does not
            // count as an edit.
            root.MarkMeClean();
        }

        /// <summary>
        /// If the model has unsaved changes, asks Yes/No/Cancel, with Cancel as the default. Cancel
        /// stops here. Yes saves first, asking for a name if the model is new or has no name, and a
        /// save error stops here too. No discards the changes. Then a blank model replaces the
        /// current one.
        /// </summary>
        private void CommandNewFilters_Executed(object args)
        {
            try {
                if (Model.IsDirty) {
                    MessageBoxResult result = Util.MessageBox("Os dados dos filtros atuais foram alterados. Deseja salvá-los antes de criar novos filtros?", DAL.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                    if (result == MessageBoxResult.Cancel) {
                        return;
                    } else if (result == MessageBoxResult.Yes) {
                        if (Model.IsNew || Util.IsNullOrBlank(Model.FilterName)) {
                            FilterNameVM vm = new FilterNameVM(Model);
                            GenericInteractionRequestEventArgs e = new GenericInteractionRequestEventArgs(vm, ModalityType.Modal, DAL.AppTitle, InteractionRequestType.Popup, typeof(FilterNameVw));
                            GenericInteractionNotification.Raise(e);

                            if (vm.Canceled)
                                return;
                            Save();
                            if (Error != null)
                                return;
                        } else {
                            Save();
                            if (Error != null)
                                return;
                        }
                    }
                }
                ReportFilters md = ReportFilters.NewReportFilters(Report.Id);
                PrepareModel(md);
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandNewFilters(object args)
        {
            return true;
        }

        /// <summary>
        /// For Contas, CCustos and RecDesps, copies the master list into the matching List*
        /// property and builds a tree from that same copy. The tree nodes are therefore the same
        /// objects as the list items, and checking a node also changes the list item. The top level
        /// is every item whose CodPai is "000" and whose own Codigo is not "000". For Clientes and
        /// Fornecedores, the bound collection is the copied flat list itself.
        /// </summary>
        private void CreateAccountTrees(ReportFilters filters)
        {
            using (new WpfHourGlass()) {
                filters.ListaContas = Util.DeepCopy(ListaContas);
                var topAccounts = filters.ListaContas.Where(a => a.CodPai == "000" && a.Codigo != "000").OrderBy(a => a.AccountName).ToList();
                filters.Contas = colAccountInfo.NewColAccountInfo();
                for (int i = 0; i < topAccounts.Count; i++) {
                    AccountInfo element = topAccounts[i];
                    filters.Contas.Add(element);
                    MontaArvore(filters.ListaContas, element);
                }

                filters.ListaCCustos = Util.DeepCopy(ListaCCustos);
                topAccounts = filters.ListaCCustos.Where(a => a.CodPai == "000" && a.Codigo != "000").OrderBy(a => a.AccountName).ToList();
                filters.CCustos = colAccountInfo.NewColAccountInfo();
                for (int i = 0; i < topAccounts.Count; i++) {
                    AccountInfo element = topAccounts[i];
                    filters.CCustos.Add(element);
                    MontaArvore(filters.ListaCCustos, element);
                }

                filters.ListaRecDesps = Util.DeepCopy(ListaRecDesps);
                topAccounts = filters.ListaRecDesps.Where(a => a.CodPai == "000" && a.Codigo != "000").OrderBy(a => a.AccountName).ToList();
                filters.RecDesps = colAccountInfo.NewColAccountInfo();
                for (var i = 0; i < topAccounts.Count; i++) {
                    var element = topAccounts[i];
                    filters.RecDesps.Add(element);
                    MontaArvore(filters.ListaRecDesps, element);
                }

                filters.ListaClientes = Util.DeepCopy(ListaClientes);
                filters.Clientes = filters.ListaClientes;


                filters.ListaFornecedores = Util.DeepCopy(ListaFornecedores);
                filters.Fornecedores = filters.ListaFornecedores;
                // Ties the filters to the current report, so Report must be set before any model
                // is prepared, which the constructor does.
                filters.ReportId = Report.Id;
            }
        }

        /// <summary>
        /// Handles both the close button, where args is not a CancelEventArgs, and the
        /// window-closing event, where it is. With a CancelEventArgs, setting Cancel keeps the
        /// window open. Without one, the handler raises CloseNotification to close it. A dirty
        /// model prompts Yes/No/Cancel, with Yes as the default. Yes saves only if IsValid is
        /// already true, No closes without saving, and Cancel stays open.
        /// </summary>
        void CommandCancel_Executed(object args)
        {
            CancelEventArgs ce = args as CancelEventArgs;
            try {
                if (Model.IsDirty) {
                    MessageBoxResult result = Util.MessageBox("Algumas informações foram alteradas neste formulário." + Environment.NewLine +
                                 "Deseja salvar estas alterações antes de fechar?", DAL.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
                    if (result == MessageBoxResult.Yes) {
                        if (Model.IsValid) {
                            Closing = true;
                            Save();
                            if (Error != null) {
                                if (ce != null)
                                    ce.Cancel = true;
                                return;
                            }
                        } else {
                            Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            if (ce != null)
                                ce.Cancel = true;
                            return;
                        }
                    } else if (result == MessageBoxResult.Cancel) {
                        if (ce != null)
                            ce.Cancel = true;
                        return;
                    }
                }

                // In the window-closing case, the window is already closing, so only the button
                // path raises CloseNotification.
                Closing = true;
                if (ce == null)
                    CloseNotification.Raise(null);

            } catch (Exception ex) {
                if (ce != null)
                    ce.Cancel = true;
                Closing = false;
                Util.ShowEventHandlerError(ex);
            } finally {
                // Runs on every exit, including the early returns, so Closing is false again once
                // the handler ends.
                Closing = false;
            }
        }
        bool CanExecute_CommandCancel(object args)
        {
            return true;
        }

        /// <summary>
        /// Validates, asks for a name through the modal dialog, and saves the current Model itself,
        /// keeping its Id, unlike CommandSaveAsFilters_Executed, which saves a copy.
        /// </summary>
        void CommandSaveFilters_Executed(object args)
        {
            try {
                Model.DoCheckRules();
                if (!Model.IsValid) {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                FilterNameVM vm = new FilterNameVM(Model);
                GenericInteractionRequestEventArgs e = new GenericInteractionRequestEventArgs(vm, ModalityType.Modal, DAL.AppTitle + " - Editar critérios", InteractionRequestType.Popup, typeof(FilterNameVw));
                GenericInteractionNotification.Raise(e);

                if (vm.Canceled)
                    return;

                if (Model.IsValid) {
                    Save();
                } else {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }
        bool CanExecute_CommandSaveFilters(object args)
        {
            return true;
        }

        /// <summary>
        /// Expects a string panel id, and any other argument type makes the cast throw into the
        /// catch. An id outside "0" to "5" leaves the title unchanged but is still stored in
        /// IdPainel. The title is set before IdPainel, so views reacting to the IdPainel change
        /// already see the new title.
        /// </summary>
        void CommandChangePanel_Executed(object args)
        {
            try {
                string id = (string)args;
                switch (id) {
                    case "0":
                        TituloPainel = "Períodos e baixas";
                        break;
                    case "1":
                        TituloPainel = "Contas de capital (opcional). Marque as desejadas ou nenhuma para todas.";
                        break;
                    case "2":
                        TituloPainel = "Receitas / Despesas (opcional). Marque as desejadas ou nenhuma para todas.";
                        break;
                    case "3":
                        TituloPainel = "Centros de Custo/Lucro (opcional). Marque os desejados ou nenhum para todos.";
                        break;
                    case "4":
                        TituloPainel = "Clientes (opcional). Marque os desejados ou nenhum para todos.";
                        break;
                    case "5":
                        TituloPainel = "Fornecedores (opcional). Marque os desejados ou nenhum para todos.";
                        break;
                }
                IdPainel = id;
            } catch (Exception ex) {
                Util.ShowEventHandlerError(ex);
            }
        }

        bool CanExecute_CommandChangePanel(object args)
        {
            return true;
        }
        #endregion

    }
}
