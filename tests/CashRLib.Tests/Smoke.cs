using System;
using CashPrevRepGenLib;
using Xunit;
using Xunit.Abstractions;

public class Smoke
{
    readonly ITestOutputHelper o;
    public Smoke(ITestOutputHelper o) { this.o = o; }

    [Fact] public void Init() { var g = new CPReportGenerator(); g.InicializarExtensao("hostdb", "gerente", "gerente123"); o.WriteLine(ReportFiltersVM.ListaContas.Count.ToString()); }
    [Fact] public void Vm() { var g = new CPReportGenerator(); g.InicializarExtensao("hostdb", "gerente", "gerente123");
        var r = ReportDefinition.NewReportDefinition(); var vm = new ReportFiltersVM(r, ReportFilters.NewReportFilters(r.Id), false, true); o.WriteLine(vm.Model.Contas.Count.ToString()); }
    [Fact] public void Choose() { var g = new CPReportGenerator(); g.InicializarExtensao("hostdb", "gerente", "gerente123"); var vm = new ChooseReportFiltersVM("x"); }
    [Fact] public void Company() { var g = new CPReportGenerator(); g.InicializarExtensao("hostdb", "gerente", "gerente123"); var c = CompanyInfo.NewCompanyInfo(); }
    [Fact] public void Def() { var r = ReportDefinition.NewReportDefinition(); var f = FieldInfo.NewFieldInfo(); f.FieldName="Valor"; f.LarguraColuna=3; r.Fields.Add(f); r.GenerateDefStream(); }
}
