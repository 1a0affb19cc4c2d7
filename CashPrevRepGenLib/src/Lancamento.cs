/*
 * Plain data holder for one row of report input, with only settable auto-properties and no
 * behaviour; ReportData carries a list of these in Lancamentos.
 */
using System;

namespace CashPrevRepGenLib
{
  public class Lancamento
  {
    public int Id { get; set; }
    public string CodConta { get; set; }
    public string DesConta { get; set; }
    public string CodRecDesp { get; set; }
    public string DesMovimentacao { get; set; }
    public string CodCentroCusto { get; set; }
    public string DesCentroDeCusto { get; set; }
    public int IdParceiroComl { get; set; }
    public string DesCliente { get; set; }
    public string DesFornecedor { get; set; }
    public string Documento { get; set; }
    /// <summary>
    /// Valor is a decimal and the two dates, Data and DataReferencia, are separate DateTimes, while
    /// Realizado is kept as a string rather than a bool.
    /// </summary>
    public decimal Valor { get; set; }
    public DateTime Data { get; set; }
    public DateTime DataReferencia { get; set; }
    public string Realizado { get; set; }
    public int IdUsuario { get; set; }
    public string IdLogin { get; set; }
    public string DesUsuario { get; set; }
    public string Historico { get; set; }
    public string DataId { get; set; }

    public Lancamento()
    {

    }
  }
}
