/*
 * Bundles the inputs of one report run: the Lancamento rows, company info, title, four nullable
 * date bounds, user name, a warnings flag and a stream holding the report definition.
 */
using System;
using System.Collections.Generic;

namespace CashPrevRepGenLib
{
  public class ReportData
  {
    public ReportData()
    {

    }

    public List<Lancamento> Lancamentos { get; set; }
    public CompanyInfoRpt CompanyInfo { get; set; }
    public string ReportTitle { get; set; }
    public DateTime? DataIni { get; set; }
    public DateTime? DataFim { get; set; }
    public DateTime? RefDataIni { get; set; }
    public DateTime? RefDataFim { get; set; }
    public string UserName { get; set; }
    public bool HasWarnings { get; set; }
    public System.IO.Stream ReportDefData { get; set; }
  }
}
