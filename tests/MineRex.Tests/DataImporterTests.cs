using System;
using System.Collections.Generic;
using System.Linq;
using MineRex.DataImporter;
using MineRex.ViewModels;
using Xunit;

namespace MineRex.Tests
{
    /// <summary>An importer as a caller writes one: rows kept in memory, no own validation.</summary>
    public class MemoryImporter : IImporterObject
    {
        public List<object[]> Imported;
        public List<string> Errors { get; set; }
        public List<string> Warnings { get; set; }

        public void ValidateData(DataImportTable data) { }
        public void Import(DataImportTable data)
        {
            Imported = data.Rows.ToList();
        }
        public void SaveSpecification(Specification specification) { }
        public void DeleteSpecification(Specification specification) { }
        public Specification LoadSpecification(string specificationtitle) { return null; }
        public List<Specification> ListAllSpecification() { return new List<Specification>(); }
    }

    public class DataImporterTests
    {
        static readonly DataImportInfo[] Targets =
        {
            TempFiles.Target("Codigo", typeof(int), mandatory: true, allowDuplicates: false),
            TempFiles.Target("Nome", mandatory: true),
            TempFiles.Target("Obs"),
        };

        /// <summary>Runs the wizard's first step on the file and binds source i to target names[i].</summary>
        static DataImporter.DataImporter Bound(MemoryImporter importer, string file, params string[] names)
        {
            var wizard = new DataImporter.DataImporter("Importar", file, Targets, importer);
            wizard.Parser.Specification.FieldnamesInFirstLine = true;
            wizard.CommandNext.Execute(null);
            Assert.Equal(DataImportStep.Bindings, wizard.Step);
            for (int i = 0; i < names.Length; i++)
                wizard.Parser.SourceColumns[i].TargetColumn = wizard.Parser.SampleTable.Columns.Single(c => c.TargetFieldname == names[i]);
            return wizard;
        }

        [Fact]
        public void NextParsesValidatesAndImportsTheBoundRows()
        {
            var importer = new MemoryImporter();
            var wizard = Bound(importer, TempFiles.Lines("cod;nome;obs", "1;Ana;", "2;Ana;x"), "Codigo", "Nome", "Obs");
            Assert.Equal(3, wizard.Parser.SampleTable.Rows.Count);

            wizard.CommandNext.Execute(null);

            Assert.Equal(DataImportStep.ImportResult, wizard.Step);
            Assert.Empty(importer.Errors);
            Assert.Equal(new[] { "1;Ana;", "2;Ana;x" }, importer.Imported.Select(r => string.Join(";", r)));
            Assert.False(wizard.CommandNext.CanExecute(null));
        }

        [Theory]
        [InlineData("cod;nome|1;Ana|2;Bia", "Codigo", "Campo 'Nome' é obrigatório e nenhuma coluna nos dados de origem foi associada a ele.")]
        [InlineData("cod;nome|1;Ana|1;Bia", "Codigo Nome", "Campo 'Codigo' não pode conter valores duplicados.")]
        [InlineData("cod;nome|1;Ana|2;", "Codigo Nome", "Erros na linha '1': campo 'Nome' não pode ser nulo.")]
        [InlineData("cod;nome|1;Ana|x2;Bia", "Codigo Nome", "Erros na linha '1': tipo de dado do campo 'Codigo' é incompatível com a informação na coluna de origem dos dados.")]
        public void ErrorsStopTheImport(string lines, string bindings, string error)
        {
            var importer = new MemoryImporter();
            var wizard = Bound(importer, TempFiles.Lines(lines.Split('|')), bindings.Split(' '));

            wizard.CommandNext.Execute(null);

            Assert.Equal(DataImportStep.ImportResult, wizard.Step);
            Assert.Equal(new[] { error }, importer.Errors);
            Assert.Null(importer.Imported);
        }

        [Fact]
        public void SettingListsNameEachChoiceAlsoForANullableSetting()
        {
            var choices = ((object[])new EnumerationExtension(typeof(TextQualifier?)).ProvideValue(null)).Cast<EnumerationExtension.EnumerationMember>();
            Assert.Equal("DoubleQuotes Aspas duplas|None Nenhum", string.Join("|", choices.Select(c => c.Value + " " + c.Description)));
        }
    }
}
