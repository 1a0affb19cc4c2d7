/*
 * Holds the import settings and turns a delimited text file into sample and full tables.
 * Specification stores encoding, delimiter, qualifier, header and date and number formats, and
 * raises change notices that mark it dirty. Parser reads those settings and opens the file with
 * TextFieldParser. It builds one SourceColumn per field of the first line and fills either
 * SampleTable (up to 30 rows) or Table. ParseFile must run once in sample mode before a full
 * parse, because the full table takes its columns from SampleTable. Parser listens to every
 * SourceColumn so that each target column is bound to at most one source column.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Security;
using Microsoft.VisualBasic.FileIO;
using System.Collections.Generic;

namespace MineRex.DataImporter
{
    /// <summary>
    /// Esquema utilizado para a conversão do arquivo texto para a tabela.
    /// </summary>
    [Serializable]
    public class Specification : INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers are added and removed under objlock, so concurrent subscribers do not lose
        /// updates to the shared delegate field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (objlock)
                {
                    PropertyChangedHandlers += value;
                }
            }
            remove
            {
                lock (objlock)
                {
                    PropertyChangedHandlers -= value;
                }
            }
        }

        /// <summary>
        /// The field is excluded from serialization, so a deserialized Specification starts with no
        /// subscribers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedHandlers;

        // Synchronizes thread access to delegate
        private object objlock = new object();

        /// <summary>
        /// Defaults to a new GUID with its hyphens removed, which is 32 hexadecimal characters, so
        /// every new instance starts with its own Id.
        /// </summary>
        private string m_Id = Guid.NewGuid().ToString().Replace("-", "");

        public string Id
        {
            get { return m_Id; }
            set
            {
                if (m_Id != value)
                {
                    m_Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private string m_Title;

        public string Title
        {
            get { return m_Title; }
            set
            {
                if (m_Title != value)
                {
                    m_Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Starts true, so a new specification counts as changed until a parse finishes.
        /// OnPropertyChanged sets it when a setting changes, and ParseFile clears it after a
        /// complete read.
        /// </summary>
        private bool m_DataChanged = true;

        public bool DataChanged
        {
            get { return m_DataChanged; }
            // Raises no PropertyChanged, so bindings are not told when the flag flips; it is read
            // through Parser.SpecificationChanged instead.
            set
            {
                if (m_DataChanged != value)
                {
                    m_DataChanged = value;
                }
            }
        }

        /// <summary>
        /// When true, the first line holds field names. ParseFile then rejects a file with no
        /// second line and drops the first line in a full parse.
        /// </summary>
        private bool m_FieldnamesInFirstLine;

        public bool FieldnamesInFirstLine
        {
            get { return m_FieldnamesInFirstLine; }
            set
            {
                if (m_FieldnamesInFirstLine != value)
                {
                    m_FieldnamesInFirstLine = value;
                    OnPropertyChanged("FieldnamesInFirstLine");
                }
            }
        }

        /// <summary>
        /// Defaults are four-digit years, ':' between time parts, '/' between date parts and ',' as
        /// the decimal separator.
        /// </summary>
        private bool m_YearsWithFourDigits = true;

        public bool YearsWithFourDigits
        {
            get { return m_YearsWithFourDigits; }
            set
            {
                if (m_YearsWithFourDigits != value)
                {
                    m_YearsWithFourDigits = value;
                    OnPropertyChanged("YearsWithFourDigits");
                }
            }
        }

        private string m_HourDelimiter = ":";

        public string HourDelimiter
        {
            get { return m_HourDelimiter; }
            set
            {
                if (m_HourDelimiter != value)
                {
                    m_HourDelimiter = value;
                    OnPropertyChanged("HourDelimiter");
                }
            }
        }

        private string m_DateDelimiter = "/";

        public string DateDelimiter
        {
            get { return m_DateDelimiter; }
            set
            {
                if (m_DateDelimiter != value)
                {
                    m_DateDelimiter = value;
                    OnPropertyChanged("DateDelimiter");
                }
            }
        }

        private string m_DecimalPoint = ",";

        public string DecimalPoint
        {
            get { return m_DecimalPoint; }
            set
            {
                if (m_DecimalPoint != value)
                {
                    m_DecimalPoint = value;
                    OnPropertyChanged("DecimalPoint");
                }
            }
        }

        private DateFormat m_DateFormat;

        public DateFormat DateFormat
        {
            get { return m_DateFormat; }
            set
            {
                if (m_DateFormat != value)
                {
                    m_DateFormat = value;
                    OnPropertyChanged("DateFormat");
                }
            }
        }

        /// <summary>
        /// Chooses the Encoding that ParseFile passes to TextFieldParser. ANSI, the default, maps
        /// to the system's Encoding.Default code page. Parser.GetTextFormat can derive this value
        /// from the file's byte order mark.
        /// </summary>
        private TextFormat m_TextFormat = TextFormat.ANSI;

        public TextFormat TextFormat
        {
            get { return m_TextFormat; }
            set
            {
                if (m_TextFormat != value)
                {
                    m_TextFormat = value;
                    OnPropertyChanged("TextFormat");
                }
            }
        }

        /// <summary>
        /// Parser.GetTextQualifier accepts only None and DoubleQuotes. ParseFile turns this value
        /// into TextFieldParser's HasFieldsEnclosedInQuotes.
        /// </summary>
        private TextQualifier m_TextQualifierChar;

        public TextQualifier TextQualifierChar
        {
            get { return m_TextQualifierChar; }
            set
            {
                if (m_TextQualifierChar != value)
                {
                    m_TextQualifierChar = value;
                    OnPropertyChanged("TextQualifierChar");
                }
            }
        }

        /// <summary>
        /// Semicolon by default. It must be one of the four values GetFieldDelimiter maps,
        /// otherwise ParseFile throws InfoException before reading any fields.
        /// </summary>
        private FieldDelimiter m_FieldDelimiterChar = FieldDelimiter.Semicolon;

        public FieldDelimiter FieldDelimiterChar
        {
            get { return m_FieldDelimiterChar; }
            set
            {
                if (m_FieldDelimiterChar != value)
                {
                    m_FieldDelimiterChar = value;
                    OnPropertyChanged("FieldDelimiterChar");
                }
            }
        }

        private int m_ConcurrencyId;

        public int ConcurrencyId
        {
            get { return m_ConcurrencyId; }
            set
            {
                if (m_ConcurrencyId != value)
                {
                    m_ConcurrencyId = value;
                    OnPropertyChanged("ConcurrencyId");
                }
            }
        }

        public Specification() { }

        /// <summary>
        /// Raises PropertyChanged when at least one handler is attached, and marks the
        /// specification changed either way.
        /// </summary>
        public virtual void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChangedHandlers != null)
            {
                PropertyChangedHandlers(this, new PropertyChangedEventArgs(PropertyName));
            }
            DataChanged = true;
        }
    }

    /// <summary>
    /// Realiza o parser de um arquivo de dados para a conversão em uma tabela virtual.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Uses the same locked add and remove pattern as Specification. Parser notifies when its
        /// tables, column list, target fields or specification are replaced.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (objlock)
                {
                    PropertyChangedHandlers += value;
                }
            }
            remove
            {
                lock (objlock)
                {
                    PropertyChangedHandlers -= value;
                }
            }
        }

        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedHandlers;

        // Synchronizes thread access to delegate
        private object objlock = new object();

        protected virtual void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChangedHandlers != null)
                PropertyChangedHandlers(this, new PropertyChangedEventArgs(PropertyName));
        }

        /// <summary>
        /// The target fields are handed to every DataImportTable this parser creates.
        /// </summary>
        private DataImportInfo[] m_TargetFields;

        public DataImportInfo[] TargetFields
        {
            get { return m_TargetFields; }
            set
            {
                if (m_TargetFields != value)
                {
                    m_TargetFields = value;
                    OnPropertyChanged("TargetFields");
                }
            }
        }

        /// <summary>
        /// Stores the array directly, so no TargetFields notification is raised during
        /// construction.
        /// </summary>
        public Parser(DataImportInfo[] importinfo)
        {
            m_TargetFields = importinfo;
        }

        private Specification m_Specification;

        public Specification Specification
        {
            // Created lazily on the first read, so this getter never returns null. If null is
            // assigned, the next read builds a fresh default specification.
            get { if (m_Specification == null) m_Specification = new Specification();
                return m_Specification; }
            set
            {
                if (m_Specification != value)
                {
                    m_Specification = value;
                    OnPropertyChanged("Specification");
                }
            }
        }

        /// <summary>
        /// Reads straight from Specification.DataChanged, so it is true while the settings have
        /// changed since the last completed parse.
        /// </summary>
        public bool SpecificationChanged
        {
            get { return this.Specification.DataChanged; }
        }

        private bool m_SpecificationChanged;
        
        private int m_SourceColumnCount;

        public int SourceColumnCount
        {
            get { return m_SourceColumnCount; }
            set { m_SourceColumnCount = value; }
        }

        /// <summary>
        /// Built once from the first line's field count and then kept across parses. The element at
        /// position i has Index i.
        /// </summary>
        private List<SourceColumn> m_SourceColumns;

        public List<SourceColumn> SourceColumns
        {
            get { return m_SourceColumns; }
            set
            {
                if (m_SourceColumns != value)
                {
                    m_SourceColumns = value;
                    OnPropertyChanged("SourceColumns");
                }
            }
        }

        /// <summary>
        /// The preview table is rebuilt on every sample parse and holds at most 30 rows. Its
        /// Columns are reused by the full Table.
        /// </summary>
        private DataImportTable m_SampleTable;

        public DataImportTable SampleTable
        {
            get { return m_SampleTable; }
            set
            {
                if (m_SampleTable != value)
                {
                    m_SampleTable = value;
                    OnPropertyChanged("SampleTable");
                }
            }
        }

        private DataImportTable m_Table;

        public DataImportTable Table
        {
            get { return m_Table; }
            set
            {
                if (m_Table != value)
                {
                    m_Table = value;
                    OnPropertyChanged("Table");
                }
            }
        }

        /// <summary>
        /// Maps the delimiter choice to the string given to TextFieldParser.SetDelimiters; for
        /// example, Tab gives a tab character. Any other value throws InfoException.
        /// </summary>
        public string GetFieldDelimiter(FieldDelimiter arg)
        {
            switch (arg)
            {
                case FieldDelimiter.Semicolon:
                    return ";";
                case FieldDelimiter.Comma:
                    return ",";
                case FieldDelimiter.Space:
                    return " ";
                case FieldDelimiter.Tab:
                    return "\t";
                default:
                    throw new InfoException("Delimitador de campo inválido.");
            }
        }

        /// <summary>
        /// None maps to an empty string, and any value other than the two listed throws
        /// InfoException.
        /// </summary>
        public string GetTextQualifier(TextQualifier arg)
        {
            switch (arg)
            {
                case TextQualifier.DoubleQuotes:
                    return "\"";
                case TextQualifier.None:
                    return "";
                default:
                    throw new InfoException("Qualificador de texto inválido.");
            }
        }

        /// <summary>
        /// Reads the first three bytes and matches byte order marks: FE FF means big-endian UTF-16,
        /// FF FE little-endian UTF-16, and EF BB BF UTF-8. A file that starts with anything else,
        /// such as plain text, counts as ANSI. The result is only returned; Specification is not
        /// changed.
        /// </summary>
        public TextFormat GetTextFormat(string filename)
        {
            var BOM = Util.GetFileBytes(filename, 3);

            if (BOM[0] == 0xFE && BOM[1] == 0xFF)
                return TextFormat.UNICODE_BIG_ENDIAN;
            else if (BOM[0] == 0xFF && BOM[1] == 0xFE)
                return TextFormat.UNICODE;
            else if (BOM[0] == 0xEF && BOM[1] == 0xBB && BOM[2] == 0xBF)
                return TextFormat.UTF_8;
            else
                return TextFormat.ANSI;
        }

        /// <summary>
        /// Reads filename using the current Specification. With sample true it rebuilds SampleTable
        /// from the first 30 lines, header line included; otherwise it builds Table from every data
        /// line. SourceColumns is created from the first line only while it is still null. On
        /// success Specification.DataChanged is cleared, while a malformed line raises
        /// InfoException and leaves the flag set.
        /// </summary>
        public void ParseFile(string filename, bool sample = false)
        {
            System.Text.Encoding textEncoding = null;
            switch (this.Specification.TextFormat)
            {
                case TextFormat.UTF_8:
                    textEncoding = System.Text.Encoding.UTF8;
                    break;
                case TextFormat.ANSI:
                    textEncoding = System.Text.Encoding.Default;
                    break;
                case TextFormat.UNICODE:
                    textEncoding = System.Text.Encoding.Unicode;
                    break;
                case TextFormat.UNICODE_BIG_ENDIAN:
                    textEncoding = System.Text.Encoding.BigEndianUnicode;
                    break;
                default:
                    break;
            }

            // The true argument lets TextFieldParser detect the encoding from a byte order mark,
            // which can override textEncoding.
            using (TextFieldParser parser = new TextFieldParser(filename, textEncoding, true))
            {
                parser.TextFieldType = FieldType.Delimited;

                // Checked before any read, so an empty file fails here with InfoException.
                if (parser.EndOfData)
                    throw new InfoException("Não há dados no arquivo texto para serem importados.");

                parser.SetDelimiters(new string[] { GetFieldDelimiter(this.Specification.FieldDelimiterChar) });
                // Any qualifier other than None turns on double-quote handling, which is the only
                // qualifier TextFieldParser supports.
                parser.HasFieldsEnclosedInQuotes = (this.Specification.TextQualifierChar != TextQualifier.None);

                // The first line is always read here. It supplies the column count and, in a
                // sample or headerless parse, the first row.
                var fields = parser.ReadFields();

                // A file that holds only the header line is rejected, because nothing is left
                // after reading it.
                if (this.Specification.FieldnamesInFirstLine && parser.EndOfData)
                    throw new InfoException("Além da primeira linha usada para conter os nomes dos campos, não há dados no arquivo texto para serem importados.");

                // The column list is made only once, so a later file with a different number of
                // fields keeps the existing list. Each new SourceColumn is wired to
                // SourceColumnChanged.
                if (SourceColumns == null)
                {
                    SourceColumns = new List<SourceColumn>();

                    for (int i = 0; i < fields.Length; i++)
                    {
                        var sourceColumn = new SourceColumn();
                        sourceColumn.Index = i;

                        SourceColumns.Add(sourceColumn);
                        sourceColumn.PropertyChanged += SourceColumnChanged;
                    }
                }

                int counter = 0;

                // A full parse with headers drops the first line by reading the next one. That
                // read cannot hit end of data because of the check above. Sample parses keep the
                // header as row one.
                if (!sample && this.Specification.FieldnamesInFirstLine)
                    fields = parser.ReadFields();

                if (sample)
                {
                    SampleTable = new DataImportTable(TargetFields);
                    SampleTable.Parser = this;
                }
                else
                {
                    Table = new DataImportTable(TargetFields);
                    // The full table shares the sample's columns, so a sample parse has to run
                    // first.
                    Table.Columns = SampleTable.Columns;
                    Table.Parser = this;
                }

                try
                {
                    // Each pass stores the row already in fields and reads the next one only after
                    // checking for end of data. For example, a full parse of a three-line file
                    // with headers adds lines two and three. A sample parse of a 100-line file
                    // stops right after adding row 30.
                    while (true)
                    {
                        counter++;

                        if (sample)
                        {
                            SampleTable.Rows.Add(fields);

                            if (counter >= 30)
                                break;
                        }
                        else
                            Table.Rows.Add(fields);

                        if (parser.EndOfData)
                            break;

                        fields = parser.ReadFields();
                    }

                    // Reached only when the loop ends without a MalformedLineException.
                    this.Specification.DataChanged = false;
                }
                catch (Microsoft.VisualBasic.FileIO.MalformedLineException)
                {
                    // A line TextFieldParser cannot split, such as one with an unclosed quote,
                    // becomes an InfoException; the line details from the original exception are
                    // not carried over.
                    throw new InfoException("Dados inválidos para importação.");
                }
            }
        }

        /// <summary>
        /// Keeps each target column bound to at most one source. When a SourceColumn takes a
        /// target, every other source holding that same target is set to null. Clearing those
        /// columns raises the event again, but the nested call only finds columns that are already
        /// null, whose setters see no change, so the chain stops.
        /// </summary>
        private void SourceColumnChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "TargetColumn")
            {
                foreach (var column in SourceColumns)
                {
                    if (column != sender && column.TargetColumn == (sender as SourceColumn).TargetColumn)
                        column.TargetColumn = null;
                }
            }
        }
    }

    /// <summary>
    /// Descreve e faz o vínculo de uma coluna de origem dos dados de importação.
    /// </summary>
    public class SourceColumn : INotifyPropertyChanged
    {
        /// <summary>
        /// Uses the same locked handler pattern; Parser subscribes here through
        /// SourceColumnChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (objlock)
                {
                    PropertyChangedHandlers += value;
                }
            }
            remove
            {
                lock (objlock)
                {
                    PropertyChangedHandlers -= value;
                }
            }
        }

        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedHandlers;

        // Synchronizes thread access to delegate
        private object objlock = new object();

        protected virtual void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChangedHandlers != null)
                PropertyChangedHandlers(this, new PropertyChangedEventArgs(PropertyName));
        }

        private DataImportColumn m_TargetColumn;

        public DataImportColumn TargetColumn
        {
            get { return m_TargetColumn; }
            // Assigning a target first resets the old target's SourceColumnIndex to -1 and then
            // records this Index on the new target. For example, source 2 moving from target A to
            // target B leaves A at -1 and B at 2. A target with IsNullColumn set acts as a "no
            // mapping" choice and clears the link, just as null does.
            set
            {
                if (m_TargetColumn != value)
                {
                    if (value != null)
                    {
                        if (m_TargetColumn != null)
                            m_TargetColumn.SourceColumnIndex = -1;

                        if (!value.IsNullColumn)
                        {
                            m_TargetColumn = value;
                            m_TargetColumn.SourceColumnIndex = this.Index;
                        }
                        else
                            m_TargetColumn = null;
                    }
                    else
                        m_TargetColumn = null;

                    OnPropertyChanged("TargetColumn");
                }
            }
        }

        /// <summary>
        /// The position of this column among the file's fields, set by Parser when it builds the
        /// list and copied into the target's SourceColumnIndex.
        /// </summary>
        private int m_Index;

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
    }
}
