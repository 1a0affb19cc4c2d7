using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using CashPrevRepGenLib;
using Csla.Validation;
using Xunit;

public class ReportDefinitionTests
{
    [Fact]
    public void A_definition_is_saved_read_back_whole_changed_and_deleted()
    {
        Host.Start();
        var rd = Host.NewReport("T-Definição", "Data", "DesConta", "Valor");
        rd.SortFields.Add(Host.Field("DesConta", 0));
        rd.SortFields[0].SortDirection = SortDirections.Descending;
        var g = GroupInfo.NewGroupInfo();
        g.GroupName = "CodConta"; g.Field = Host.Field("CodConta", 0); g.TypesOfAggregation[(int)AggregationTypes.Count] = true;
        rd.Groups.Add(g);
        rd.ShowGrandTotal = true;
        rd.ReportDefData = rd.GenerateDefStream();   // as the wizard saves it
        rd = rd.Save();
        try
        {
            Assert.False(rd.IsNew || rd.IsDirty);
            var back = Host.Start().ReportDefinitions.Single(r => r.Id == rd.Id);
            Assert.Equal("T-Definição", back.ReportName);
            Assert.Equal(new[] { "Data", "DesConta", "Valor" }, back.Fields.Select(f => f.FieldName));
            Assert.Equal(3, back.Fields[2].LarguraColuna);
            Assert.Equal(SortDirections.Descending, back.SortFields.Single().SortDirection);
            Assert.Equal("CodConta", back.Groups.Single().Field.FieldName);
            Assert.True(back.Groups[0].TypesOfAggregation[(int)AggregationTypes.Count]);
            Assert.True(back.ShowGrandTotal);
            Assert.False(back.IsNew || back.IsDirty);

            back.Fields.Add(Host.Field("Historico", 3));
            Assert.True(back.IsDirty);
            back.ReportName = "T-Definição alterada";
            back = back.Save();
            var changed = DAL.GetReportDefinitions().Single(r => r.Id == rd.Id);
            Assert.Equal("T-Definição alterada", changed.ReportName);
            Assert.Equal(4, changed.Fields.Count);
            Assert.Equal(back.ConcurrencyId, changed.ConcurrencyId);

            rd.ReportName = "T-Cópia antiga";   // saved before the change: refused
            Assert.Throws<DBConcurrencyException>(() => rd.Save());
        }
        finally { ReportDefinition.DeleteReportDefinition(rd); }
        Assert.DoesNotContain(DAL.GetReportDefinitions(), r => r.Id == rd.Id);
    }

    [Fact]
    public void Rules_require_a_name_of_at_most_80_characters_and_a_field()
    {
        var rd = ReportDefinition.NewReportDefinition();
        Assert.Equal(new[] { "Nenhum campo foi informado para o relatório.", "Nome do relatório requerido." },
                     rd.BrokenRulesCollection.Select(b => b.Description).OrderBy(d => d));
        Assert.Throws<ValidationException>(() => rd.Save());

        rd.Fields.Add(Host.Field("Valor", 0));
        rd.ReportName = new string('x', 81);
        Assert.Equal("ReportName", rd.BrokenRulesCollection.Single().Property);
        rd.ReportName = new string('x', 80);
        Assert.True(rd.IsValid);
    }

    [Fact]
    public void CancelEdit_undoes_values_and_children_but_not_the_lock()
    {
        var rd = Host.NewReport("Original", "Valor");
        rd.BeginEdit();
        rd.ReportName = "Mudado";
        rd.Fields[0].Alias = "Outro";
        rd.Fields.Add(Host.Field("Data", 1));
        rd.Locked = true;
        rd.CancelEdit();
        Assert.Equal("Original", rd.ReportName);
        Assert.Equal("Valor", rd.Fields.Single().Alias);
        Assert.True(rd.Locked);
    }

    [Fact]
    public void GenerateDefStream_writes_columns_group_sort_and_totals_in_the_2008_namespace()
    {
        const string ns = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
        var rd = Host.NewReport("T-RDLC", "Data", "DesConta", "Valor");
        rd.SortFields.Add(Host.Field("DesConta", 0));
        rd.SortFields[0].SortDirection = SortDirections.Descending;
        var g = GroupInfo.NewGroupInfo();
        var changed = new List<string>();
        g.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        g.GroupName = "GrupoConta"; g.Field = Host.Field("CodConta", 0);
        Assert.Contains("GroupName", changed);   // what the wizard's group list listens for
        g.TypesOfAggregation[(int)AggregationTypes.Count] = true;
        rd.Groups.Add(g);
        rd.ShowGrandTotal = true;
        rd.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Max] = true;

        var doc = new XmlDocument();
        doc.Load(rd.GenerateDefStream());
        var m = new XmlNamespaceManager(doc.NameTable);
        m.AddNamespace("r", ns);
        Assert.Equal(ns, doc.DocumentElement.NamespaceURI);
        Assert.Empty(doc.SelectNodes("//*[namespace-uri()='']").Cast<XmlNode>());
        string Value(string box) => doc.SelectSingleNode("//r:Textbox[@Name='" + box + "']//r:Value", m)?.InnerText;

        Assert.Equal(19, doc.SelectNodes("//r:TablixColumn", m).Count);
        Assert.StartsWith("=FormatDateTime(Fields!Data.Value", Value("txtData"));
        Assert.Equal("=Fields!DesConta.Value", Value("txtDesConta"));
        Assert.Equal("=FormatCurrency(Fields!Valor.Value,2)", Value("txtValor"));
        Assert.Equal("=Fields!CodConta.Value", doc.SelectSingleNode("//r:Group[@Name='GrupoConta']/r:GroupExpressions/r:GroupExpression", m).InnerText);
        var sort = doc.SelectSingleNode("//r:Group[@Name='Details']/../r:SortExpressions/r:SortExpression", m);
        Assert.Equal("=Fields!DesConta.Value", sort["Value", ns].InnerText);
        Assert.Equal("Descending", sort["Direction", ns].InnerText);
        string totals = string.Join("|", doc.SelectNodes("//r:Value", m).Cast<XmlNode>().Select(n => n.InnerText));
        Assert.Contains("Sum(Fields!Valor.Value)", totals);     // the group's default sum
        Assert.Contains("Count(Fields!Valor.Value)", totals);
        Assert.Contains("Max(Fields!Valor.Value)", Value("txtGrandTotal1"));
        Assert.Equal("=True", doc.SelectSingleNode("//r:Group[@Name='GrandTotal']//r:GroupExpression", m).InnerText);
        // every body row has its leaf member in the row hierarchy
        Assert.Equal(doc.SelectNodes("//r:TablixRow", m).Count,
                     doc.SelectNodes("//r:TablixRowHierarchy//r:TablixMember[not(r:TablixMembers)]", m).Count);
    }

    [Fact]
    public void GenerateDefStream_with_no_aggregation_chosen_for_the_grand_total_writes_its_title_alone()
    {
        var rd = Host.NewReport("T-Sem agregação", "Valor");
        rd.ShowGrandTotal = true;
        rd.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Sum] = false;

        var doc = new XmlDocument();
        doc.Load(rd.GenerateDefStream());
        var m = new XmlNamespaceManager(doc.NameTable);
        m.AddNamespace("r", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
        string Value(string box) => doc.SelectSingleNode("//r:Textbox[@Name='" + box + "']//r:Value", m)?.InnerText;
        Assert.Equal("=\"TOTAIS GERAIS: \"", Value("txtGrandTotal1"));
    }
}
