/*
 * Uses MineRex's text import wizard as its callers do: an importer that keeps its rows in memory
 * and its specifications in a file, a few import targets, and the wizard opened on a CSV file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using MineRex.DataImporter;

namespace ImportExample
{
    public class MemoryImporter : IImporterObject
    {
        readonly string m_SpecFile;

        public MemoryImporter(string specFile)
        {
            m_SpecFile = specFile;
            Errors = new List<string>();
            Warnings = new List<string>();
            Rows = new List<object[]>();
        }

        public List<object[]> Rows { get; private set; }
        public List<string> Errors { get; set; }
        public List<string> Warnings { get; set; }

        public void ValidateData(DataImportTable data) { }

        public void Import(DataImportTable data)
        {
            Rows.AddRange(data.Rows);
        }

        public List<Specification> ListAllSpecification()
        {
            if (!File.Exists(m_SpecFile)) return new List<Specification>();
            using (Stream s = File.OpenRead(m_SpecFile))
                return (List<Specification>)new XmlSerializer(typeof(List<Specification>)).Deserialize(s);
        }

        public Specification LoadSpecification(string specificationtitle)
        {
            return ListAllSpecification().FirstOrDefault(s => s.Title == specificationtitle);
        }

        public void SaveSpecification(Specification specification)
        {
            List<Specification> all = ListAllSpecification();
            all.RemoveAll(s => s.Title == specification.Title);
            all.Add(specification);
            Write(all);
        }

        public void DeleteSpecification(Specification specification)
        {
            List<Specification> all = ListAllSpecification();
            all.RemoveAll(s => s.Title == specification.Title);
            Write(all);
        }

        void Write(List<Specification> all)
        {
            using (Stream s = File.Create(m_SpecFile))
                new XmlSerializer(typeof(List<Specification>)).Serialize(s, all);
        }
    }

    public class ExampleApp : MineRex.ILorsavanApp
    {
        public System.Windows.Window MainWindow { get; set; }
        public string Title { get { return "Exemplo de importação"; } }
        public System.Drawing.Icon Icon { get { return System.Drawing.SystemIcons.Application; } }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Uso: ImportExample.exe <arquivo.csv>");
                return 2;
            }
            DataImportInfo[] targets =
            {
                new DataImportInfo { TargetFieldname = "Codigo", DisplayTargetFieldname = "Código", DataType = typeof(int), Mandatory = true },
                new DataImportInfo { TargetFieldname = "Nome", DisplayTargetFieldname = "Nome", DataType = typeof(string), Mandatory = true },
                new DataImportInfo { TargetFieldname = "Nascimento", DisplayTargetFieldname = "Data de nascimento", DataType = typeof(DateTime), AllowDuplicatedValues = true },
            };
            MemoryImporter importer = new MemoryImporter(Path.ChangeExtension(args[0], ".specs.xml"));
            DataImporter wizard = new DataImporter("Importar pessoas", args[0], targets, importer);
            try
            {
                wizard.Parser.ParseFile(args[0], true);
            }
            catch (InfoException ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            Console.WriteLine("Colunas encontradas: " + wizard.Parser.SourceColumns.Count);
            object[] first = wizard.Parser.SampleTable.Rows[0];
            for (int i = 0; i < first.Length; i++) Console.WriteLine("  " + (i + 1) + ": " + first[i]);
            Console.WriteLine("Linhas na amostra: " + wizard.Parser.SampleTable.Rows.Count);

            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try { ShowWizard(wizard); }
                catch (Exception ex) { error = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (error != null)
            {
                Console.WriteLine("O assistente não pôde ser aberto (WPF indisponível nesta máquina): " + error.GetType().Name);
                return 3;
            }
            Console.WriteLine("Linhas importadas: " + importer.Rows.Count);
            return 0;
        }

        static void ShowWizard(DataImporter wizard)
        {
            DataImporterView view = new DataImporterView { DataContext = wizard, Title = wizard.Caption };
            MineRex.Util.App = new ExampleApp { MainWindow = view };
            view.ShowDialog();
        }
    }
}
