using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CashPrevRepGenLib;
using WFRptViewer;
using Xunit;

public class ReportDataTests
{
    // The filters as the filters window holds them: account trees built from the host's lists.
    static ReportFiltersVM FiltersWindow(ReportDefinition rd)
    {
        return new ReportFiltersVM(rd, ReportFilters.NewReportFilters(rd.Id), false, true);
    }

    [Theory]
    [InlineData("nenhum", "1 2 3 4 5 6 7 8 9 10")]
    [InlineData("vencimento", "3 4 5")]
    [InlineData("referencia", "7 8 9 10")]
    [InlineData("baixas", "1 2 4 5 6 9")]
    [InlineData("conta", "2 3 7 10")]
    [InlineData("conta+sub", "2 3 4 6 7 9 10")]
    [InlineData("ccusto+sub", "1 2 3 6 8 10")]
    [InlineData("parceiros", "2 4 6 7")]
    [InlineData("documento", "2")]
    public void GetReportData_selects_the_entries_of_each_filter(string kind, string ids)
    {
        Host.Start();
        var rd = Host.NewReport("T-Dados", "Valor");
        var f = FiltersWindow(rd).Model;
        switch (kind)
        {
            case "vencimento": f.DataIni = new DateTime(2024, 2, 1); f.DataFim = new DateTime(2024, 2, 29); break;
            case "referencia": f.DataRefIni = new DateTime(2024, 3, 1); f.DataRefFim = new DateTime(2024, 3, 31); break;
            case "baixas": f.Realizado = true; f.Pendente = true; break;
            case "conta": f.ShowSubContas = false; Host.Find(f.Contas, "201").IsChecked = true; break;
            case "conta+sub": Host.Find(f.Contas, "200").IsChecked = true; break;
            case "ccusto+sub": Host.Find(f.CCustos, "600").IsChecked = true; break;
            case "parceiros": Host.Find(f.Clientes, "2").IsChecked = true; Host.Find(f.Fornecedores, "1").IsChecked = true; break;
            case "documento": f.Document = " NF-002 "; break;
        }
        Assert.Equal(ids, string.Join(" ", DAL.GetReportData(rd, f).Lancamentos.Select(l => l.Id).OrderBy(i => i)));
    }

    [Fact]
    public void GetReportData_fills_the_rows_the_user_and_the_definition()
    {
        Host.Start("operador", "operador123");
        var rd = Host.NewReport("T-Dados", "Valor");
        var f = ReportFilters.NewReportFilters(rd.Id);
        f.DataIni = new DateTime(2024, 1, 1); f.DataFim = new DateTime(2024, 3, 31);
        var data = DAL.GetReportData(rd, f);
        Assert.True(data.HasWarnings);                       // not an administrator
        Assert.Equal("João Operador", data.UserName);
        Assert.Equal("T-Dados", data.ReportTitle);
        Assert.Equal(new DateTime(2024, 3, 31), data.DataFim);
        Assert.Null(data.RefDataIni);
        var l = data.Lancamentos.First();
        Assert.Equal("100|Caixa|301|Vendas|601|Loja|1|Cliente Alfa||NF-001|1500.00|2024-01-10|2024-01-05|R|1|gerente|Maria Gerente|Venda à vista",
            string.Join("|", l.CodConta, l.DesConta, l.CodRecDesp, l.DesMovimentacao, l.CodCentroCusto, l.DesCentroDeCusto, l.IdParceiroComl,
                        l.DesCliente, l.DesFornecedor, l.Documento, l.Valor.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        l.Data.ToString("yyyy-MM-dd"), l.DataReferencia.ToString("yyyy-MM-dd"), l.Realizado, l.IdUsuario, l.IdLogin, l.DesUsuario, l.Historico));
        var supplier = data.Lancamentos.Single(x => x.Id == 4);
        Assert.Equal("1 Fornecedor Gama", supplier.IdParceiroComl + " " + supplier.DesFornecedor);
        Assert.Equal("", data.Lancamentos.Single(x => x.Id == 9).Documento);
        Assert.NotNull(data.CompanyInfo);
        new XmlDocument().Load(data.ReportDefData);
    }

    [Fact]
    public void ReportVM_shows_the_report_in_ReportVw_and_an_empty_result_is_refused()
    {
        Host.Start();
        var rd = Host.NewReport("T-Exibição", "Data", "Historico", "Valor");
        var f = FiltersWindow(rd).Model;
        f.DataIni = new DateTime(2024, 1, 1); f.DataFim = new DateTime(2024, 1, 31);
        // the steps of ReportFiltersVM.CommandShowReport (which names WPF message boxes, so it can't run under Mono)
        var data = DAL.GetReportData(rd, f);
        var document = new XmlDocument();
        document.LoadXml(new StreamReader(new MemoryStream(((MemoryStream)data.ReportDefData).ToArray()), Encoding.UTF8).ReadToEnd());
        var ms = new MemoryStream();
        document.Save(ms);
        ms.Position = 0;
        data.ReportDefData = ms;
        using (var vw = new ReportVw { DataContext = new ReportVM(data) })
        {
            vw.Show();
            Application.DoEvents();
            string text = vw.Viewer.ShownText;
            Assert.Equal("T-Exibição", vw.Text);
            Assert.False(vw.RegisteredVersion);
            Assert.Contains("<Report", vw.Viewer.LocalReport.ReportDefinition);
            Assert.Contains("UserName = Maria Gerente", text);
            Assert.Contains("HasWarnings = False", text);
            Assert.Contains("[CompanyInfoDS] 1", text);
            Assert.Contains("[LancamentosDS] 2", text);
            Assert.Contains("Venda pela internet", text);
            vw.Close();
        }

        f.DataIni = f.DataFim = new DateTime(2030, 1, 1);
        var ex = Assert.Throws<Exception>(() => new ReportVM(DAL.GetReportData(rd, f)));
        Assert.Equal("Não há dados para a emissão deste relatório.", ex.Message);
    }
}
