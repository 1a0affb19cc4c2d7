using System;
using System.Collections.Generic;
using System.Linq;
using CashPrevRepGenLib;
using Csla.Validation;
using MineRex;
using Xunit;

public class ReportFiltersTests
{
    static string Tree(colAccountInfo col)
    {
        return string.Join(",", col.Select(a => a.AccountName + (a.Children != null && a.Children.Count > 0 ? "(" + Tree(a.Children) + ")" : "")));
    }

    [Fact]
    public void Account_lists_are_read_as_the_trees_the_filters_build()
    {
        Host.Start();
        var rd = ReportDefinition.NewReportDefinition();
        var m = new ReportFiltersVM(rd, ReportFilters.NewReportFilters(rd.Id), false, true).Model;
        Assert.Equal("Bancos(Banco A,Banco B),Caixa", Tree(m.Contas));
        Assert.Equal("Despesas(Aluguel,Material,Telefone),Receitas(Serviços,Vendas)", Tree(m.RecDesps));
        Assert.Equal("Administração,Comercial(Internet,Loja)", Tree(m.CCustos));
        Assert.Equal("Cliente Alfa,Cliente Beta", Tree(m.Clientes));
        Assert.Equal("Fornecedor Delta,Fornecedor Gama", Tree(m.Fornecedores));
        Assert.True(Host.Find(m.RecDesps, "403").Inativa);
        Assert.Equal(AccountTypes.CustoLucro, Host.Find(m.CCustos, "602").AccountType);
        Assert.Equal(rd.Id, m.ReportId);
        Assert.False(m.IsDirty);
    }

    [Fact]
    public void Filters_are_saved_listed_for_their_report_loaded_and_deleted()
    {
        Host.Start();
        var rd = Host.NewReport("T-Filtros", "Valor").Save();
        var other = Host.NewReport("T-Outro", "Valor").Save();
        try
        {
            var vm = new ReportFiltersVM(rd, ReportFilters.NewReportFilters(rd.Id), false, true);
            vm.Model.FilterName = "T-Critérios";
            vm.Model.DataIni = new DateTime(2024, 1, 1);
            vm.Model.DataFim = new DateTime(2024, 1, 31);
            Host.Find(vm.Model.Contas, "201").IsChecked = true;
            vm.Model.ListasAtualizadas = true;   // as after a load
            vm.Model.Save();   // what ReportFiltersVM.Save does (it names WPF message boxes, so it can't run under Mono)
            var otherVm = new ReportFiltersVM(other, ReportFilters.NewReportFilters(other.Id), false, true);
            otherVm.Model.FilterName = "T-Do outro";
            otherVm.Model.Save();

            var saved = Assert.Single(new ChooseReportFiltersVM(rd.Id).Filters);
            Assert.Equal("T-Critérios", saved.FilterName);
            Assert.Equal(new DateTime(2024, 1, 31), saved.DataFim);
            Assert.True(Host.Find(saved.Contas, "201").IsChecked);
            Assert.False(saved.ListasAtualizadas || saved.IsDirty || saved.IsNew);

            // the host's accounts changed since: one renamed, one gone, one new
            var present = Util.DeepCopy(ReportFiltersVM.ListaContas);
            present.Single(a => a.Codigo == "100").AccountName = "Caixa geral";
            present.RemoveWithoutDeletion(present.Single(a => a.Codigo == "202"));
            var novo = AccountInfo.NewAccountInfo();
            novo.Codigo = "203"; novo.CodPai = "200"; novo.AccountName = "Banco C";
            present.Add(novo);
            var renamed = new List<string>();
            saved.ListaContas.Single(a => a.Codigo == "100").PropertyChanged += (s, e) => renamed.Add(e.PropertyName);
            // the steps of ReportFiltersVM.CommandLoadFilters (it names a WPF window type, so it can't run under Mono)
            saved.AjustaListas(present, saved.ListaContas);
            Assert.Contains("AccountName", renamed);   // what the account tree's binding listens for
            Assert.Equal("Banco A,Banco C,Bancos,Caixa geral,Contas de capital",
                         string.Join(",", saved.ListaContas.Select(a => a.AccountName).OrderBy(n => n, StringComparer.Ordinal)));

            ReportFilters.DeleteReportFilters(saved.Id);
            Assert.Empty(DAL.GetReportFilters(rd.Id));
            Assert.Single(DAL.GetReportFilters(other.Id));
        }
        finally
        {
            ReportDefinition.DeleteReportDefinition(rd);
            ReportDefinition.DeleteReportDefinition(other);
        }
        Assert.Empty(DAL.GetReportFilters(other.Id));   // a report's filters go with it
    }

    [Theory]
    [InlineData(null, null, null, null, "Ao menos um período de datas deve ser informado.")]
    [InlineData("2024-02-01", "2024-01-31", null, null, "Data inicial do período de vencimento maior que a data final.")]
    [InlineData(null, null, "2024-02-01", "2024-01-31", "Data inicial do período por referência maior que a data final.")]
    [InlineData("2024-01-01", null, "2024-01-01", "2024-01-31", "Faltando completar a informação do período por vencimento.")]
    [InlineData("2024-01-01", "2024-01-31", null, "2024-01-31", "Faltando completar a informação do período por referência.")]
    [InlineData(null, null, "2024-01-01", "2024-01-31", null)]
    public void VerificarDatas_requires_a_whole_ordered_period(string ini, string fim, string refIni, string refFim, string error)
    {
        Func<string, DateTime?> date = s => s == null ? (DateTime?)null : DateTime.Parse(s);
        var f = ReportFilters.NewReportFilters("r");
        f.DataIni = date(ini); f.DataFim = date(fim); f.DataRefIni = date(refIni); f.DataRefFim = date(refFim);
        var args = new RuleArgs(ReportFilters.DummyProperty);
        Assert.Equal(error == null, ReportFilters.VerificarDatas(f, args));
        Assert.Equal(error, args.Description);
    }
}
