using System;
using System.IO;
using System.Linq;
using System.Text;
using MineRex.DataImporter;
using Xunit;

namespace MineRex.Tests
{
    /// <summary>Writes the files the import tests read, in a folder of their own.</summary>
    public static class TempFiles
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "MineRex.Tests");

        static TempFiles()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true); // the previous run's files
        }

        public static string Write(string text, Encoding encoding = null)
        {
            Directory.CreateDirectory(Dir);
            string path = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text, encoding ?? new UTF8Encoding(false));
            return path;
        }

        public static string Lines(params string[] lines)
        {
            return Write(string.Join("\n", lines) + "\n");
        }

        public static DataImportInfo Target(string name, Type type = null, bool mandatory = false, bool allowDuplicates = true, bool isNull = false)
        {
            return new DataImportInfo { TargetFieldname = name, DisplayTargetFieldname = name, DataType = type ?? typeof(string), Mandatory = mandatory, AllowDuplicatedValues = allowDuplicates, IsNullColumn = isNull };
        }
    }

    public class ParserTests
    {
        static Parser NewParser(FieldDelimiter delimiter = FieldDelimiter.Semicolon, TextQualifier qualifier = TextQualifier.None, bool header = false)
        {
            var parser = new Parser(new[] { TempFiles.Target("Nome"), TempFiles.Target("Valor"), TempFiles.Target("(nenhum)", isNull: true) });
            parser.Specification.FieldDelimiterChar = delimiter;
            parser.Specification.TextQualifierChar = qualifier;
            parser.Specification.FieldnamesInFirstLine = header;
            return parser;
        }

        [Fact]
        public void SampleKeepsTheHeaderLineAndFullParseDropsIt()
        {
            string file = TempFiles.Lines("Nome;Valor", "Ana;1", "Bia;2");
            var parser = NewParser(header: true);

            parser.ParseFile(file, true);
            Assert.Equal(new[] { 0, 1 }, parser.SourceColumns.Select(c => c.Index));
            Assert.Equal(new object[] { "Nome", "Valor" }, parser.SampleTable.Rows[0]);
            Assert.Equal(3, parser.SampleTable.Rows.Count);
            Assert.False(parser.SpecificationChanged);

            parser.ParseFile(file);
            Assert.Equal(new[] { "Ana;1", "Bia;2" }, parser.Table.Rows.Select(r => string.Join(";", r)));
            Assert.Same(parser.SampleTable.Columns, parser.Table.Columns);
        }

        [Theory]
        [InlineData(FieldDelimiter.Comma, ",")]
        [InlineData(FieldDelimiter.Semicolon, ";")]
        [InlineData(FieldDelimiter.Tab, "\t")]
        [InlineData(FieldDelimiter.Space, " ")]
        public void EachDelimiterSplitsTheFields(FieldDelimiter delimiter, string separator)
        {
            string file = TempFiles.Lines("a" + separator + "b" + separator + "c", "d" + separator + "e" + separator + "f");
            var parser = NewParser(delimiter);

            parser.ParseFile(file, true);
            parser.ParseFile(file);

            Assert.Equal(3, parser.SourceColumns.Count);
            Assert.Equal(new object[] { "d", "e", "f" }, parser.Table.Rows[1]);
        }

        [Theory]
        [InlineData(TextQualifier.DoubleQuotes, "a;b|c \"q\"")]
        [InlineData(TextQualifier.None, "\"a|b\"|\"c \"\"q\"\"\"")]
        public void TextQualifierKeepsDelimitersInsideQuotes(TextQualifier qualifier, string expected)
        {
            string file = TempFiles.Lines("\"a;b\";\"c \"\"q\"\"\"");
            var parser = NewParser(qualifier: qualifier);

            parser.ParseFile(file, true);

            Assert.Equal(expected, string.Join("|", parser.SampleTable.Rows[0]));
        }

        [Fact]
        public void SampleStopsAtThirtyRowsAndFullParseReadsAll()
        {
            string file = TempFiles.Lines(Enumerable.Range(1, 100).Select(i => "n" + i + ";" + i).ToArray());
            var parser = NewParser();

            parser.ParseFile(file, true);
            parser.ParseFile(file);

            Assert.Equal(30, parser.SampleTable.Rows.Count);
            Assert.Equal("n30", parser.SampleTable.Rows[29][0]);
            Assert.Equal(100, parser.Table.Rows.Count);
            Assert.Equal("n100", parser.Table.Rows[99][0]);
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("Nome;Valor\n", true)]
        public void FileWithoutDataGivesInfoException(string text, bool header)
        {
            var parser = NewParser(header: header);

            Assert.Throws<InfoException>(() => parser.ParseFile(TempFiles.Write(text), true));
        }

        [Fact]
        public void MalformedLineGivesInfoExceptionAndKeepsTheSpecificationChanged()
        {
            string file = TempFiles.Lines("a;b", "c;\"d", "e;f");
            var parser = NewParser(qualifier: TextQualifier.DoubleQuotes);

            Assert.Throws<InfoException>(() => parser.ParseFile(file, true));
            Assert.True(parser.SpecificationChanged);
        }

        [Theory]
        [InlineData("UTF-16", TextFormat.UNICODE)]
        [InlineData("UTF-16BE", TextFormat.UNICODE_BIG_ENDIAN)]
        [InlineData("UTF-8", TextFormat.UTF_8)]
        public void ByteOrderMarkChoosesTheEncoding(string encoding, TextFormat expected)
        {
            string file = TempFiles.Write("ação;1\n", Encoding.GetEncoding(encoding));
            var parser = NewParser();

            parser.Specification.TextFormat = parser.GetTextFormat(file);
            parser.ParseFile(file, true);

            Assert.Equal(expected, parser.Specification.TextFormat);
            Assert.Equal("ação", parser.SampleTable.Rows[0][0]);
        }

        [Fact]
        public void EachTargetIsBoundToOneSourceAtMost()
        {
            var parser = NewParser();
            parser.ParseFile(TempFiles.Lines("a;b;c"), true);
            var src = parser.SourceColumns;
            var cols = parser.SampleTable.Columns;
            DataImportColumn none = cols.Single(c => c.IsNullColumn), nome = cols.Single(c => c.TargetFieldname == "Nome"), valor = cols.Single(c => c.TargetFieldname == "Valor");
            Assert.Equal(-1, nome.SourceColumnIndex);

            src[0].TargetColumn = nome;
            src[2].TargetColumn = nome;
            Assert.Null(src[0].TargetColumn);
            Assert.Equal(2, nome.SourceColumnIndex);

            src[2].TargetColumn = valor;
            Assert.Equal(-1, nome.SourceColumnIndex);
            Assert.Equal(2, valor.SourceColumnIndex);

            src[2].TargetColumn = none;
            Assert.Null(src[2].TargetColumn);
            Assert.Equal(-1, valor.SourceColumnIndex);
            Assert.Equal(-1, none.SourceColumnIndex);
        }
    }
}
