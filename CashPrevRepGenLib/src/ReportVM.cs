/*
 * Sets up a WinForms ReportViewer to render a local report from one ReportData. The constructor
 * refuses data with no Lancamentos entries. InitializationProc then loads the report definition,
 * sets the title, date-range, warning and user parameters, and adds two data sources before
 * refreshing. Any failure during setup is shown through the shared error display and is not
 * rethrown.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using WFRptViewer;


namespace CashPrevRepGenLib
{
    public class ReportVM : IReportDataVM
    {
        public ReportVM(ReportData data)
        {
            // An empty Lancamentos list stops construction with an exception, so no viewer is set
            // up for a report with no rows.
            if (data.Lancamentos.Count == 0)
            {
                throw new Exception("Não há dados para a emissão deste relatório.");
            }
            this.Data = data;
        }

        ReportData Data { get; set; }

        public void InitializationProc(ReportVw o)
        {
            try
            {
                // The viewer is reset first so a definition, parameters or data sources from an
                // earlier setup do not carry over into this one.
                o.Viewer.Reset();
                o.RegisteredVersion = CPReportGenerator.RegistrationInfo != null;
                o.Viewer.ProcessingMode = ProcessingMode.Local;
                // The definition is loaded before parameters are set, because the parameters are
                // checked against the ones the definition declares.
                o.Viewer.LocalReport.LoadReportDefinition(Data.ReportDefData);
                o.Viewer.LocalReport.EnableExternalImages = true;
                o.Viewer.SetDisplayMode(DisplayMode.PrintLayout);
                o.Viewer.ZoomMode = ZoomMode.PageWidth;
                {
                    string value;
                    List<ReportParameter> parms = new List<ReportParameter>();
                    parms.Add(new ReportParameter("ReportTitle", Data.ReportTitle, true));

                    // An unset date is sent as a null parameter value; a set date is sent as its
                    // default ToString text.
                    value = Data.DataIni.HasValue ? Data.DataIni.Value.ToString() : null;
                    parms.Add(new ReportParameter("DataIni", value, true));

                    value = Data.DataFim.HasValue ? Data.DataFim.Value.ToString() : null;
                    parms.Add(new ReportParameter("DataFim", value, true));

                    value = Data.RefDataIni.HasValue ? Data.RefDataIni.Value.ToString() : null;
                    parms.Add(new ReportParameter("RefDataIni", value, true));

                    value = Data.RefDataFim.HasValue ? Data.RefDataFim.Value.ToString() : null;
                    parms.Add(new ReportParameter("RefDataFim", value, true));

                    parms.Add(new ReportParameter("HasWarnings", Data.HasWarnings.ToString(), true));

                    parms.Add(new ReportParameter("UserName", Data.UserName.ToString(), true));

                    o.Viewer.LocalReport.SetParameters(parms);
                }
                ReportDataSource dataSource =
                    new ReportDataSource("CompanyInfoDS", new List<CompanyInfoRpt> { Data.CompanyInfo });
                o.Viewer.LocalReport.DataSources.Add(dataSource);
                o.Viewer.LocalReport.DataSources.Add(new ReportDataSource("LancamentosDS", Data.Lancamentos));
                o.Viewer.LocalReport.DisplayName = Data.ReportTitle;

                o.Viewer.RefreshReport();
            }
            catch (Exception ex)
            {
                MineRex.Util.ShowEventHandlerError(ex);
            }
        }
    }
}
