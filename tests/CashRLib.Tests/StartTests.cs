using System;
using System.ComponentModel;
using System.Linq;
using CashPrevRepGenLib;
using Npgsql;
using Xunit;

// The host's start of the extension and the close of an unregistered copy.
public class StartTests
{
    [Fact]
    public void The_start_lists_the_saved_definitions_in_order_and_loads_the_account_lists()
    {
        Host.Start();
        var a = Host.NewReport("T-zeta", "Valor").Save();
        var b = Host.NewReport("t-Alfa", "Valor").Save();
        try
        {
            var names = Host.Start().ReportDefinitions.Select(r => r.ReportName).ToList();
            Assert.Equal(names.OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase), names);
            Assert.True(names.IndexOf("t-Alfa") < names.IndexOf("T-zeta"));
            Assert.Equal("5 8 5 2 2", string.Join(" ", ReportFiltersVM.ListaContas.Count, ReportFiltersVM.ListaRecDesps.Count,
                ReportFiltersVM.ListaCCustos.Count, ReportFiltersVM.ListaClientes.Count, ReportFiltersVM.ListaFornecedores.Count));
            Assert.True(DAL.IsAdministrator);
        }
        finally { ReportDefinition.DeleteReportDefinition(a); ReportDefinition.DeleteReportDefinition(b); }
    }

    [Fact]
    public void Closing_an_unregistered_generator_deletes_the_definitions_saved_in_its_session()
    {
        Host.Start();
        var before = Host.NewReport("T-Anterior", "Valor").Save();
        try
        {
            var g = Host.Start();
            var during = Host.NewReport("T-Da sessão", "Valor").Save();
            g.ReportDefinitions.Add(during);   // as the wizard's save does
            g.ReorderReports();
            Assert.False(g.RegisteredExtension);
            g.CommandClose.Execute(new CancelEventArgs());
            var ids = DAL.GetReportDefinitions().Select(r => r.Id).ToList();
            Assert.DoesNotContain(during.Id, ids);
            Assert.Contains(before.Id, ids);
            Assert.Equal(new[] { before.Id }, g.ReportDefinitions.Where(r => r.ReportName.StartsWith("T-")).Select(r => r.Id));
            Assert.True(g.Closing);
        }
        finally { ReportDefinition.DeleteReportDefinition(before); }
    }

    [Fact]
    public void A_wrong_password_ends_with_the_database_refusal()
    {
        var ex = Assert.ThrowsAny<Exception>(() => new CPReportGenerator().InicializarExtensao("hostdb", "gerente", "errada"));
        Assert.Equal("28P01", Assert.IsType<PostgresException>(ex).SqlState);
    }
}
