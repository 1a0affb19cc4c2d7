/*
 * Backs a report-definition wizard. It wraps a ReportDefinition held in Model and exposes
 * RelayCommands that add, remove and reorder the report's fields, sort fields and groups, pick
 * colors, step between wizard panels, and save, save-as, export or close. A static catalog,
 * DatabaseFields, is built once and shared by every instance. Fields are deep-copied from it into
 * Model.Fields, and from Model.Fields into Model.SortFields and Model.Groups, with duplicates
 * matched by FieldName. In all three lists each item's Position is kept equal to its list index,
 * and the Move methods rely on that. Items are chosen through their IsSelected flags, which
 * changing panel clears, and most editing commands refuse to run while Model.Locked is set.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using MineRex;
using MineRex.Commands;
using MineRex.ViewModels;
using System.IO;
using System.Collections.ObjectModel;
using Csla;
using MineRex.Interactions;
using Colors = System.Windows.Media.Colors;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Color = System.Windows.Media.Color;
using System.Windows.Controls;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// View model over one ReportDefinition. The Parent report generator receives the saved
    /// definition and owns the list it is shown in, so Parent must be set before any save command
    /// runs.
    /// </summary>
    class ReportWizardVM : MyCSLAViewModel<ReportDefinition>
    {
        /// <summary>
        /// Runs once per application domain, before the first instance is used. The null check
        /// means a catalog already assigned through the public static setter is kept rather than
        /// rebuilt.
        /// </summary>
        static ReportWizardVM()
        {
            if (DatabaseFields == null)
            {
                // The template fields are built in a plain list and wrapped in an
                // ObservableCollection only at the end, so the catalog is published fully built.
                // FieldName, Alias, TextAlignment, Position and LarguraColuna are set on each
                // entry.
                List<FieldInfo> fields = new List<FieldInfo>();
                // Every entry reuses the variable f but gets a fresh instance from NewFieldInfo,
                // so the sixteen entries are separate objects. Their Positions run 0 to 15 in list
                // order, which matches the Position-equals-index rule the rest of the class keeps.
                FieldInfo f = FieldInfo.NewFieldInfo();
                f.FieldName = "Realizado";
                f.Alias = "Estado de realização";
                f.TextAlignment = "Center";
                f.Position = 0;
                f.LarguraColuna = 1;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "Data";
                f.Alias = "Data de vencimento";
                f.Position = 1;
                f.TextAlignment = "Right";
                f.LarguraColuna = 2;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DataReferencia";
                f.Alias = "Data de referência";
                f.Position = 2;
                f.TextAlignment = "Right";
                f.LarguraColuna = 2;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "CodConta";
                f.Alias = "Cód. Conta de Capital";
                f.Position = 3;
                f.TextAlignment = "Center";
                f.LarguraColuna = 3;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DesConta";
                f.Alias = "Conta de Capital";
                f.Position = 4;
                f.TextAlignment = "Left";
                f.LarguraColuna = 4;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "CodRecDesp";
                f.Alias = "Cód. Receita/Despesa";
                f.Position = 5;
                f.TextAlignment = "Center";
                f.LarguraColuna = 3;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DesMovimentacao";
                f.Alias = "Receita/Despesa";
                f.Position = 6;
                f.LarguraColuna = 4;
                f.TextAlignment = "Left";
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "CodCentroCusto";
                f.Alias = "Cód. Centro de Custo/Lucro";
                f.Position = 7;
                f.TextAlignment = "Center";
                f.LarguraColuna = 3;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DesCentroDeCusto";
                f.Alias = "Centro de Custo/Lucro";
                f.Position = 8;
                f.TextAlignment = "Left";
                f.LarguraColuna = 4;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DesCliente";
                f.Alias = "Cliente";
                f.Position = 9;
                f.TextAlignment = "Left";
                f.LarguraColuna = 8;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DesFornecedor";
                f.Alias = "Fornecedor";
                f.Position = 10;
                f.TextAlignment = "Left";
                f.LarguraColuna = 8;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "Documento";
                f.Alias = "Documento";
                f.Position = 11;
                f.TextAlignment = "Left";
                f.LarguraColuna = 2;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "Historico";
                f.Alias = "Histórico";
                f.Position = 12;
                f.TextAlignment = "Left";
                f.LarguraColuna = 5;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "Valor";
                f.Alias = "Valor";
                f.TextAlignment = "Right";
                f.Position = 13;
                f.LarguraColuna = 3;
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "IdLogin";
                f.Alias = "Login usuário";
                f.Position = 14;
                f.LarguraColuna = 2;
                f.TextAlignment = "Left";
                fields.Add(f);
                f = FieldInfo.NewFieldInfo();
                f.FieldName = "DesUsuario";
                f.Alias = "Usuário";
                f.Position = 15;
                f.TextAlignment = "Left";
                f.LarguraColuna = 5;
                fields.Add(f);
                // Static and shared by every wizard instance, so IsSelected flags set on these
                // entries in one wizard are visible in any other. CommandAddField deep-copies from
                // here so that the report never holds a catalog object.
                DatabaseFields = new ObservableCollection<FieldInfo>(fields);
            }
        }

        /// <summary>
        /// Backing field for ShowFirstPanel. It starts true, so a new wizard reports the first
        /// panel as shown until the property is changed.
        /// </summary>
        bool m_ShowFirstPanel = true;
        /// <summary>
        /// Stores the parent and the model, then builds one RelayCommand per action, pairing each
        /// Executed method with a CanExecute method. Model is assigned before the commands are
        /// created, so every command body can assume it is set.
        /// </summary>
        public ReportWizardVM(CPReportGenerator parent, ReportDefinition model)
        {
            Parent = parent;
            Model = model;
            this.commandDefaultLayout = new RelayCommand(CommandDefaultLayout_Executed, CanExecute_CommandDefaultLayout);
            this.commandExportReportDefinition = new RelayCommand(CommandExportReportDefinition_Executed, CanExecute_CommandExportReportDefinition);
            this.commandChooseColor = new RelayCommand(CommandChooseColor_Executed, CanExecute_CommandChooseColor);
            this.commandChangePanel = new RelayCommand(CommandChangePanel_Executed, CanExecute_CommandChangePanel);
            this.commandClose = new RelayCommand(CommandClose_Executed, CanExecute_CommandClose);
            this.commandSaveAs = new RelayCommand(CommandSaveAs_Executed, CanExecute_CommandSaveAs);
            this.commandSave = new RelayCommand(CommandSave_Executed, CanExecute_CommandSave);
            this.commandMoveGroupDown = new RelayCommand(CommandMoveGroupDown_Executed, CanExecute_CommandMoveGroupDown);
            this.commandMoveGroupUp = new RelayCommand(CommandMoveGroupUp_Executed, CanExecute_CommandMoveGroupUp);
            this.commandMoveFieldDown = new RelayCommand(CommandMoveFieldDown_Executed, CanExecute_CommandMoveFieldDown);
            this.commandMoveFieldUp = new RelayCommand(CommandMoveFieldUp_Executed, CanExecute_CommandMoveFieldUp);
            this.commandMoveSortFieldDown = new RelayCommand(CommandMoveSortFieldDown_Executed, CanExecute_CommandMoveSortFieldDown);
            this.commandMoveSortFieldUp = new RelayCommand(CommandMoveSortFieldUp_Executed, CanExecute_CommandMoveSortFieldUp);
            this.commandAddField = new RelayCommand(CommandAddField_Executed, CanExecute_CommandAddField);
            this.commandRemoveField = new RelayCommand(CommandRemoveField_Executed, CanExecute_CommandRemoveField);
            this.commandAddSortField = new RelayCommand(CommandAddSortField_Executed, CanExecute_CommandAddSortField);
            this.commandRemoveSortField = new RelayCommand(CommandRemoveSortField_Executed, CanExecute_CommandRemoveSortField);
            this.commandAddGroup = new RelayCommand(CommandAddGroup_Executed, CanExecute_CommandAddGroup);
            this.commandRemoveGroup = new RelayCommand(CommandRemoveGroup_Executed, CanExecute_CommandRemoveGroup);
            // Errors raised through the base class's ErrorOccurred event are routed to the same
            // error display that the command catch blocks use.
            ErrorOccurred += new EventHandler<Csla.Wpf.ErrorEventArgs>(ErrorOcurredHandler);
        }

        /// <summary>
        /// Each command lives in a private field created once in the constructor and is exposed
        /// through a read-only property, so bindings always see the same instance.
        /// </summary>
        RelayCommand commandDefaultLayout;
        public RelayCommand CommandDefaultLayout
        {
            get { return this.commandDefaultLayout; }
        }

        RelayCommand commandSaveAs;
        public RelayCommand CommandSaveAs
        {
            get { return this.commandSaveAs; }
        }

        RelayCommand commandChooseColor;
        public RelayCommand CommandChooseColor
        {
            get { return this.commandChooseColor; }
        }

        /// <summary>
        /// The sort-field row the move-up and move-down commands act on. Add and remove commands
        /// ignore it and read IsSelected flags instead. The setter raises PropertyChanged only when
        /// the reference actually changes.
        /// </summary>
        FieldInfo m_SelectedSortField;
        public FieldInfo SelectedSortField
        {
            get { return m_SelectedSortField; }
            set 
            {
                if (m_SelectedSortField != value)
                {
                    m_SelectedSortField = value;
                    OnPropertyChanged("SelectedSortField");
                }
            }
        }

        /// <summary>
        /// The field row that CommandMoveFieldUp and CommandMoveFieldDown move. Removal and the
        /// adding of sort fields or groups work from the IsSelected flags on Model.Fields, not from
        /// this property.
        /// </summary>
        FieldInfo m_SelectedField;
        public FieldInfo SelectedField
        {
            get { return m_SelectedField; }
            set 
            {
                if (m_SelectedField != value)
                {
                    m_SelectedField = value;
                    OnPropertyChanged("SelectedField");
                }
            }
        }

        /// <summary>
        /// Model keeps each color as an ARGB string, and this property converts it to and from a
        /// brush through Util. A blank string reads as null, and assigning null stores null rather
        /// than a string. The seven color properties after it follow the same pattern, each over
        /// its own Model string.
        /// </summary>
        public SolidColorBrush BorderColor
        {
            get 
            {
                // Blank is checked before conversion, so FromARGB is only called with a non-blank
                // string.
                if (Util.IsNullOrBlank(Model.BorderColor)) return null;
                return Util.FromARGB(Model.BorderColor); 
            }
            set 
            {
                if (value == null) Model.BorderColor = null;
                else Model.BorderColor = Util.ToARGB(value);
                // PropertyChanged is raised after the model is written, whether or not the value
                // changed, so the view always re-reads the converted brush.
                OnPropertyChanged("BorderColor"); 
            }
        }

        /// <summary>
        /// Same conversion as BorderColor, applied to Model.SeparatorsColor.
        /// </summary>
        public SolidColorBrush SeparatorsColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.SeparatorsColor)) return null;
                return Util.FromARGB(Model.SeparatorsColor);
            }
            set 
            {
                if (value == null) Model.SeparatorsColor = null;
                else Model.SeparatorsColor = Util.ToARGB(value); 
                OnPropertyChanged("SeparatorsColor"); 
            }
        }

        /// <summary>
        /// Same conversion, applied to Model.FieldTitleFGColor.
        /// </summary>
        public SolidColorBrush FieldTitleFGColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.FieldTitleFGColor)) return null;
                return Util.FromARGB(Model.FieldTitleFGColor); 
            }
            set 
            {
                if (value == null) Model.FieldTitleFGColor = null;
                else Model.FieldTitleFGColor = Util.ToARGB(value); 
                OnPropertyChanged("FieldTitleFGColor");
            }
        }

        /// <summary>
        /// Same conversion, applied to Model.FieldTitleBGColor.
        /// </summary>
        public SolidColorBrush FieldTitleBGColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.FieldTitleBGColor)) return null;
                return Util.FromARGB(Model.FieldTitleBGColor);
            }
            set 
            {
                if (value == null) Model.FieldTitleBGColor = null;
                else Model.FieldTitleBGColor = Util.ToARGB(value);
                OnPropertyChanged("FieldTitleBGColor"); 
            }
        }

        /// <summary>
        /// Same conversion, applied to Model.FieldDataFGColor.
        /// </summary>
        public SolidColorBrush FieldDataFGColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.FieldDataFGColor)) return null;
                return Util.FromARGB(Model.FieldDataFGColor); 
            }
            set 
            {
                if (value == null) Model.FieldDataFGColor = null;
                else Model.FieldDataFGColor = Util.ToARGB(value);
                OnPropertyChanged("FieldDataFGColor"); 
            }
        }

        /// <summary>
        /// Same conversion, applied to Model.FieldDataBGColor.
        /// </summary>
        public SolidColorBrush FieldDataBGColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.FieldDataBGColor)) return null;
                return Util.FromARGB(Model.FieldDataBGColor); 
            }
            set 
            {
                if (value == null) Model.FieldDataBGColor = null;
                else Model.FieldDataBGColor = Util.ToARGB(value); 
                OnPropertyChanged("FieldDataBGColor"); 
            }
        }

        /// <summary>
        /// Same conversion, applied to Model.GroupTextFGColor.
        /// </summary>
        public SolidColorBrush GroupTextFGColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.GroupTextFGColor)) return null;
                return Util.FromARGB(Model.GroupTextFGColor); 
            }
            set 
            {
                if (value == null) Model.GroupTextFGColor = null;
                else Model.GroupTextFGColor = Util.ToARGB(value);
                OnPropertyChanged("GroupTextFGColor"); 
            }
        }

        /// <summary>
        /// Same conversion, applied to Model.GroupTextBGColor.
        /// </summary>
        public SolidColorBrush GroupTextBGColor
        {
            get 
            {
                if (Util.IsNullOrBlank(Model.GroupTextBGColor)) return null;
                return Util.FromARGB(Model.GroupTextBGColor);
            }
            set 
            {
                if (value == null) Model.GroupTextBGColor = null;
                else Model.GroupTextBGColor = Util.ToARGB(value);
                OnPropertyChanged("GroupTextBGColor"); 
            }
        }

        /// <summary>
        /// The group that the move commands act on. CommandRemoveGroup checks only that it is
        /// non-null and then removes every group whose IsSelected flag is set.
        /// </summary>
        GroupInfo m_SelectedGroup;
        public GroupInfo SelectedGroup
        {
            get { return m_SelectedGroup; }
            set
            {
                if (m_SelectedGroup != value)
                {
                    m_SelectedGroup = value;
                    OnPropertyChanged("SelectedGroup");
                }
            }
        }

        RelayCommand commandExportReportDefinition;
        public RelayCommand CommandExportReportDefinition
        {
            get { return this.commandExportReportDefinition; }
        }

         RelayCommand commandRemoveGroup;
        public RelayCommand CommandRemoveGroup
        {
            get { return this.commandRemoveGroup; }
        }
        
        RelayCommand commandAddGroup;
        public RelayCommand CommandAddGroup
        {
            get { return this.commandAddGroup; }
        }

        RelayCommand commandAddField;
        public RelayCommand CommandAddField
        {
            get { return this.commandAddField; }
        }
        
        RelayCommand commandRemoveField;
        public RelayCommand CommandRemoveField
        {
            get { return this.commandRemoveField; }
        }
        
        RelayCommand commandAddSortField;
        public RelayCommand CommandAddSortField
        {
            get { return this.commandAddSortField; }
        }
        
        RelayCommand commandRemoveSortField;
        public RelayCommand CommandRemoveSortField
        {
            get { return this.commandRemoveSortField; }
        }

        /// <summary>
        /// Owner that receives saved definitions. The save paths call its SelectedReport,
        /// RemoveReport, ReportDefinitions and ReorderReports members, and the export and save
        /// messages read its RegisteredExtension flag.
        /// </summary>
        CPReportGenerator m_Parent;
        public CPReportGenerator Parent
        {
            get { return m_Parent; }
            set
            {
                if (m_Parent != value)
                {
                    m_Parent = value;
                    OnPropertyChanged("Parent");
                }
            }
        }

        /// <summary>
        /// Set to true while the close command is saving or finishing a close, then reset to false
        /// in that command's finally block, so outside CommandClose_Executed it reads false.
        /// </summary>
        bool m_Closing;
        public bool Closing
        {
            get { return m_Closing; }
            set
            {
                if (m_Closing != value)
                {
                    m_Closing = value;
                    OnPropertyChanged("Closing");
                }
            }
        }

        /// <summary>
        /// Computed on every read from DAL.AppTitle with a fixed suffix. No change notification is
        /// raised for it.
        /// </summary>
        public string Title
        {
            get { return DAL.AppTitle + " - Assistente de criação de relatório"; }
        }

        /// <summary>
        /// Shared catalog of fields the user can add to a report. It is filled by the static
        /// constructor when it is still null.
        /// </summary>
        public static ObservableCollection<FieldInfo> DatabaseFields { get; set; }

        /// <summary>
        /// Raises PropertyChanged only on an actual change. It starts true through
        /// m_ShowFirstPanel.
        /// </summary>
        public bool ShowFirstPanel
        {
            get { return m_ShowFirstPanel; }
            set
            {
                if (m_ShowFirstPanel != value)
                {
                    m_ShowFirstPanel = value;
                    OnPropertyChanged("ShowFirstPanel");
                }
            }
        }

        /// <summary>
        /// Writes a serialized copy of the definition to a file the user picks. It stops early with
        /// a message if the model is invalid, if the parent reports no registered extension, or if
        /// the save dialog is cancelled. Any exception is shown instead of being thrown.
        /// </summary>
        private void CommandExportReportDefinition_Executed(object args)
        {
            try
            {
                if (!Model.IsValid)
                {
                    Util.MessageBox("Este relatório contém erros e não pode ser exportado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (!Parent.RegisteredExtension)
                {
                    Util.MessageBox("A exportação de relatórios somente está disponível para cópias registradas do Gerador de Relatórios.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                String fileName;
                if (!Util.ShowSaveFileDialog("Informe o nome e o local para salvamento do arquivo", "Definições de relatórios (*.rptd)|*.rptd;", out fileName)) return;
                // A deep copy is serialized so that calling ApplyEdit on it commits only the
                // copy's edit state. The live Model keeps its pending edits, and Save or
                // CancelEdit can still act on them afterwards.
                ReportDefinition rd = Util.DeepCopy<ReportDefinition>(Model);
                rd.ApplyEdit();
                Byte[] data = Util.SerializeObject(rd);
                Util.WriteFileBytes(fileName, data);
                Util.MessageBox("Relatório exportado com sucesso!", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandExportReportDefinition(object args)
        {
            // Every CanExecute method in this class returns true, so all commands stay enabled.
            // The preconditions, such as the lock, the selection and validity, are checked inside
            // each Executed method, which shows a message and returns when one fails.
            return true;
        }

        /// <summary>
        /// Removes selected groups and then renumbers the rest. It stops with a message when the
        /// model is locked or when SelectedGroup is null.
        /// </summary>
        private void CommandRemoveGroup_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedGroup == null)
                {
                    Util.MessageBox("Nenhum grupo está selecionado para remoção.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // Setting n to -1 restarts the scan from index 0 after each removal, because
                // removing shifts later items down one index. For example, with groups A, B and C
                // where A and B are selected, A is removed, the scan restarts, B is found at index
                // 0 and removed, and C is then checked and kept.
                for (int n = 0; n < Model.Groups.Count; n++)
                {
                    if (Model.Groups[n].IsSelected)
                    {
                        Model.Groups.Remove(Model.Groups[n]);
                        n = -1;
                    }
                }
                // Removal leaves gaps in Position, for example 0 and 2 after the middle group of
                // three is removed. Renumbering restores Position to equal the index, which
                // MoveGroupUp and MoveGroupDown depend on.
                AdjustGroupsPositions();
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandRemoveGroup(object args)
        {
            return true;
        }

        /// <summary>
        /// Turns each selected report field into a group. The source is Model.Fields, not the
        /// database catalog, so a field must be in the report before it can be grouped.
        /// </summary>
        private void CommandAddGroup_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // ToList takes a snapshot of the selected fields before any group is added, so
                // adding to Groups during the loop cannot affect what is being enumerated.
                foreach (FieldInfo fi in Model.Fields.Where(f => f.IsSelected == true).ToList())
                {
                    // A field already used by a group, compared by FieldName, is skipped, so each
                    // field can be grouped at most once. Selecting the same field twice adds
                    // nothing.
                    if (Model.Groups.Where(o => o.Field.FieldName == fi.FieldName).FirstOrDefault() != null) continue;
                    // The group gets its own deep copy with IsSelected cleared, so later changes
                    // to the report field, or removing it, do not alter the group's field object.
                    FieldInfo nfi = Util.DeepCopy<FieldInfo>(fi);
                    nfi.IsSelected = false;
                    GroupInfo g = GroupInfo.NewGroupInfo();
                    g.GroupName = nfi.FieldName;
                    g.Field = nfi;
                    g.IsSelected = false;
                    // Position is set to the count before the add, which appends at the end and
                    // keeps Position equal to the index. For example, with two groups the new one
                    // gets Position 2.
                    g.Position = Model.Groups.Count;
                    Model.Groups.Add(g);
                }
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandAddGroup(object args)
        {
            return true;
        }

        /// <summary>
        /// Removes every selected report field, and with it any group or sort field using the same
        /// FieldName. All three lists are then renumbered where anything was removed. It stops with
        /// a message when the model is locked or nothing is selected.
        /// </summary>
        private void CommandRemoveField_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (Model.Fields.Count(o => o.IsSelected) == 0)
                {
                    Util.MessageBox("Nenhum campo está selecionado para remoção.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                List<FieldInfo> rem = new List<FieldInfo>();
                // As in the group removal, resetting n to -1 restarts the scan after each removal
                // because indexes shift. The removed objects are kept in rem so their FieldNames
                // can be matched against groups and sort fields afterwards.
                for (int n = 0; n < Model.Fields.Count; n++)
                {
                    FieldInfo fi = Model.Fields[n];
                    if (fi.IsSelected)
                    {
                        Model.Fields.Remove(fi);
                        rem.Add(fi);
                        n = -1;
                    }
                }
                Boolean removeu = false;
                for (int i = 0; i < rem.Count; i++)
                {
                    // Groups hold deep copies, so they are matched by FieldName rather than by
                    // reference. FirstOrDefault finds at most one group per removed field, which
                    // matches CommandAddGroup never adding two groups for the same FieldName.
                    GroupInfo p = Model.Groups.Where(o => o.Field.FieldName == rem[i].FieldName).FirstOrDefault();
                    if (p != null)
                    {
                        Model.Groups.RemoveWithoutDeletion(p);
                        removeu = true;
                    }
                }
                // Groups are renumbered only when at least one was taken out, since an unchanged
                // list already has Position equal to index.
                if (removeu) AdjustGroupsPositions();
                // The flag is reused, so it is reset before the sort-field pass. Otherwise a group
                // removal would trigger a needless sort-field renumber.
                removeu = false;
                for (int i = 0; i < rem.Count; i++)
                {
                    // Sort fields are also deep copies and are matched by FieldName. Each removed
                    // report field takes out at most one sort field with that name.
                    FieldInfo p = Model.SortFields.Where(o => o.FieldName == rem[i].FieldName).FirstOrDefault();
                    if (p != null)
                    {
                        Model.SortFields.RemoveWithoutDeletion(p);
                        removeu = true;
                    }
                }
                if (removeu) AdjustSortFieldsPositions();
                // Model.Fields always lost at least one item here, because the empty selection was
                // rejected above, so it is renumbered unconditionally.
                AdjustFieldsPositions();
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandRemoveField(object args)
        {
            return true;
        }

        /// <summary>
        /// Copies each selected catalog entry from DatabaseFields into the report's field list,
        /// skipping FieldNames already present. Nothing is added when no catalog entry is selected.
        /// </summary>
        private void CommandAddField_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // The selected catalog entries are snapshotted into a new list, so the loop works
                // on a fixed set even though the catalog is an observable shared collection.
                List<FieldInfo> addeds = new List<FieldInfo>(DatabaseFields.Where(f => f.IsSelected));
                for (int n = 0; n < addeds.Count; n++)
                {
                    FieldInfo fi = addeds[n];
                    if (Model.Fields.Where(o => o.FieldName == fi.FieldName).FirstOrDefault() != null) continue;
                    // A deep copy keeps the shared static catalog entry separate from the report's
                    // field, so editing the report's alias or width never changes the template.
                    // IsSelected is cleared on the copy only.
                    FieldInfo nfi = Util.DeepCopy<FieldInfo>(fi);
                    nfi.IsSelected = false;
                    // Setting Position to the current count appends the field at the end and keeps
                    // Position equal to its index. For example, with three fields the new one gets
                    // 3.
                    nfi.Position = Model.Fields.Count;
                    Model.Fields.Add(nfi);
                }
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandAddField(object args)
        {
            return true;
        }

        /// <summary>
        /// Removes every selected sort field and renumbers the remainder. The report fields and
        /// groups are not touched.
        /// </summary>
        private void CommandRemoveSortField_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (Model.SortFields.Count(o => o.IsSelected) == 0)
                {
                    Util.MessageBox("Nenhum campo está selecionado para remoção.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                List<FieldInfo> rem = new List<FieldInfo>();
                // After a removal the scan restarts from index 0, with n set to -1, because later
                // sort fields shift down one index.
                for (int n = 0; n < Model.SortFields.Count; n++)
                {
                    FieldInfo fi = Model.SortFields[n];
                    if (fi.IsSelected)
                    {
                        Model.SortFields.Remove(fi);
                        rem.Add(fi);
                        n = -1;
                    }
                }
                // Always runs here because the empty selection was rejected earlier. It closes the
                // Position gaps that MoveSortFieldUp and MoveSortFieldDown depend on.
                AdjustSortFieldsPositions();
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandRemoveSortField(object args)
        {
            return true;
        }

        /// <summary>
        /// Adds each selected report field as a sort field, skipping FieldNames already in the sort
        /// list. The new entries are deep copies appended in the order of Model.Fields.
        /// </summary>
        private void CommandAddSortField_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                List<FieldInfo> addeds = Model.Fields.Where(f => f.IsSelected == true).ToList();
                for (int n = 0; n < addeds.Count; n++)
                {
                    FieldInfo fi = addeds[n];
                    // Duplicates are matched by FieldName, so a field can appear in the sort list
                    // only once however often it is selected.
                    if (Model.SortFields.Where(o => o.FieldName == fi.FieldName).FirstOrDefault() != null) continue;
                    FieldInfo nfi = Util.DeepCopy<FieldInfo>(fi);
                    nfi.IsSelected = false;
                    nfi.Position = Model.SortFields.Count;
                    Model.SortFields.Add(nfi);
                }
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandAddSortField(object args)
        {
            return true;
        }

        /// <summary>
        /// The command parameter picks which of the eight report colors to edit. The current color
        /// seeds a color dialog, and the chosen color is written back through the matching brush
        /// property.
        /// </summary>
        private void CommandChooseColor_Executed(object args)
        {
            // The cast happens before the try block, so a parameter that is not a ReportColors
            // value throws out of the command instead of reaching the error display.
            ReportColors rptColor = (ReportColors)args;

            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine + 
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                SolidColorBrush b = null;
                // Starts as the default System.Drawing color. It keeps that value only if rptColor
                // matches none of the cases.
                System.Drawing.Color p = new System.Drawing.Color();

                switch (rptColor)
                {
                    case ReportColors.RptBorderColor:
                        // A null brush, which comes from a blank model string, becomes null here,
                        // and ToDrawingColor turns that into black. The dialog therefore opens on
                        // black when no color is set yet.
                        p = ToDrawingColor(BorderColor?.Color);
                        break;
                    case ReportColors.RptSeparatorsColor:
                        p = ToDrawingColor(SeparatorsColor?.Color);
                        break;
                    case ReportColors.RptFieldDataBGColor:
                        p = ToDrawingColor(FieldDataBGColor?.Color);
                        break;
                    case ReportColors.RptFieldDataFGColor:
                        p = ToDrawingColor(FieldDataFGColor?.Color);
                        break;
                    case ReportColors.RptFieldTitleBGColor:
                        p = ToDrawingColor(FieldTitleBGColor?.Color);
                        break;
                    case ReportColors.RptFieldTitleFGColor:
                        p = ToDrawingColor(FieldTitleFGColor?.Color);
                        break;
                    case ReportColors.RptGroupTextBGColor:
                        p = ToDrawingColor(GroupTextBGColor?.Color);
                        break;
                    case ReportColors.RptGroupTextFGColor:
                        p = ToDrawingColor(GroupTextFGColor?.Color);
                        break;
                }

                // GetBrush shows the dialog modally and returns null on Cancel. Returning at that
                // point leaves the model's color unchanged.
                b = GetBrush(p);
                if (b == null) return;

                // Assignment goes through the brush properties rather than Model directly, so the
                // value is converted to an ARGB string and PropertyChanged is raised for that
                // property.
                switch (rptColor)
                {
                    case ReportColors.RptBorderColor:
                        BorderColor = b;
                        break;
                    case ReportColors.RptSeparatorsColor:
                        SeparatorsColor = b;
                        break;
                    case ReportColors.RptFieldDataBGColor:
                        FieldDataBGColor = b;
                        break;
                    case ReportColors.RptFieldDataFGColor:
                        FieldDataFGColor = b;
                        break;
                    case ReportColors.RptFieldTitleBGColor:
                        FieldTitleBGColor = b;
                        break;
                    case ReportColors.RptFieldTitleFGColor:
                        FieldTitleFGColor = b;
                        break;
                    case ReportColors.RptGroupTextBGColor:
                        GroupTextBGColor = b;
                        break;
                    case ReportColors.RptGroupTextFGColor:
                        GroupTextFGColor = b;
                        break;
                }
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandChooseColor(object args)
        {
            return true;
        }

        /// <summary>
        /// Moves the highlighted sort field one place down after the lock and selection checks.
        /// MoveSortFieldDown does nothing if the field is already last.
        /// </summary>
        private void CommandMoveSortFieldDown_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedSortField == null)
                {
                    Util.MessageBox("Selecione um campo da lista de campos de ordenação do relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                MoveSortFieldDown(SelectedSortField);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandMoveSortFieldDown(object args)
        {
            return true;
        }

        /// <summary>
        /// Moves the highlighted sort field one place up. The actual move is a no-op when its
        /// Position is 0.
        /// </summary>
        private void CommandMoveSortFieldUp_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedSortField == null)
                {
                    Util.MessageBox("Selecione um campo da lista de campos de ordenação do relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                MoveSortFieldUp(SelectedSortField);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandMoveSortFieldUp(object args)
        {
            return true;
        }

        /// <summary>
        /// Moves SelectedField one place down in the report's field list, after the lock and
        /// null-selection checks.
        /// </summary>
        private void CommandMoveFieldDown_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedField == null)
                {
                    Util.MessageBox("Selecione um campo da lista de campos no relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                MoveFieldDown(SelectedField);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandMoveFieldDown(object args)
        {
            return true;
        }

        /// <summary>
        /// Moves SelectedField one place up. MoveFieldUp returns early for the first field.
        /// </summary>
        private void CommandMoveFieldUp_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedField == null)
                {
                    Util.MessageBox("Selecione um campo da lista de campos no relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                MoveFieldUp(SelectedField);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandMoveFieldUp(object args)
        {
            return true;
        }

        /// <summary>
        /// Moves SelectedGroup one place down in the group list. Unlike group removal, it acts on
        /// the SelectedGroup object and not on IsSelected flags.
        /// </summary>
        private void CommandMoveGroupDown_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedGroup == null)
                {
                    Util.MessageBox("Selecione um grupo da lista de grupos no relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                MoveGroupDown(SelectedGroup);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandMoveGroupDown(object args)
        {
            return true;
        }

        /// <summary>
        /// Moves SelectedGroup one place up. A group already at Position 0 stays where it is.
        /// </summary>
        private void CommandMoveGroupUp_Executed(object args)
        {
            try
            {
                if (Model.Locked)
                {
                    Util.MessageBox("Este relatório não pode ser modificado em razão de ter sua definição importada." + Environment.NewLine +
                        "Este tipo de relatório não pode ser modificado.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                if (SelectedGroup == null)
                {
                    Util.MessageBox("Selecione um grupo da lista de grupos no relatório.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                MoveGroupUp(SelectedGroup);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandMoveGroupUp(object args)
        {
            return true;
        }
        
        RelayCommand commandMoveGroupDown;
        public RelayCommand CommandMoveGroupDown
        {
            get { return this.commandMoveGroupDown; }
        }

        RelayCommand commandMoveGroupUp;
        public RelayCommand CommandMoveGroupUp
        {
            get { return this.commandMoveGroupUp; }
        }

        RelayCommand commandMoveSortFieldDown;
        public RelayCommand CommandMoveSortFieldDown
        {
            get { return this.commandMoveSortFieldDown; }
        }

        RelayCommand commandMoveSortFieldUp;
        public RelayCommand CommandMoveSortFieldUp
        {
            get { return this.commandMoveSortFieldUp; }
        }

        RelayCommand commandMoveFieldDown;
        public RelayCommand CommandMoveFieldDown
        {
            get { return this.commandMoveFieldDown; }
        }

        RelayCommand commandMoveFieldUp;
        public RelayCommand CommandMoveFieldUp
        {
            get { return this.commandMoveFieldUp; }
        }

        RelayCommand commandSave;
        public RelayCommand CommandSave
        {
            get { return this.commandSave; }
        }

        RelayCommand commandClose;
        public RelayCommand CommandClose
        {
            get { return this.commandClose; }
        }

        RelayCommand commandChangePanel;
        public RelayCommand CommandChangePanel
        {
            get { return this.commandChangePanel; }
        }
        
        /// <summary>
        /// The current wizard panel, kept as a numeric string. CommandChangePanel keeps it within
        /// "0" to "3".
        /// </summary>
        String m_IdPainel = "0";
        public String IdPainel
        {
            get { return m_IdPainel; }
            set
            {
                if (m_IdPainel != value)
                {
                    m_IdPainel = value;
                    OnPropertyChanged("IdPainel");
                }
            }
        }

        /// <summary>
        /// Steps the wizard panel forward when the parameter is the string "avançar" and back for
        /// any other parameter, including null. After a step it clears every IsSelected flag in the
        /// catalog and in the report fields.
        /// </summary>
        private void CommandChangePanel_Executed(object args)
        {
            try
            {
                if (args as String == "avançar")
                {
                    int n = Convert.ToInt32(IdPainel);
                    // The upper bound is 3, so the panel ids run 0 to 3. For example, from "2" it
                    // moves to "3", and from "3" it returns without changing anything.
                    if (n >= 3) return;
                    IdPainel = Convert.ToString(n + 1);
                }
                else
                {
                    int n = Convert.ToInt32(IdPainel);
                    // Stepping back stops at "0". These early returns also skip the selection
                    // clearing below.
                    if (n == 0) return;
                    IdPainel = Convert.ToString(n - 1);
                }
                // The add commands read IsSelected on DatabaseFields and on Model.Fields. Clearing
                // the flags here keeps ticks made on one panel from being acted on by a command on
                // another panel.
                foreach (FieldInfo fi in DatabaseFields)
                {
                    fi.IsSelected = false;
                }
                foreach (FieldInfo fi in Model.Fields)
                {
                    fi.IsSelected = false;
                }
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }

        }

        private bool CanExecute_CommandChangePanel(object args)
        {
            return true;
        }

        /// <summary>
        /// Runs the base class DoSave under a wait cursor. The success message appears only when
        /// Error is null afterwards and silent is false, so callers can check Error themselves.
        /// </summary>
        public void Save(bool silent = false)
        {
            using (new WpfHourGlass())
            {
                DoSave();
                if (Error == null && !silent)
                    Util.MessageBox("Dados salvos com sucesso!", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Saves the current definition and then replaces the parent's entry for this Id with
        /// Model. Validity is checked first, and the parent is not updated if the save sets Error.
        /// </summary>
        private void CommandSave_Executed(object args)
        {
            try
            {
                if (!Model.IsValid)
                {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                using (new WpfHourGlass())
                {
                    // The definition data is regenerated right before saving, so the stored stream
                    // reflects the fields, groups and colors as they are at this moment.
                    Model.ReportDefData = Model.GenerateDefStream();
                    Save();
                    if (Error != null) return;
                    // SelectedReport is cleared and the old entry removed by Id before Model is
                    // added, so the parent list never holds two entries with the same Id.
                    // ReorderReports then restores the list's order.
                    Parent.SelectedReport = null;
                    Parent.RemoveReport(Model.Id);
                    Parent.ReportDefinitions.Add(Model);
                    Parent.ReorderReports();
                }

                // Shown after any successful save when the parent reports no registered extension,
                // including a save started from the close command.
                if (!Parent.RegisteredExtension)
                    Util.MessageBox("Em cópias não registradas do Gerador de Relatórios, o salvamento preserva os relatórios criados apenas enquanto a janela anterior estiver aberta para que você possa visualizá-los, mas serão excluídos após o seu fechamento." + Environment.NewLine + Environment.NewLine +
                        "Para obter um registro do Gerador de Relatórios, visite o site http://www.reportgen.example ou envie e-mail para suporte@vendor.example.", 
                        DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        bool CanExecute_CommandSave(object args)
        {
            return true;
        }

        /// <summary>
        /// Handles closing both from the window's closing event, when args is a CancelEventArgs,
        /// and from a command, when args is not. For a dirty model it offers Yes, No or Cancel, and
        /// Yes saves first.
        /// </summary>
        private void CommandClose_Executed(object args)
        {
            // When the command comes from the window, cea is non-null and closing is blocked by
            // setting cea.Cancel. When it does not, cea is null and the close is requested through
            // CloseNotification instead.
            CancelEventArgs cea = args as CancelEventArgs;
            try
            {
                if (Model.IsDirty)
                {
                    // Yes is passed as the last argument, the default result. Yes saves when the
                    // model is valid, No discards the edits through DoCancel, and Cancel keeps the
                    // window open.
                    MessageBoxResult mr = Util.MessageBox("Algumas informações foram alteradas neste formulário." + Environment.NewLine + "Deseja salvar estas alterações antes de fechar?", DAL.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
                    if (mr == MessageBoxResult.Yes)
                    {
                        if (Model.IsValid)
                        {
                            // Closing is raised before the save so that it reads true while
                            // CommandSave_Executed runs.
                            Closing = true;
                            CommandSave_Executed(null);
                            // If the model is still dirty after the save attempt, the window is
                            // kept open so the user does not lose the changes.
                            if (Model.IsDirty)
                            {
                                if (cea != null) cea.Cancel = true;
                                return;
                            }
                        }
                        else
                        {
                            Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            if (cea != null) cea.Cancel = true;
                            return;
                        }
                    }
                    else if (mr == MessageBoxResult.Cancel)
                    {
                        if (cea != null) cea.Cancel = true;
                        return;
                    }
                    else DoCancel();
                }
                else DoCancel();
                // Reached after a successful save or a DoCancel. For example, a button click on a
                // clean model goes through DoCancel to this line and then raises CloseNotification
                // with a null argument.
                Closing = true;
                if (cea == null) CloseNotification.Raise(null);
            }
            catch (Exception exe)
            {
                // On any exception the window close is cancelled, if it came from the window, and
                // the error is shown.
                if (cea != null) cea.Cancel = true;
                Closing = false;
                Util.ShowEventHandlerError(exe);
            }
            finally
            {
                // Runs on every exit, including the early returns, so Closing reads false again
                // once the command finishes.
                Closing = false;
            }
        }

        private bool CanExecute_CommandClose(object args)
        {
            return true;
        }

        /// <summary>
        /// Renumbers every field so Position equals its list index. For example, Positions 0, 2 and
        /// 3 after a removal become 0, 1 and 2. The three Adjust methods keep the invariant that
        /// the Move methods rely on.
        /// </summary>
        public void AdjustFieldsPositions()
        {
            for (int n = 0; n < Model.Fields.Count; n++) Model.Fields[n].Position = n;
        }

        public void AdjustSortFieldsPositions()
        {
            for (int n = 0; n < Model.SortFields.Count; n++) Model.SortFields[n].Position = n;
        }

        public void AdjustGroupsPositions()
        {
            for (int n = 0; n < Model.Groups.Count; n++) Model.Groups[n].Position = n;
        }

        /// <summary>
        /// Moves a field one place up by taking it out and reinserting it. It relies on
        /// field.Position still holding the old index, because Position is only recomputed by the
        /// final renumbering.
        /// </summary>
        public void MoveFieldUp(FieldInfo field)
        {
            // The first field cannot move up. Any other Position is assumed to match the field's
            // index.
            if (field.Position == 0) return;
            Model.Fields.RemoveWithoutDeletion(field);
            // For example, a field at Position 3 is taken out and reinserted at index 2, ahead of
            // the field that was at 2. Renumbering then sets Positions 2 and 3 for the swapped
            // pair.
            Model.Fields.Insert(field.Position - 1, field);
            AdjustFieldsPositions();
        }

        /// <summary>
        /// Moves a field one place down. The last index, count minus 1, is the stop condition,
        /// checked before the list shrinks.
        /// </summary>
        public void MoveFieldDown(FieldInfo field)
        {
            if (field.Position == Model.Fields.Count - 1) return;
            Model.Fields.RemoveWithoutDeletion(field);
            // After removal the list is one shorter, so inserting at the old Position plus 1
            // places the field after its former next neighbour. For example, in a list of four, a
            // field at 1 is removed, leaving three, and is inserted at 2, so the item that was at
            // 2 is now at 1.
            Model.Fields.Insert(field.Position + 1, field);
            AdjustFieldsPositions();
        }

        /// <summary>
        /// Same take-out and reinsert as MoveFieldUp, applied to the sort-field list. The field's
        /// Position must equal its index there.
        /// </summary>
        public void MoveSortFieldUp(FieldInfo field)
        {
            if (field.Position == 0) return;
            Model.SortFields.RemoveWithoutDeletion(field);
            Model.SortFields.Insert(field.Position - 1, field);
            AdjustSortFieldsPositions();
        }

        /// <summary>
        /// Same as MoveFieldDown for sort fields. It returns unchanged for the last sort field.
        /// </summary>
        public void MoveSortFieldDown(FieldInfo field)
        {
            if (field.Position == Model.SortFields.Count - 1) return;
            Model.SortFields.RemoveWithoutDeletion(field);
            Model.SortFields.Insert(field.Position + 1, field);
            AdjustSortFieldsPositions();
        }

        /// <summary>
        /// Moves a group one place up using the group's stored Position as its index. It does
        /// nothing at Position 0.
        /// </summary>
        public void MoveGroupUp(GroupInfo group)
        {
            if (group.Position == 0) return;
            Model.Groups.RemoveWithoutDeletion(group);
            Model.Groups.Insert(group.Position - 1, group);
            AdjustGroupsPositions();
        }

        /// <summary>
        /// Moves a group one place down. It does nothing when the group is already at the last
        /// index.
        /// </summary>
        public void MoveGroupDown(GroupInfo group)
        {
            if (group.Position == Model.Groups.Count - 1) return;
            Model.Groups.RemoveWithoutDeletion(group);
            Model.Groups.Insert(group.Position + 1, group);
            AdjustGroupsPositions();
        }

        /// <summary>
        /// Subscribed in the constructor, so errors the base class reports through ErrorOccurred
        /// are shown like command exceptions.
        /// </summary>
        private void ErrorOcurredHandler(object sender, Csla.Wpf.ErrorEventArgs e)
        {
            Util.ShowEventHandlerError(e.Error);
        }

        /// <summary>
        /// Opens a Windows Forms ColorDialog seeded with the given color, with the custom-color
        /// section expanded. It returns a WPF brush of the chosen color, or null when the user
        /// cancels.
        /// </summary>
        private SolidColorBrush GetBrush(System.Drawing.Color color)
        {
            ColorDialog cd = new ColorDialog();
            cd.Color = color;
            cd.FullOpen = true;
            // Only Cancel is treated as no choice. Any other dialog result uses the dialog's
            // current color.
            if (cd.ShowDialog() == DialogResult.Cancel) return null;
            return new SolidColorBrush(ToMediaColor(cd.Color));
        }

        /// <summary>
        /// Converts a System.Drawing color to a WPF media color by copying the alpha, red, green
        /// and blue channels unchanged.
        /// </summary>
        private Color ToMediaColor(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Converts a nullable WPF color to a System.Drawing color channel by channel. A null input
        /// becomes black, which covers report colors that were never set.
        /// </summary>
        private System.Drawing.Color ToDrawingColor(Color? brushColor)
        {
            Color color = brushColor ?? Colors.Black;
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Saves the current edits as a new report under a name the user types. The original
        /// definition has its edits cancelled, and the wizard then continues on the new copy.
        /// </summary>
        private void CommandSaveAs_Executed(object args)
        {
            try
            {
                if (!Model.IsValid)
                {
                    Util.MessageBox("Há erros neste formulário. Corrija-os antes de salvá-lo.", DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // Asks for the new report name. A Cancel result, or a blank response, ends the
                // command without saving.
                InteractionInputBox iib = Util.ShowInputBox(GenericInteractionNotification, "Informe o nome para o relatório:", "", DAL.AppTitle);
                if (iib != null && iib.Result == InteractionMsgboxButton.Cancel) return;
                if (Util.IsNullOrBlank(iib.Response)) return;

                using (new WpfHourGlass())
                {
                    // The current model is kept in backup so its pending edits can be cancelled
                    // once the copy has saved.
                    ReportDefinition backup = Model;
                    ReportDefinition rd = Util.DeepCopy<ReportDefinition>(Model);
                    rd.ReportName = iib.Response;
                    // A new GUID with the hyphens stripped gives the copy an Id of 32 hex
                    // characters that is distinct from the original's. It therefore gets its own
                    // entry in the parent's list instead of replacing the original.
                    rd.Id = System.Guid.NewGuid().ToString().Replace("-","");
                    // ApplyEdit commits the copy's edit state, and MarkMeNew flags it as new so
                    // the save treats it as a fresh record rather than an update of the original.
                    rd.ApplyEdit();
                    rd.MarkMeNew();
                    // The definition stream is generated from the copy after it is renamed, so the
                    // stored data carries the new name and Id.
                    rd.ReportDefData = rd.GenerateDefStream();
                    // Model is swapped to the copy before Save, because Save and DoSave act on the
                    // current Model.
                    Model = rd;
                    Save();
                    // On a failed save the method returns at this point, before the original's
                    // edits are cancelled and before the parent's list is touched.
                    if (Error != null) return;
                    // The original's unsaved edits are discarded, so it keeps its last saved state
                    // while the edited version lives on as the new report.
                    backup.CancelEdit();
                    Parent.SelectedReport = null;
                    // Unlike CommandSave_Executed, nothing is removed first, because the new Id
                    // cannot match an existing entry. After reordering, the new report is marked
                    // selected.
                    Parent.ReportDefinitions.Add(Model);
                    Parent.ReorderReports();
                    Model.IsSelected = true;
                }

                if (!Parent.RegisteredExtension)
                    Util.MessageBox("Em cópias não registradas do Gerador de Relatórios, o salvamento preserva os relatórios criados apenas enquanto a janela anterior estiver aberta para que você possa visualizá-los, mas serão excluídos após o seu fechamento." + Environment.NewLine + Environment.NewLine +
                        "Para obter um registro do Gerador de Relatórios, visite o site http://www.reportgen.example ou envie e-mail para suporte@vendor.example.",
                        DAL.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandSaveAs(object args)
        {
            return true;
        }

        /// <summary>
        /// Writes fixed ARGB strings for all eight colors straight to Model. It does not check
        /// Locked and does not go through the brush properties, so this view model raises no
        /// PropertyChanged for those properties here.
        /// </summary>
        private void CommandDefaultLayout_Executed(object args)
        {
            try
            {
                Model.FieldDataBGColor = "#ffdae6f2";
                Model.FieldDataFGColor = "#ff000000";
                Model.FieldTitleBGColor = "#ffbacee6";
                Model.FieldTitleFGColor = "#ff000000";
                Model.BorderColor = "#FFFFFFFF";
                Model.SeparatorsColor = "#FFFFFFFF";
                Model.GroupTextBGColor = "#ff4c81be";
                Model.GroupTextFGColor = "#ffffffff";
            }
            catch (Exception exe)
            {
                Util.ShowEventHandlerError(exe);
            }
        }

        private bool CanExecute_CommandDefaultLayout(object args)
        {
            return true;
        }
    }
}
