/*
 * Handlers of the import wizard window (its constructor is in DataImporter.cs). lvDados needs one
 * GridView column per field of the file, so the columns are built here whenever the wizard, its
 * Parser or its Step changes: each column's cells come from DataImporter.CreateCellTemplate and its
 * header is a ComboBox that sets the SourceColumn's TargetColumn among the sample table's columns.
 * Parser and the importer's error lists raise no change notices that WPF sees, so the rows and the
 * result panel are refreshed at the same points.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace MineRex.DataImporter
{
    public partial class DataImporterView
    {
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DataImporter old = e.OldValue as DataImporter;
            if (old != null)
            {
                old.PropertyChanged -= Wizard_PropertyChanged;
            }
            DataImporter wizard = e.NewValue as DataImporter;
            if (wizard != null)
            {
                wizard.PropertyChanged += Wizard_PropertyChanged;
            }
            BuildColumns();
        }

        private void Wizard_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Step" || e.PropertyName == "Parser")
            {
                BuildColumns();
            }
        }

        private void BuildColumns()
        {
            DataImporter wizard = this.DataContext as DataImporter;
            GridView view = new GridView();
            lvDados.ItemsSource = null;
            if (wizard != null && wizard.Parser != null && wizard.Parser.SampleTable != null && wizard.Parser.SourceColumns != null)
            {
                foreach (SourceColumn source in wizard.Parser.SourceColumns)
                {
                    ComboBox target = new ComboBox();
                    target.MinWidth = 120;
                    target.ItemsSource = wizard.Parser.SampleTable.Columns;
                    target.DisplayMemberPath = "DisplayTargetFieldname";
                    target.SetBinding(Selector.SelectedItemProperty, new Binding("TargetColumn") { Source = source, Mode = BindingMode.TwoWay });

                    GridViewColumn column = new GridViewColumn();
                    column.Header = target;
                    column.CellTemplate = DataImporter.CreateCellTemplate(source.Index);
                    view.Columns.Add(column);
                }
                lvDados.ItemsSource = wizard.Parser.SampleTable.Rows;
            }
            lvDados.View = view;

            // Re-reads Importer.Errors, Importer.Warnings and HasImportErrors.
            pnlResult.DataContext = null;
            pnlResult.ClearValue(FrameworkElement.DataContextProperty);
        }
    }
}
