/*
 * Runs a three-step import wizard over a source file. DataImporter is the view model: it holds a
 * Parser, an IImporterObject and the current DataImportStep, and its Next and Previous commands
 * move through Configurations, Bindings and ImportResult. On the last Next, Parser re-reads the
 * file into a DataImportTable, DoGenericValidation checks it against each DataImportColumn's
 * rules, and the importer runs its own validation, then imports only if the error list is still
 * empty. Each DataImportColumn links a target field to a source cell through SourceColumnIndex.
 * Importer.Errors is the shared error list that validation fills and the save-errors command
 * writes out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Markup;
using System.IO;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using MineRex.ViewModels;
using MineRex.Interactions;
using MineRex.Commands;
using System.Text;


namespace MineRex.DataImporter
{
    /// <summary>
    /// Every command is built once in the constructor and exposed through a getter. Step is the
    /// only state that the Previous and Next predicates read.
    /// </summary>
    public class DataImporter : ViewModelBase, INotifyPropertyChanged
    {
        private RelayCommand commandCancel;

        private RelayCommand commandSaveErrors;

        private RelayCommand commandLoadSpecification;

        private RelayCommand commandSaveSpecification;

        private RelayCommand commandPrevious;

        private RelayCommand commandNext;

        private string m_Caption;

        private string m_Filename;

        /// <summary>
        /// The wizard always opens on the configuration step, which also disables Previous.
        /// </summary>
        private DataImportStep m_Step = DataImportStep.Configurations;

        private IImporterObject m_Importer;

        private IValidator m_Validator;

        private Parser m_Parser;

        /// <summary>
        /// Builds the Parser from the field definitions before asking it for the file's text
        /// format, because the format is stored on Parser.Specification. The importer is assigned
        /// before any command can run, since Next, Save Errors and both specification commands
        /// dereference it.
        /// </summary>
        public DataImporter(string caption, string filename, DataImportInfo[] ImportInfo, IImporterObject importer)
        {
            this.m_Caption = caption;
            this.m_Filename = filename;
            this.Parser = new Parser(ImportInfo);
            this.Parser.Specification.TextFormat = this.Parser.GetTextFormat(filename);
            this.Importer = importer;
            commandNext = new RelayCommand(new Action<Object>(CommandNext_Executed), new Predicate<Object>(CanExecute_CommandNext));
            commandPrevious = new RelayCommand(new Action<Object>(CommandPrevious_Executed), new Predicate<Object>(CanExecute_CommandPrevious));
            commandSaveSpecification = new RelayCommand(new Action<Object>(CommandSaveSpecification_Executed), new Predicate<Object>(CanExecute_CommandSaveSpecification));
            commandLoadSpecification = new RelayCommand(new Action<Object>(CommandLoadSpecification_Executed), new Predicate<Object>(CanExecute_CommandLoadSpecification));
            commandSaveErrors = new RelayCommand(new Action<Object>(CommandSaveErrors_Executed), new Predicate<Object>(CanExecute_CommandSaveErrors));
            commandCancel = new RelayCommand(new Action<Object>(CommandCancel_Executed), new Predicate<Object>(CanExecute_CommandCancel));
        }

        public RelayCommand CommandCancel
        {
            get
            {
                return commandCancel;
            }
        }

        public RelayCommand CommandSaveErrors
        {
            get
            {
                return commandSaveErrors;
            }
        }

        public RelayCommand CommandLoadSpecification
        {
            get
            {
                return commandLoadSpecification;
            }
        }

        public RelayCommand CommandSaveSpecification
        {
            get
            {
                return commandSaveSpecification;
            }
        }

        public RelayCommand CommandPrevious
        {
            get
            {
                return commandPrevious;
            }
        }

        public RelayCommand CommandNext
        {
            get
            {
                return commandNext;
            }
        }

        /// <summary>
        /// Raises a change notification only on a real transition, so bindings and command
        /// predicates refresh once per step change.
        /// </summary>
        public DataImportStep Step
        {
            get { return m_Step; }
            set
            {
                if (m_Step != value)
                {
                    m_Step = value;
                    OnPropertyChanged("Step");
                }
            }
        }

        /// <summary>
        /// True on every step before ImportResult. On the ImportResult step it is true only if the
        /// importer recorded at least one error.
        /// </summary>
        public bool HasImportErrors
        {
            get
            {
                return Step != DataImportStep.ImportResult || Importer.Errors.Count > 0;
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

        public string Filename
        {
            get { return m_Filename; }
            set
            {
                if (m_Filename != value)
                {
                    m_Filename = value;
                    OnPropertyChanged("Filename");


                }
            }
        }

        public IImporterObject Importer
        {
            get { return m_Importer; }
            set
            {
                if (!ReferenceEquals(m_Importer, value))
                {
                    m_Importer = value;
                    OnPropertyChanged("Importer");
                }
            }
        }

        public IValidator Validator
        {
            get { return m_Validator; }
            set
            {
                if (!ReferenceEquals(m_Validator, value))
                {
                    m_Validator = value;
                    OnPropertyChanged("Validator");
                }
            }
        }

        /// <summary>
        /// The setter raises a notification only when a different instance is assigned. The
        /// load-specification command relies on this by swapping the instance out and back in.
        /// </summary>
        public Parser Parser
        {
            get { return m_Parser; }
            set
            {
                if (!ReferenceEquals(m_Parser, value))
                {
                    m_Parser = value;
                    OnPropertyChanged("Parser");
                }
            }
        }

        /// <summary>
        /// Rebuilds Importer.Errors and Importer.Warnings from scratch, so this must run before
        /// Importer.ValidateData adds its own messages. It runs two passes: first whole-column
        /// rules (mandatory binding, uniqueness), then per-cell checks on each row.
        /// </summary>
        public void DoGenericValidation(DataImportTable data)
        {
            // The WpfHourGlass object lives only for this using block and is disposed when
            // validation ends, even if validation throws.
            using (new WpfHourGlass(null))
            {
                // Replaces the lists rather than clearing them, so messages from an earlier Next
                // are discarded.
                Importer.Errors = new List<string>();
                Importer.Warnings = new List<string>();
                foreach (DataImportColumn col in data.Columns)
                {
                    // Null columns are skipped in both passes.
                    if (!col.IsNullColumn)
                    {
                        // A SourceColumnIndex of -1 means no source column was bound to this
                        // target field.
                        if (col.Mandatory && col.SourceColumnIndex == -1)
                        {
                            Importer.Errors.Add("Campo '" + col.DisplayTargetFieldname + "' é obrigatório e nenhuma coluna nos dados de origem foi associada a ele.");
                        }
                        // Groups the rows by the bound cell's string and takes the size of the
                        // largest group. For the values A, B, A the groups are A:2 and B:1, so the
                        // maximum is 2 and an error is added. With no rows, FirstOrDefault yields
                        // 0 and no error is added.
                        if (!col.AllowDuplicatedValues && col.SourceColumnIndex > -1)
                        {
                            if (data.Rows.GroupBy(v => (string)v[col.SourceColumnIndex])
                                         .Select(g => new { Contagem = g.Count() })
                                         .OrderByDescending(g => g.Contagem)
                                         .Select(g => g.Contagem).FirstOrDefault() > 1)
                            {
                                Importer.Errors.Add("Campo '" + col.DisplayTargetFieldname + "' não pode conter valores duplicados.");
                            }
                        }
                    }
                }
                // Per-cell checks run only for non-null columns that have a source column bound.
                for (int iRow = 0; iRow < data.Rows.Count; iRow++)
                {
                    for (int iCol = 0; iCol < data.Columns.Count; iCol++)
                    {
                        if (!data.Columns[iCol].IsNullColumn && data.Columns[iCol].SourceColumnIndex != -1)
                        {
                            // A new builder is made for each cell, so each failing cell adds its
                            // own error entry, which may hold both messages.
                            StringBuilder sb = new StringBuilder();
                            if (data.Columns[iCol].Mandatory)
                            {
                                // A mandatory cell fails when it is null or holds an empty string.
                                if (data.Rows[iRow][data.Columns[iCol].SourceColumnIndex] == null || ((string)data.Rows[iRow][data.Columns[iCol].SourceColumnIndex]).Length == 0)
                                {
                                    sb.Append("campo '" + data.Columns[iCol].DisplayTargetFieldname + "' não pode ser nulo; ");
                                }
                            }
                            // The type conversion check is skipped for null cells, so a null in an
                            // optional column passes.
                            if (data.Rows[iRow][data.Columns[iCol].SourceColumnIndex] != null && !Util.CanCovert((string)data.Rows[iRow][data.Columns[iCol].SourceColumnIndex], data.Columns[iCol].DataType))
                            {
                                sb.Append("tipo de dado do campo '" + data.Columns[iCol].DisplayTargetFieldname + "' é incompatível com a informação na coluna de origem dos dados; ");
                            }
                            if (sb.Length > 0)
                            {
                                string rowErrors = sb.ToString();
                                // Each appended message ends with "; ". Cutting the last two
                                // characters and adding "." turns "a; b; " into "a; b.".
                                rowErrors = rowErrors.Substring(0, rowErrors.Length - 2);
                                // The reported row number is the zero-based index in Rows.
                                Importer.Errors.Add("Erros na linha '" + iRow.ToString() + "': " + rowErrors + ".");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the wizard through the base class's close notification. Any exception is reported
        /// instead of propagating out of the command.
        /// </summary>
        private void CommandCancel_Executed(object args)
        {
            try
            {
                CloseNotification.Raise(null);
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandCancel(object args)
        {
            return true;
        }

        private void CommandSaveErrors_Executed(object args)
        {
            try
            {
                string filename;
                // If the dialog returns false, the method exits without writing.
                if (!Util.ShowSaveFileDialog("Informe o nome para o arquivo com os erros.", "Arquivos texto (.txt)|*.txt", out filename, ".txt", ""))
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                // Writes each error on its own line, in the order validation added them.
                for (int i = 0; i < Importer.Errors.Count; i++)
                {
                    sb.AppendLine(Importer.Errors[i]);
                }
                // File.WriteAllText replaces any existing file with that name.
                System.IO.File.WriteAllText(filename, sb.ToString());
                Util.MessageBox("Erros salvos com sucesso.", "", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.None);
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandSaveErrors(object args)
        {
            return true;
        }

        /// <summary>
        /// Lists the importer's saved specifications. If there are none, it shows a notice and
        /// returns before any dialog opens.
        /// </summary>
        private void CommandLoadSpecification_Executed(object args)
        {
            try
            {
                List<Specification> speclist = Importer.ListAllSpecification();
                if (speclist.Count == 0)
                {
                    Util.MessageBox("Não há especificações salvas para exibir.", Util.App.Title, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.None);
                    return;
                }
                SelectSpecificationVm selectSpecification = new SelectSpecificationVm(speclist, this);
                GenericInteractionRequestEventArgs request = new GenericInteractionRequestEventArgs(selectSpecification, ModalityType.Global, Util.App.Title, InteractionRequestType.Dialog, typeof(SelectSpecificationView));
                // Raise shows SelectSpecificationView as a global modal dialog. SelectedItem is
                // read after Raise returns.
                GenericInteractionNotification.Raise(request);
                // SelectSpecificationVm clears SelectedItem on cancel and sets it on load, so null
                // here means nothing was chosen.
                if (selectSpecification.SelectedItem != null)
                {
                    // Setting Parser to null and back raises two change notifications for the same
                    // instance. Bindings that read through Parser therefore pick up the new
                    // Specification, which would not happen by setting Specification alone.
                    Parser parser = Parser;
                    Parser = null;
                    parser.Specification = selectSpecification.SelectedItem;
                    Parser = parser;
                }
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandLoadSpecification(object args)
        {
            return true;
        }

        private void CommandSaveSpecification_Executed(object args)
        {
            try
            {
                // Asks for a title. A null, empty or whitespace-only reply saves nothing.
                InteractionInputBox inputBox = Util.ShowInputBox(GenericInteractionNotification, "Informe um título para a especificação:", "", "Salvar especificação", false, ModalityType.Global);
                if (inputBox.Response != null && inputBox.Response.Trim().Length > 0)
                {
                    // The title is set on the current specification object before it is saved, so
                    // the in-memory specification keeps it.
                    Parser.Specification.Title = inputBox.Response;
                    Importer.SaveSpecification(Parser.Specification);
                    Util.MessageBox("Especificação de importação salva com sucesso!", Util.App.Title, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.Cancel, MessageBoxOptions.None);
                }
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandSaveSpecification(object args)
        {
            return true;
        }

        /// <summary>
        /// Steps back one page. On Configurations no case matches and nothing happens, which the
        /// predicate also prevents.
        /// </summary>
        private void CommandPrevious_Executed(object args)
        {
            try
            {
                switch (Step)
                {
                    case DataImportStep.Bindings:
                        Step = DataImportStep.Configurations;
                        break;
                    case DataImportStep.ImportResult:
                        Step = DataImportStep.Bindings;
                        break;
                }
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandPrevious(object args)
        {
            // Compares DataImportStep values, so the enum's declared order decides which steps
            // count as after Configurations.
            return Step > DataImportStep.Configurations;
        }

        /// <summary>
        /// Advances one step. Any exception is reported and leaves Step unchanged, because Step is
        /// assigned only after the work of that case succeeds.
        /// </summary>
        private void CommandNext_Executed(object args)
        {
            try
            {
                switch (Step)
                {
                    case DataImportStep.Configurations:
                        // On the configuration step the file is re-parsed only if the
                        // specification reports changed data. Otherwise the earlier parse result
                        // is reused.
                        if (Parser.Specification.DataChanged)
                        {
                            Parser.ParseFile(Filename, true);
                        }
                        Step = DataImportStep.Bindings;
                        break;

                    case DataImportStep.Bindings:
                        // The file is parsed again, then checked by the generic rules followed by
                        // the importer's own rules. Import runs only when both leave
                        // Importer.Errors empty.
                        Parser.ParseFile(Filename, false);
                        DoGenericValidation(Parser.Table);
                        Importer.ValidateData(Parser.Table);
                        if (Importer.Errors.Count == 0)
                        {
                            Importer.Import(Parser.Table);
                        }
                        // The step moves to ImportResult whether or not the import ran, so the
                        // collected errors can be shown and saved.
                        Step = DataImportStep.ImportResult;
                        break;
                }
            }
            catch (Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandNext(object args)
        {
            // Next stays enabled until the ImportResult step.
            return Step < DataImportStep.ImportResult;
        }

        /// <summary>
        /// Builds a cell template whose TextBlock binds to one index of a row. String.Format turns
        /// the doubled braces into single ones, so column 3 yields Text="{Binding [3]}", which
        /// reads element 3 of an object[] row.
        /// </summary>
        public static DataTemplate CreateCellTemplate(Int32 column)
        {
            String xaml = String.Format(
                "<DataTemplate>" +
                "<Grid>" +
                    "<Border BorderBrush=\"#FF000000\" BorderThickness=\"0,0,1,1\" Margin=\"-6,-3,-6,-2\" >" +
                        "<StackPanel Margin=\"6,2,6,2\">" +
                            "<TextBlock Text=\"{{Binding [{0}]}}\" Padding=\"2\"/>" +
                        "</StackPanel>" +
                    "</Border>" +
                "</Grid>" +
                "</DataTemplate>",
                column);

            // The default and "x" XML namespaces are registered so XamlReader.Parse can resolve
            // DataTemplate, Grid and the other elements in the markup string.
            ParserContext context = new ParserContext();
            context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
            return (DataTemplate)XamlReader.Parse(xaml, context);
        }
    }

    /// <summary>
    /// One target field of the import. It carries the field's validation rules and, in
    /// SourceColumnIndex, the source column bound to it.
    /// </summary>
    [Serializable]
    public class DataImportColumn : INotifyPropertyChanged
    {
        /// <summary>
        /// The handler field is excluded from serialization, so subscribers are never serialized
        /// with the column.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedHandlers;

        /// <summary>
        /// Handlers are added and removed under objlock so concurrent subscriptions do not lose
        /// each other.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this.objlock)
                {
                    this.PropertyChangedHandlers += value;
                }
            }
            remove
            {
                lock (this.objlock)
                {
                    this.PropertyChangedHandlers -= value;
                }
            }
        }

        protected virtual void OnPropertyChanged(string PropertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChangedHandlers;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        private object objlock = new object();

        private DataImportTable m_Table;
        private object m_DefaultValue;
        private bool m_AllowDuplicatedValues;
        private bool m_Mandatory;
        private System.Type m_DataType;
        private string m_DisplayTargetFieldname;
        private string m_TargetFieldname = string.Empty;
        private int m_SourceColumnIndex;
        private bool m_IsNullColumn;

        /// <summary>
        /// Copies the rules from the field definition. SourceColumnIndex starts at -1, so the
        /// column begins unbound.
        /// </summary>
        public DataImportColumn(DataImportInfo definitions)
        {
            this.DefaultValue = definitions.DefaultValue;
            this.AllowDuplicatedValues = definitions.AllowDuplicatedValues;
            this.DataType = definitions.DataType;
            this.Mandatory = definitions.Mandatory;
            this.TargetFieldname = definitions.TargetFieldname;
            this.DisplayTargetFieldname = definitions.DisplayTargetFieldname;
            this.IsNullColumn = definitions.IsNullColumn;
            this.SourceColumnIndex = -1;
        }

        public DataImportTable Table
        {
            get { return m_Table; }
            set
            {
                if (!ReferenceEquals(m_Table, value))
                {
                    m_Table = value;
                    OnPropertyChanged("Table");
                }
            }
        }

        /// <summary>
        /// Maps the upper-cased Type.Name to a display label for the field's type. A null type
        /// yields an empty string, and any name not listed falls back to the raw Type.Name.
        /// </summary>
        public string DataTypeName
        {
            get
            {
                if (m_DataType == null)
                {
                    return "";
                }
                switch (m_DataType.Name.ToUpper())
                {
                    case "STRING":
                    case "CHAR":
                        return "Texto";
                    case "BYTE":
                    case "SBYTE":
                    case "SHORT":
                    case "USHORT":
                    case "INT":
                    case "UINT":
                    case "LONG":
                    case "ULONG":
                    case "INT16":
                    case "UINT16":
                    case "INT32":
                    case "UINT32":
                    case "INT64":
                    case "UINT64":
                        return "Número inteiro";
                    case "SINGLE":
                    case "FLOAT":
                    case "DOUBLE":
                    case "DECIMAL":
                        return "Número não-inteiro";
                    case "MONEY":
                    case "SIMPLEMONEY":
                        return "Moeda";
                    case "DATETIME":
                        return "DataHora";
                    case "BOOL":
                    case "BOOLEAN":
                        return "Sim/Não";
                    default:
                        return m_DataType.Name;
                }
            }
        }

        public object DefaultValue
        {
            get { return m_DefaultValue; }
            set
            {
                if (m_DefaultValue != value)
                {
                    m_DefaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }

        public bool AllowDuplicatedValues
        {
            get { return m_AllowDuplicatedValues; }
            set
            {
                if (m_AllowDuplicatedValues != value)
                {
                    m_AllowDuplicatedValues = value;
                    OnPropertyChanged("AllowDuplicatedValues");
                }
            }
        }

        public bool Mandatory
        {
            get { return m_Mandatory; }
            set
            {
                if (m_Mandatory != value)
                {
                    m_Mandatory = value;
                    OnPropertyChanged("Mandatory");
                }
            }
        }

        public System.Type DataType
        {
            get { return m_DataType; }
            set
            {
                if (m_DataType != value)
                {
                    m_DataType = value;
                    OnPropertyChanged("DataType");
                }
            }
        }

        public string DisplayTargetFieldname
        {
            get { return m_DisplayTargetFieldname; }
            set
            {
                if (m_DisplayTargetFieldname != value)
                {
                    m_DisplayTargetFieldname = value;
                    OnPropertyChanged("DisplayTargetFieldname");
                }
            }
        }

        public string TargetFieldname
        {
            get { return m_TargetFieldname; }
            set
            {
                if (m_TargetFieldname != value)
                {
                    m_TargetFieldname = value;
                    OnPropertyChanged("TargetFieldname");
                }
            }
        }

        /// <summary>
        /// -1 marks an unbound column. Any other value indexes into each object[] in
        /// DataImportTable.Rows.
        /// </summary>
        public int SourceColumnIndex
        {
            get { return m_SourceColumnIndex; }
            set
            {
                if (m_SourceColumnIndex != value)
                {
                    m_SourceColumnIndex = value;
                    OnPropertyChanged("SourceColumnIndex");
                }
            }
        }

        public bool IsNullColumn
        {
            get { return m_IsNullColumn; }
            set
            {
                if (m_IsNullColumn != value)
                {
                    m_IsNullColumn = value;
                    OnPropertyChanged("IsNullColumn");
                }
            }
        }
    }

    /// <summary>
    /// Holds the parsed rows as object arrays and one column per target field. Enumerating the
    /// table yields the rows.
    /// </summary>
    [Serializable]
    public class DataImportTable : IEnumerable, INotifyPropertyChanged
    {
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedHandlers;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this.objlock)
                {
                    this.PropertyChangedHandlers += value;
                }
            }
            remove
            {
                lock (this.objlock)
                {
                    this.PropertyChangedHandlers -= value;
                }
            }
        }

        protected virtual void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChangedHandlers;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        private object objlock = new object();

        private Parser m_Parser;
        /// <summary>
        /// Rows starts as an empty list, so validation and enumeration work before anything has
        /// been parsed.
        /// </summary>
        private List<object[]> m_Rows = new System.Collections.Generic.List<object[]>();
        private List<DataImportColumn> m_Columns;

        public DataImportTable(DataImportInfo[] targetfields)
        {
            List<DataImportColumn> tmpColumns = new System.Collections.Generic.List<DataImportColumn>();
            foreach (DataImportInfo definitions in targetfields)
            {
                DataImportColumn col = new DataImportColumn(definitions);
                tmpColumns.Add(col);
            }
            // OrderBy on a bool puts false first, so real columns come before null columns, and
            // each group is sorted by TargetFieldname.
            this.Columns = new List<DataImportColumn>(tmpColumns.OrderBy(col => col.IsNullColumn).ThenBy(col => col.TargetFieldname));
        }

        public Parser Parser
        {
            get { return m_Parser; }
            set
            {
                if (!ReferenceEquals(m_Parser, value))
                {
                    m_Parser = value;
                    OnPropertyChanged("Parser");
                }
            }
        }

        public List<object[]> Rows
        {
            get { return m_Rows; }
            set
            {
                if (!ReferenceEquals(m_Rows, value))
                {
                    m_Rows = value;
                    OnPropertyChanged("Rows");
                }
            }
        }

        public List<DataImportColumn> Columns
        {
            get { return m_Columns; }
            set
            {
                if (!ReferenceEquals(m_Columns, value))
                {
                    m_Columns = value;
                    OnPropertyChanged("Columns");
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates a snapshot copy of Rows, so later changes to the list do not affect an
            // enumeration already in progress.
            return new GenericEnumerator(Rows.ToArray());
        }
    }

    /// <summary>
    /// Enumerates an object array by position. The position starts before the first element, as
    /// IEnumerator requires.
    /// </summary>
    class GenericEnumerator : IEnumerator
    {
        private readonly object[] _list;
        int _position = -1;

        public GenericEnumerator(object[] list)
        {
            _list = list;
        }

        public bool MoveNext()
        {
            _position++;
            // Advances first, then reports whether the new position is inside the array. With an
            // empty array the first call returns false.
            return (_position < _list.Length);
        }

        public void Reset()
        {
            _position = -1;
        }

        public object Current
        {
            get
            {
                // Reading Current before the first MoveNext, or after the end, raises
                // InvalidOperationException instead of IndexOutOfRangeException.
                try
                {
                    return _list[_position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }

    /// <summary>
    /// Interaction logic for DataImporterView.xaml
    /// </summary>
    public partial class DataImporterView : Window
    {
        /// <summary>
        /// InitializeComponent loads the markup-generated half of this partial window.
        /// </summary>
        public DataImporterView()
        {
            InitializeComponent();
        }
    }
}
