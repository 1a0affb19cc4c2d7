// Shared steps of the tests: the host's start of the extension on the sample database (stubs/hostdb)
// and report definitions put together as the wizard does (fields copied with their position).
using System.Linq;
using CashPrevRepGenLib;

static class Host
{
    public static CPReportGenerator Start(string login = "gerente", string password = "gerente123")
    {
        var generator = new CPReportGenerator();
        generator.InicializarExtensao("hostdb", login, password);
        return generator;
    }

    public static FieldInfo Field(string name, int position, int width = 3)
    {
        var f = FieldInfo.NewFieldInfo();
        f.FieldName = name; f.Alias = name; f.Position = position; f.LarguraColuna = width; f.TextAlignment = "Left";
        return f;
    }

    public static ReportDefinition NewReport(string name, params string[] fields)
    {
        var rd = ReportDefinition.NewReportDefinition();
        rd.ReportName = name;
        for (int i = 0; i < fields.Length; i++) rd.Fields.Add(Field(fields[i], i));
        return rd;
    }

    public static AccountInfo Find(colAccountInfo col, string codigo)
    {
        return col == null ? null : col.Select(a => a.Codigo == codigo ? a : Find(a.Children, codigo)).FirstOrDefault(a => a != null);
    }
}
