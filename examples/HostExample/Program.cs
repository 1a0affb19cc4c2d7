/*
 * Does what the host program does with the extension and no more: creates the generator, starts it
 * with a database, login and password from the arguments, then shows it from an STA thread.
 */
using System;
using System.Threading;
using CashPrevRepGenLib;

namespace HostExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Uso: HostExample.exe <banco> <login> <senha>");
                return 2;
            }
            CPReportGenerator gen = new CPReportGenerator();
            try
            {
                ((ICPReportGenerator)gen).InicializarExtensao(args[0], args[1], args[2]);
            }
            catch (Exception ex)
            {
                Console.WriteLine("O banco de dados recusou a conexão: " + ex.Message);
                return 1;
            }
            Console.WriteLine("Definições de relatório: " + gen.ReportDefinitions.Count);
            foreach (ReportDefinition rd in gen.ReportDefinitions) Console.WriteLine("  " + rd.ReportName);
            Console.WriteLine("Contas de capital: " + ReportFiltersVM.ListaContas.Count);
            Console.WriteLine("Receitas/despesas: " + ReportFiltersVM.ListaRecDesps.Count);
            Console.WriteLine("Centros de custo/lucro: " + ReportFiltersVM.ListaCCustos.Count);
            Console.WriteLine("Clientes: " + ReportFiltersVM.ListaClientes.Count);
            Console.WriteLine("Fornecedores: " + ReportFiltersVM.ListaFornecedores.Count);
            Console.WriteLine("Usuário: " + DAL.UserName + (DAL.IsAdministrator ? " (administrador)" : " (não administrador)"));

            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try { ((ICPReportGenerator)gen).Show(); }
                catch (Exception ex) { error = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (error != null)
            {
                Console.WriteLine("A janela não pôde ser aberta (WPF indisponível nesta máquina): " + error.GetType().Name);
                return 3;
            }
            return 0;
        }
    }
}
