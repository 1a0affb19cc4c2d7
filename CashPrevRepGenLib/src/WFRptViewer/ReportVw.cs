using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;

namespace WFRptViewer
{
    public class ReportVw : Form
    {
        readonly Label lblNotRegistered = new Label {
            Text = "Versão não registrada", Dock = DockStyle.Top, Height = 24, Visible = false,
            TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.DarkRed, BackColor = Color.LightYellow
        };
        bool registeredVersion = true;

        public ReportVw()
        {
            Text = "Relatório";
            Size = new Size(900, 650);
            StartPosition = FormStartPosition.CenterScreen;
            Viewer = new ReportViewer { Dock = DockStyle.Fill };
            Controls.Add(Viewer);
            Controls.Add(lblNotRegistered);
        }

        public object DataContext { get; set; }

        public ReportViewer Viewer { get; private set; }

        public bool RegisteredVersion
        {
            get { return registeredVersion; }
            set { registeredVersion = value; lblNotRegistered.Visible = !value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ((IReportDataVM)DataContext).InitializationProc(this);
            if (!string.IsNullOrEmpty(Viewer.LocalReport.DisplayName)) {
                Text = Viewer.LocalReport.DisplayName;
            }
        }
    }
}
