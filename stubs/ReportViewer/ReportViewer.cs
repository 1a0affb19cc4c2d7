// Stand-in for Microsoft ReportViewer (WinForms), a report renderer. It evaluates no RDL: it keeps
// the definition text, the parameters and the data sources it is given, and on RefreshReport lists
// the display name, the visible parameters and the rows of each data source (public properties of
// each item) in a read-only text box filling the control.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode { Local }
    public enum DisplayMode { Normal, PrintLayout }
    public enum ZoomMode { Percent, PageWidth }

    public class ReportParameter
    {
        public ReportParameter(string name, string value, bool visible)
        {
            Name = name; Values = new List<string> { value }; Visible = visible;
        }
        public string Name { get; set; }
        public IList<string> Values { get; private set; }
        public bool Visible { get; set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value) { Name = name; Value = value; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class LocalReport
    {
        readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public string ReportDefinition { get; private set; }
        public bool EnableExternalImages { get; set; }
        public string DisplayName { get; set; }
        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();
        public IList<ReportParameter> Parameters => parameters.AsReadOnly();

        public void LoadReportDefinition(Stream report)
        {
            ReportDefinition = new StreamReader(report, Encoding.UTF8).ReadToEnd();
        }

        public void SetParameters(IEnumerable<ReportParameter> values)
        {
            foreach (ReportParameter p in values) {
                parameters.RemoveAll(x => x.Name == p.Name);
                parameters.Add(p);
            }
        }
    }

    public class ReportViewer : Control
    {
        readonly TextBox box = new TextBox { ReadOnly = true, Multiline = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        public ReportViewer() { Controls.Add(box); }

        public ProcessingMode ProcessingMode { get; set; }
        public LocalReport LocalReport { get; private set; } = new LocalReport();
        public DisplayMode DisplayMode { get; private set; }
        public ZoomMode ZoomMode { get; set; }
        public string ShownText => box.Text;

        public void Reset()
        {
            LocalReport = new LocalReport();
            ProcessingMode = default(ProcessingMode); DisplayMode = default(DisplayMode); ZoomMode = default(ZoomMode);
            box.Clear();
        }

        public void SetDisplayMode(DisplayMode mode) { DisplayMode = mode; }

        public void RefreshReport()
        {
            var sb = new StringBuilder();
            sb.AppendLine(LocalReport.DisplayName).AppendLine();
            foreach (ReportParameter p in LocalReport.Parameters.Where(p => p.Visible))
                sb.AppendLine(p.Name + " = " + string.Join(", ", p.Values));
            foreach (ReportDataSource ds in LocalReport.DataSources) {
                var rows = (ds.Value as IEnumerable ?? new[] { ds.Value }).Cast<object>().Where(o => o != null).ToList();
                sb.AppendLine().AppendLine("[" + ds.Name + "] " + rows.Count);
                for (int i = 0; i < rows.Count; i++) {
                    PropertyInfo[] props = rows[i].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(pi => pi.GetIndexParameters().Length == 0).ToArray();
                    if (i == 0) sb.AppendLine(string.Join("\t", props.Select(pi => pi.Name)));
                    sb.AppendLine(string.Join("\t", props.Select(pi => pi.GetValue(rows[i], null))));
                }
            }
            box.Text = sb.ToString();
        }
    }
}
