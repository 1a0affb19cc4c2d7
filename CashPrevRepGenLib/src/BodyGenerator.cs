/*
 * Builds the body of an RDL report by filling the first Tablix under Body in a template. The
 * template from BuildTemplate leaves TablixColumns, TablixRows and both hierarchy lists empty, and
 * this code fills them as a 19-column grid with a matching row hierarchy, driven by
 * ReportDefinition's fields, groups, sort fields and aggregation flags. BuildBody runs the row
 * builders first; they append TablixRow elements and record shared state (total height, detail row
 * count, footer rows per group). The hierarchy builders then read that state, so the leaf
 * TablixMembers line up one-to-one with the rows. Cell contents are written as XML text holding
 * already-escaped report expressions, and the finished Body is re-parsed into a new document and
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CashPrevRepGenLib;
using MineRex;

namespace CashPrevRepGenLib
{
	/// <summary>
	/// Counters, the height total and the per-group footer list are instance fields that fill up
	/// while BuildBody runs; they start at zero or empty when the instance is created.
	/// </summary>
	public class BodyGenerator
	{
		#region Parameters

		/// <summary>
		/// Width of the layout grid in columns. Every row gets exactly this many TablixCell
		/// elements and the column hierarchy gets this many members. A field's LarguraColuna is
		/// counted in these columns, and group, separator and total cells span all of them.
		/// </summary>
		int NumeroColunas = 19;
		/// <summary>
		/// Number of body rows each group's footer adds, stored innermost group first because
		/// AddGroupFooterDataRows walks the groups backwards. The entry is 3 (two total rows plus a
		/// separator) when any aggregation is on, otherwise 2 (closing row plus separator).
		/// AddGroupHierarchy reads it back to emit the same number of leaf members.
		/// </summary>
		List<int> LinhasDeTotaisPorGrupo = new List<int>();

		public string LarguraTablixMain = "10.1666in";
		public float fLarguraTablixMain = 10.1666f;
		/// <summary>
		/// 0.05118in × 2.54 = 0.130cm, the same ColumnSpacing the template puts on the page.
		/// </summary>
		public float fColumnSpacing = 0.05118f;

		/// <summary>
		/// Inches in one centimetre, that is 1 / 2.54.
		/// </summary>
		private double d1CmEmPol = 0.3937007874;
		private float fTopTablixMain = 0.05f;

		/// <summary>
		/// The Tablix being filled. BuildBody sets it, and AddColumnHierarchy and AddRowHierarchy
		/// read it, so those two must run after it is assigned.
		/// </summary>
		private System.Xml.XmlElement TablixMain = null;

		/// <summary>
		/// Width written for every TablixColumn; 19 columns × 0.535in give a grid 10.165in wide.
		/// </summary>
		public float fLarguraColunaBasica = 0.535f; 
		public string LarguraColunaBasica = "0.5350in"; 

		/// <summary>
		/// Each size here is kept twice, as a float for arithmetic and as an RDL size string. The
		/// two must stay equal, because row heights are written from the string but summed from the
		/// float into the Tablix height. This one is used for both rows of every title/data pair.
		/// </summary>
		public float fAlturaLinhaNormal = 0.18143f; 
		public string AlturaLinhaNormal = "0.18143in"; 

		/// <summary>
		/// Height of group header, group footer, group total and grand total rows; 0.23622in is
		/// 0.6cm.
		/// </summary>
		public float fAlturaLinhaGrupo = 0.23622f; 
		public string AlturaLinhaGrupo = "0.23622in"; 

		/// <summary>
		/// Height of the separator row that closes the block of detail rows.
		/// </summary>
		public float fAlturaLinhaSep = 0.18143f; 
		public string AlturaLinhaSep = "0.18143in"; 

		/// <summary>
		/// Height of the thinner separator that follows each group header row and each group footer
		/// block.
		/// </summary>
		public float fAlturaGroupSep = 0.1f; 
		public string AlturaGroupSep = "0.10000in"; 

		/// <summary>
		/// Suffix for EmptyCell textbox names built by AddEmptyCell; each call raises it by one
		/// before use.
		/// </summary>
		private int emptyCellsCounter = 0;
		
		/// <summary>
		/// Number of rows in the detail section: two per title/data pair plus the closing
		/// separator. AddDataRows sets it and AddGroupDetails emits one leaf member per row, so it
		/// must be computed before the hierarchy is built.
		/// </summary>
		private int NumeroLinhasDetalhes = 0;
		/// <summary>
		/// Shared by both separator kinds, so their textbox names (txtSeparator1, txtSeparator2 and
		/// so on) come from one sequence and do not repeat within a body.
		/// </summary>
		private int SeparatorCount = 0;
		/// <summary>
		/// Running height of the Tablix in inches. Every method that appends a row adds that row's
		/// float height here, and BuildBody converts the sum to centimetres.
		/// </summary>
		private float fAlturaTablixMain = 0;
		
		#endregion

		/// <summary>
		/// Keeps the definition that drives the layout and the Report element to fill. New nodes
		/// are created through the report's owner document so they can be appended into its tree.
		/// </summary>
		public BodyGenerator(ReportDefinition reportDef, XmlElement report)
		{
			this.ReportDef = reportDef;
			this.ReportNode = report;
			this.Document = report.OwnerDocument;
		}

		private XmlElement ReportNode { get; set; }
		/// <summary>
		/// The Body element found by BuildBody; its markup is what gets re-parsed and returned.
		/// </summary>
		private XmlElement body { get; set; }
		private XmlDocument Document { get; set; }
		private ReportDefinition ReportDef { get; set; }

		/// <summary>
		/// Runs the steps in a fixed order: columns, rows, the two hierarchies, then heights.
		/// AddTablixRows fills NumeroLinhasDetalhes, LinhasDeTotaisPorGrupo and fAlturaTablixMain,
		/// which AddRowHierarchy and the Height elements read. Calling the hierarchy methods before
		/// the rows would produce members that do not match the rows.
		/// </summary>
		public XmlElement BuildBody()
		{
			// GetElementsByTagName searches all descendants, and the first match is taken at each
			// step: the first Body, its first ReportItems and that element's first Tablix.
			body = ReportNode.GetElementsByTagName("Body")[0] as XmlElement;
			var reportItems = body.GetElementsByTagName("ReportItems")[0] as XmlElement;
			TablixMain = reportItems.GetElementsByTagName("Tablix")[0] as XmlElement;

			// TablixColumns and TablixRows are looked up inside this TablixBody by the two methods
			// below.
			var tblixBody = TablixMain.GetElementsByTagName("TablixBody")[0] as XmlElement;

			// Columns and column members are both NumeroColunas long, matching the cells
			// CreateNewRow puts in every row.
			AddTablixColumns(tblixBody);
			AddTablixRows(tblixBody);

			// The column hierarchy does not depend on the rows; the row hierarchy does, so it
			// comes after AddTablixRows.
			AddColumnHierarchy();
			AddRowHierarchy();

			// Converts inches to centimetres for the Tablix height. For example, a row total of
			// 2.5in becomes 6.35cm and is written as "6.35000cm".
			AddElement(TablixMain, "Height", FormatNumber((float)(fAlturaTablixMain * 2.54), "cm"));
			// The body is 0.1cm taller than the Tablix, so the example above gives "6.45000cm".
			// The template places the Tablix 0.05cm from the top of the body.
			AddElement(body, "Height", FormatNumber((float)((fAlturaTablixMain * 2.54) + 0.1f), "cm"));

			// The Body's markup is parsed into LINQ to XML so AddNamespace can put any element
			// that lacks a namespace into the RDL one.
			XElement xbody = XElement.Parse(body.OuterXml);
			AddNamespace(xbody);
			XmlDocument xml = new XmlDocument();
			// The adjusted tree is loaded into a fresh XmlDocument through an XmlReader over the
			// XElement.
			xml.Load(xbody.CreateReader());

			// The returned element belongs to the new XmlDocument, not to the document of
			// ReportNode. Putting it into that document requires importing it first.
			return xml.DocumentElement;
		}

		/// <summary>
		/// Appends NumeroColunas TablixColumn elements, each LarguraColunaBasica wide, to the
		/// template's empty TablixColumns.
		/// </summary>
		private void AddTablixColumns(XmlElement tblixBody)
		{
			var columns = tblixBody.GetElementsByTagName("TablixColumns")[0] as XmlElement;

			XmlElement column;

			for (int i = 0; i < NumeroColunas; i++)
			{
				column = AddElement(columns, "TablixColumn", null);
				AddElement(column, "Width", LarguraColunaBasica);
			}
		}
		
		/// <summary>
		/// Appends rows in printing order: group headers outermost first, the detail block, group
		/// footers innermost first, then the grand total row. With ResumeRpt set, only the footers
		/// and the grand total are produced. With ResumeRpt set and no groups, only the grand total
		/// row is produced, and only when ShowGrandTotal is on.
		/// </summary>
		private void AddTablixRows(XmlElement tblixBody)
		{
			var rows = tblixBody.GetElementsByTagName("TablixRows")[0] as XmlElement;

			if (ReportDef.Groups.Count > 0)
			{
				if (!ReportDef.ResumeRpt)
				{
					AddGroupHeaderDataRows(rows);

					AddDataRows(rows);
				}

				// Footers are added whenever groups exist, even for a summary report, because they
				// carry the group totals.
				AddGroupFooterDataRows(rows);
			}
			else
			{
				//No group

				if (!ReportDef.ResumeRpt)
				{
					// Without groups the detail block is the whole body apart from the grand
					// total.
					AddDataRows(rows);
				}
			}


			// Builds one expression listing every grand-total aggregation that is switched on, in
			// this order: Sum, Avg, Count, DistinctCount, Max, Min, StDev, Var.
			if (ReportDef.ShowGrandTotal)
			{
				string totalLabel = "";

				StringBuilder stbValores = new StringBuilder();
				// The text is spliced into markup that is later parsed through InnerXml, so VB's &
				// concatenation operator is written as &amp; and reaches the report as &.
				stbValores.Append("=\"TOTAIS GERAIS: \" &amp; ");

				// TypesOfAggregation is indexed by the AggregationTypes value. Each true flag
				// appends a label, the aggregate over Fields!Valor and a trailing " | " joiner.
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Sum])
				{
					stbValores.Append("\"Soma: \" &amp; FormatCurrency(Sum(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
				}
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Avg])
				{
					stbValores.Append("\"Média: \" &amp; FormatCurrency(Avg(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
				}

				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Count])
				{
					stbValores.Append("\"Contagem: \" &amp; Count(Fields!Valor.Value) &amp; \" | \" &amp; ");
				}
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.DistinctCount])
				{
					stbValores.Append("\"Contagem de distintos: \" &amp; CountDistinct(Fields!Valor.Value) &amp; \" | \" &amp; ");
				}
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Max])
				{
					stbValores.Append("\"Máximo: \" &amp; FormatCurrency(Max(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
				}
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Min])
				{
					stbValores.Append("\"Mínimo: \" &amp; FormatCurrency(Min(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
				}
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.StDev])
				{
					// StDev and Var use FormatNumber rather than FormatCurrency, so they print as
					// plain two-decimal numbers; the two counts print unformatted.
					stbValores.Append("\"Desvio padrão: \" &amp; FormatNumber(StDev(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
				}
				if (ReportDef.GrandTotal.TypesOfAggregation[(int)AggregationTypes.Var])
				{
					stbValores.Append("\"Variança: \" &amp; FormatNumber(Var(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
				}
				
				totalLabel = stbValores.ToString();
				// Cuts off the last " | " joiner. With Sum and Count on, the text ends in
				// Count(Fields!Valor.Value) &amp; " | " &amp; and becomes
				// ...Count(Fields!Valor.Value). With no flag on there is no joiner, so the cut
				// falls at the last &amp; instead and only ="TOTAIS GERAIS: " remains.
				int fimTotal = totalLabel.LastIndexOf(@" &amp; "" | "" &amp; ");
				totalLabel = totalLabel.Substring(0, fimTotal >= 0 ? fimTotal : totalLabel.LastIndexOf(" &amp; "));

				// The 1 only feeds the textbox name.
				AddGrandTotalRow(rows, 1, totalLabel);
			}
		}

		/// <summary>
		/// Creates a detached TablixRow with the given height and NumeroColunas empty TablixCell
		/// elements. Callers put CellContents into the first cell, or into several cells for detail
		/// rows. Cells left empty are the ones covered by an earlier cell's ColSpan.
		/// </summary>
		private XmlElement CreateNewRow(string rowHeight)
		{
			// Elements are created in the RDL 2008 namespace so they match the template's default
			// namespace.
			XmlElement eTablixRow = Document.CreateElement("TablixRow", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
			AddElement(eTablixRow, "Height", rowHeight);
			XmlElement eCells = Document.CreateElement("TablixCells", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
			eTablixRow.AppendChild(eCells);

			// The cell count must equal the column count for every row, whatever the row shows.
			for (int i = 0; i < NumeroColunas; i++)
			{
				XmlElement eTabLixCell = Document.CreateElement("TablixCell", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
				eCells.AppendChild(eTabLixCell);
			}

			return eTablixRow;
		}

		/// <summary>
		/// Builds a group header row: one cell spanning the whole grid, whose value is an
		/// expression naming the group field and the current group value.
		/// </summary>
		private XmlElement CriaLinhaDeInicioDeGrupo(GroupInfo group)
		{ 
			string ConteudoLinha = "";

			StringBuilder stb = new StringBuilder();



			// Each case appends the rest of a string literal, closes it with a quote, and joins
			// the field expression with &. The opening =" and the indent are added afterwards.
			switch (group.Field.FieldName)
			{
				case "Realizado":
					// Realizado codes map to words: "?" gives pendentes, "R" realizados, "E"
					// estornados and anything else não-realizados.
					stb.Append("Lançamentos \" &amp; IIF(Fields!Realizado.Value = \"?\",\"pendentes\",IIF(Fields!Realizado.Value = \"R\",\"realizados\",IIF(Fields!Realizado.Value = \"E\",\"estornados\",\"não-realizados\")))");
					break;
				case "Data":
					// """" in the expression is a VB string holding one double quote, so the value
					// prints wrapped in quotes; a CodConta of 123 shows as "123". Dates use the
					// short date format.
					stb.Append("Lançamentos na data de vencimento: \" &amp; \"\"\"\" &amp; FormatDateTime(Fields!Data.Value, DateFormat.ShortDate) &amp; \"\"\"\"");
					break; 				
				case "DataReferencia":
					stb.Append("Lançamentos na data de referência: \" &amp; \"\"\"\" &amp;  FormatDateTime(Fields!DataReferencia.Value, DateFormat.ShortDate) &amp; \"\"\"\" ");
					break;
				case "CodConta":
					stb.Append("Lançamentos no código de conta de capital: \" &amp; \"\"\"\" &amp; Fields!CodConta.Value &amp; \"\"\"\" ");
					break;
				case "DesConta":
					stb.Append("Lançamentos na conta de capital: \" &amp; \"\"\"\" &amp; Fields!DesConta.Value &amp; \"\"\"\" ");
					break;
				case "CodRecDesp":
					stb.Append("Lançamentos no código de receita/despesa: \" &amp; \"\"\"\" &amp; Fields!CodRecDesp.Value &amp; \"\"\"\" ");
					break;
				case "DesMovimentacao":
					stb.Append("Lançamentos na receita/despesa: \" &amp; \"\"\"\" &amp; Fields!DesMovimentacao.Value &amp; \"\"\"\"");
					break;
				case "CodCentroCusto":
					// For these optional fields, a blank or whitespace-only value prints a fixed
					// "sem informação" phrase instead of an empty pair of quotes.
					stb.Append("Lançamentos no código de centro de custo/lucro: \" &amp; IIF(Len(Trim(Fields!CodCentroCusto.Value)) > 0, \"\"\"\" &amp; Fields!CodCentroCusto.Value &amp; \"\"\"\", \" sem informação de centro de custo/lucro\")");
					break;
				case "DesCentroDeCusto":
					stb.Append("Lançamentos no centro de custo/lucro: \" &amp; IIF(Len(Trim(Fields!DesCentroDeCusto.Value)) > 0, \"\"\"\" &amp; Fields!DesCentroDeCusto.Value &amp; \"\"\"\",\" sem informação de centro de custo/lucro\")");
					break;
				case "DesCliente":
					stb.Append("Lançamentos no cliente: \" &amp; IIF(Len(Trim(Fields!DesCliente.Value)) > 0, \"\"\"\" &amp; Fields!DesCliente.Value &amp; \"\"\"\", \" sem informação de cliente\")");
					break;
				case "DesFornecedor":
					stb.Append("Lançamentos no fornecedor: \" &amp; IIF(Len(Trim(Fields!DesFornecedor.Value)) > 0, \"\"\"\" &amp; Fields!DesFornecedor.Value &amp; \"\"\"\", \" sem informação de fornecedor\")");
					break;
				case "Documento":
					stb.Append("Lançamentos no documento: \" &amp; IIF(Len(Trim(Fields!Documento.Value)) > 0, \"\"\"\" &amp; Fields!Documento.Value &amp; \"\"\"\", \" sem informação de documento\")");
					break;
				case "Historico":
					stb.Append("Lançamentos no histórico: \" &amp; \"\"\"\" &amp; Fields!Historico.Value &amp; \"\"\"\"");
					break;
				case "Valor":
					stb.Append("Lançamentos no valor: \" &amp; \"\"\"\" &amp; FormatCurrency(Fields!Valor.Value,2) &amp; \"\"\"\"");
					break;
				case "IdLogin":
					stb.Append("Lançamentos com login de usuário: \" &amp; \"\"\"\" &amp; Fields!IdLogin.Value &amp; \"\"\"\"");
					break;
				case "DesUsuario":
					stb.Append("Lançamentos do usuário: \" &amp; \"\"\"\" &amp; Fields!DesUsuario.Value &amp; \"\"\"\"");
					break;
			}



			// The built text is still missing its leading =" at this point.
			ConteudoLinha = stb.ToString();
			

			string espacos="";

			// Five spaces per nesting level: Position 2 gives ten spaces, so inner groups are
			// indented under outer ones.
			for (int i = 0; i < group.Position; i++)
				espacos +="     ";

			// Prepends =" and the indent, opening the literal that the switch text closes. For a
			// CodConta group at Position 1 the value becomes ="     Lançamentos no código de conta
			// de capital: " &amp; """" &amp; Fields!CodConta.Value &amp; """".
			ConteudoLinha = "=\"" + espacos + ConteudoLinha;

			// Group rows use the taller group height; the caller adds the matching float to the
			// Tablix height.
			XmlElement tablixRow = CreateNewRow(AlturaLinhaGrupo);

			// Only the first cell gets contents; its ColSpan of NumeroColunas covers the rest of
			// the row.
			var cell = (tablixRow.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			// Header textboxes are named txtHd plus the field name. The footer rows use the
			// prefixes txtft, ft and ft1, which keeps the names of a group's rows apart.
			AddGroupHeaderCellContents(cell, @"txtHd" + group.Field.FieldName, ConteudoLinha);
			return tablixRow;
		}

		/// <summary>
		/// Builds the closing row used when a group has no aggregation selected: the same layout as
		/// the header, with "Final dos lançamentos" wording and no totals.
		/// </summary>
		private XmlElement CriaLinhaDeFinalDeGrupoSemTotais(GroupInfo group)
		{
			string espacos = "";

			for (int i = 0; i < group.Position; i++)
				espacos += "     ";

			string ConteudoLinha = "";

			StringBuilder stb = new StringBuilder();
			// Here =" and the indent are written before the switch text, which gives the same
			// expression shape as the header.
			stb.Append("=\"" + espacos);

			switch (group.Field.FieldName)
			{
				case "Realizado":
					stb.Append("Final dos lançamentos \" &amp; IIF(Fields!Realizado.Value = \"?\",\"pendentes\",IIF(Fields!Realizado.Value = \"R\",\"realizados\",IIF(Fields!Realizado.Value = \"E\",\"estornados\",\"não-realizados\")))");
					break;
				case "Data":
					stb.Append("Final dos lançamentos na data de vencimento: \" &amp; \"\"\"\" &amp; FormatDateTime(Fields!Data.Value, DateFormat.ShortDate) &amp; \"\"\"\"");
					break;
				case "DataReferencia":
					stb.Append("Final dos lançamentos na data de referência: \" &amp; \"\"\"\" &amp; FormatDateTime(Fields!DataReferencia.Value, DateFormat.ShortDate) &amp; \"\"\"\"");
					break;
				case "CodConta":
					stb.Append("Final dos lançamentos no código de conta de capital: \" &amp; \"\"\"\" &amp; Fields!CodConta.Value &amp; \"\"\"\"");
					break;
				case "DesConta":
					stb.Append("Final dos lançamentos na conta de capital: \" &amp; \"\"\"\" &amp; Fields!DesConta.Value &amp; \"\"\"\"");
					break;
				case "CodRecDesp":
					stb.Append("Final dos lançamentos no código de receita/despesa: \" &amp; \"\"\"\" &amp; Fields!CodRecDesp.Value &amp; \"\"\"\"");
					break;
				case "DesMovimentacao":
					stb.Append("Final dos lançamentos na receita/despesa: \" &amp; \"\"\"\" &amp; Fields!DesMovimentacao.Value &amp; \"\"\"\"");
					break;
				case "CodCentroCusto":
					stb.Append("Final dos lançamentos no código de centro de custo/lucro: \" &amp; IIF(Len(Trim(Fields!CodCentroCusto.Value)) > 0,\"\"\"\" &amp; Fields!CodCentroCusto.Value &amp; \"\"\"\", \" sem informação de centro de custo/lucro\")");
					break;
				case "DesCentroDeCusto":
					stb.Append("Final dos lançamentos no centro de custo/lucro: \" &amp; IIF(Len(Trim(Fields!DesCentroDeCusto.Value)) > 0,\"\"\"\" &amp; Fields!DesCentroDeCusto.Value &amp; \"\"\"\", \" sem informação de centro de custo/lucro\")");
					break;
				case "DesCliente":
					stb.Append("Final dos lançamentos no cliente: \" &amp; IIF(Len(Trim(Fields!DesCliente.Value)) > 0,\"\"\"\" &amp; Fields!DesCliente.Value &amp; \"\"\"\", \" sem informação de cliente\")");
					break;
				case "DesFornecedor":
					stb.Append("Final dos lançamentos no fornecedor: \" &amp; IIF(Len(Trim(Fields!DesFornecedor.Value)) > 0,\"\"\"\" &amp; Fields!DesFornecedor.Value &amp; \"\"\"\", \" sem informação de fornecedor\")");
					break;
				case "Documento":
					stb.Append("Final dos lançamentos no documento: \" &amp; IIF(Len(Trim(Fields!Documento.Value)) > 0,\"\"\"\" &amp; Fields!Documento.Value &amp; \"\"\"\", \" sem informação de documento\")");
					break;
				case "Historico":
					stb.Append("Final dos lançamentos com histórico: \" &amp; \"\"\"\" &amp; Fields!Historico.Value &amp; \"\"\"\""); 
					break;
				case "Valor":
					stb.Append("Final dos lançamentos de valor: \" &amp; \"\"\"\" &amp; FormatCurrency(Fields!Valor.Value,2) &amp; \"\"\"\""); 
					break;
				case "IdLogin":
					stb.Append("Final dos lançamentos com login de usuário: \" &amp; \"\"\"\" &amp; Fields!IdLogin.Value &amp; \"\"\"\""); 
					break;
				case "DesUsuario":
					stb.Append("Final dos lançamentos do usuário: \" &amp; \"\"\"\" &amp; Fields!DesUsuario.Value &amp; \"\"\"\""); 
					break;
			}

			// The expression is complete here: an opening literal, joined to the field expression.
			ConteudoLinha = stb.ToString();
			
			XmlElement tablixRow = CreateNewRow(AlturaLinhaGrupo);

			var cell = (tablixRow.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			// Named txtft plus the field name; this row is the group's only footer row apart from
			// its separator.
			AddGroupFooterCellContents(cell, @"txtft" + group.Field.FieldName, ConteudoLinha);
			return tablixRow;
		}

		/// <summary>
		/// Builds the two footer rows of a group that has aggregations: a label row naming the
		/// group value, then a row with each selected aggregate of Fields!Valor. Both are
		/// full-width footer cells. AddGroupHierarchy places these rows inside the group's member,
		/// so aggregates such as Sum(Fields!Valor.Value) are evaluated over that group.
		/// </summary>
		private List<XmlElement> CriaLinhasDeTotaisDeGrupo(GroupInfo group)
		{
			List<XmlElement> lstRet = new List<XmlElement>();

			string espacos = "";

			for (int i = 0; i < group.Position; i++) 
				espacos +="     ";

			//Primeiro, uma linha para os totais desse grupo
		
			string ConteudoLinha = "";

			StringBuilder stb = new StringBuilder();
			// The indent is its own string literal joined with & to the label literal. For
			// Position 1 the result is ="     " &amp; "Totais no cliente: " &amp; ...
			stb.Append("=\"" + espacos + "\" &amp; ");


			switch (group.Field.FieldName)
			{
				case "Realizado":
					stb.Append("\"Totais nos lançamentos \" &amp; IIF(Fields!Realizado.Value = \"?\",\"pendentes\",IIF(Fields!Realizado.Value = \"R\",\"realizados\",IIF(Fields!Realizado.Value = \"E\",\"estornados\",\"não-realizados\")))");
					break;
				case "Data":
					stb.Append("\"Totais na data de vencimento: \" &amp; \"\"\"\" &amp; FormatDateTime(Fields!Data.Value, DateFormat.ShortDate) &amp; \"\"\"\"");
					break;
				case "DataReferencia":
					stb.Append("\"Totais na data de referência: \" &amp; \"\"\"\" &amp; FormatDateTime(Fields!DataReferencia.Value, DateFormat.ShortDate) &amp; \"\"\"\"");
					break;
				case "CodConta":
					stb.Append("\"Totais no código de conta de capital: \" &amp; \"\"\"\" &amp; Fields!CodConta.Value &amp; \"\"\"\"");
					break;
				case "DesConta":
					stb.Append("\"Totais na conta de capital: \" &amp; \"\"\"\" &amp; Fields!DesConta.Value  &amp; \"\"\"\"");
					break;
				case "CodRecDesp":
					stb.Append("\"Totais no código de receita/despesa: \" &amp; \"\"\"\" &amp; Fields!CodRecDesp.Value &amp; \"\"\"\"");
					break;
				case "DesMovimentacao":
					stb.Append("\"Totais na receita/despesa: \" &amp; \"\"\"\" &amp; Fields!DesMovimentacao.Value  &amp; \"\"\"\"");
					break;
				case "CodCentroCusto":
					stb.Append("\"Totais no código de centro de custo/lucro: \" &amp; IIF(Len(Trim(Fields!CodCentroCusto.Value)) > 0, \"\"\"\" &amp; Fields!CodCentroCusto.Value  &amp; \"\"\"\", \" sem informação de centro de custo/lucro\")");
					break;
				case "DesCentroDeCusto":
					stb.Append("\"Totais no centro de custo/lucro: \" &amp; IIF(Len(Trim(Fields!DesCentroDeCusto.Value)) > 0, \"\"\"\" &amp; Fields!DesCentroDeCusto.Value  &amp; \"\"\"\", \" sem informação de centro de custo/lucro\")");
					break;
				case "DesCliente":
					stb.Append("\"Totais no cliente: \" &amp; IIF(Len(Trim(Fields!DesCliente.Value)) > 0, \"\"\"\" &amp; Fields!DesCliente.Value  &amp; \"\"\"\", \" sem informação de cliente\")");
					break;
				case "DesFornecedor":
					stb.Append("\"Totais no fornecedor: \" &amp; IIF(Len(Trim(Fields!DesFornecedor.Value)) > 0, \"\"\"\" &amp; Fields!DesFornecedor.Value  &amp; \"\"\"\", \" sem informação de fornecedor\")");
					break;
				case "Documento":
					stb.Append("\"Totais no documento: \" &amp; IIF(Len(Trim(Fields!Documento.Value)) > 0, \"\"\"\" &amp; Fields!Documento.Value  &amp; \"\"\"\", \" sem informação de documento\")");
					break;
				case "Historico":
					stb.Append("\"Totais no histórico: \" &amp; \"\"\"\" &amp; Fields!Historico.Value  &amp; \"\"\"\"");
					break;
				case "Valor":
					stb.Append("\"Totais no valor: \" &amp; \"\"\"\" &amp; FormatCurrency(Fields!Valor.Value,2) &amp; \"\"\"\"");
					break;
				case "IdLogin":
					stb.Append("\"Totais no login de usuário: \" &amp; \"\"\"\" &amp; Fields!IdLogin.Value  &amp; \"\"\"\"");
					break;
				case "DesUsuario":
					stb.Append("\"Totais no usuário: \" &amp; \"\"\"\" &amp; Fields!DesUsuario.Value  &amp; \"\"\"\"");
					break;
			}

			// Label row finished; it goes first in the list returned.
			ConteudoLinha = stb.ToString();

			XmlElement tablixRow = CreateNewRow(AlturaLinhaGrupo);

			var cell = (tablixRow.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			// Named ft plus the field name.
			AddGroupFooterCellContents(cell, @"ft" + group.Field.FieldName , ConteudoLinha);

			lstRet.Add(tablixRow);

			stb = new StringBuilder();
			// The second row starts the same way. Each aggregate piece below ends with the " | "
			// joiner, which the cut further down removes from the last piece.
			stb.Append("=\"" + espacos + "\" &amp; ");

			//Agora as Somas
			if (group.TypesOfAggregation[(int)AggregationTypes.Sum])
			{
				// Same aggregate order and formatting as the grand total, but evaluated in the
				// group's scope.
				stb.Append("\"Soma: \" &amp; FormatCurrency(Sum(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
			}
			if (group.TypesOfAggregation[(int)AggregationTypes.Avg])
			{
				stb.Append("\"Média: \" &amp; FormatCurrency(Avg(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
			}

			if (group.TypesOfAggregation[(int)AggregationTypes.Count])
			{
				stb.Append("\"Contagem: \" &amp; Count(Fields!Valor.Value) &amp; \" | \" &amp; ");
			}
			if (group.TypesOfAggregation[(int)AggregationTypes.DistinctCount])
			{
				stb.Append("\"Contagem de distintos: \" &amp; CountDistinct(Fields!Valor.Value) &amp; \" | \" &amp; ");
			}
			if (group.TypesOfAggregation[(int)AggregationTypes.Max])
			{
				stb.Append("\"Máximo: \" &amp; FormatCurrency(Max(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
			}
			if (group.TypesOfAggregation[(int)AggregationTypes.Min])
			{
				stb.Append("\"Mínimo: \" &amp; FormatCurrency(Min(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
			}
			if (group.TypesOfAggregation[(int)AggregationTypes.StDev])
			{
				stb.Append("\"Desvio padrão: \" &amp; FormatNumber(StDev(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
			}
			if (group.TypesOfAggregation[(int)AggregationTypes.Var])
			{
				stb.Append("\"Variança: \" &amp; FormatNumber(Var(Fields!Valor.Value),2) &amp; \" | \" &amp; ");
			}


			ConteudoLinha = stb.ToString();

			// Requires at least one aggregation flag. With none, LastIndexOf returns -1 and
			// Substring throws; AddGroupFooterDataRows avoids this by calling here only when some
			// flag is true. With Avg and Max on, the row evaluates to the indent followed by
			// "Média: ... | Máximo: ...".
			ConteudoLinha = ConteudoLinha.Substring(0, ConteudoLinha.LastIndexOf(@" &amp; "" | "" &amp; "));

			tablixRow = CreateNewRow(AlturaLinhaGrupo);

			cell = (tablixRow.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			// Named ft1 plus the field name.
			AddGroupFooterCellContents(cell, @"ft1" + group.Field.FieldName, ConteudoLinha);

			lstRet.Add(tablixRow);

			// Always two rows; AddGroupFooterDataRows records this count plus the separator.
			return (lstRet);
		}

		/// <summary>
		/// Appends, outermost group first, each group's header row followed by a group separator.
		/// These are the two leaf members that AddGroupHierarchy places before the nested content
		/// of each group.
		/// </summary>
		private void AddGroupHeaderDataRows(XmlElement tablixRows)
		{
			for (int i = 0; i < ReportDef.Groups.Count; i++)
			{
				var group = ReportDef.Groups[i];

				if (!ReportDef.ResumeRpt)
				{
					tablixRows.AppendChild(CriaLinhaDeInicioDeGrupo(group));
					// Header rows add their height here; the separator adds its own height inside
					// AddGroupSeparatorRow.
					fAlturaTablixMain+=fAlturaLinhaGrupo;
				}

				AddGroupSeparatorRow(tablixRows);
			}
		}

		/// <summary>
		/// Appends group footers innermost first, so each group's closing rows follow everything
		/// nested inside it.
		/// </summary>
		private void AddGroupFooterDataRows(XmlElement tablixRows)
		{
			for (int i = ReportDef.Groups.Count - 1; i >= 0; i--)
			{
				var group = ReportDef.Groups[i];

				// Count(o => o) counts the true flags. Any true flag selects the two total rows;
				// none selects the single closing row.
				if (group.TypesOfAggregation.Count(o=> o) > 0)
				{
					List<XmlElement> lstLinhasTotais = CriaLinhasDeTotaisDeGrupo(group);
					for (int l = 0; l < lstLinhasTotais.Count; l++)
					{
						// Each total row adds the group row height.
						tablixRows.AppendChild(lstLinhasTotais[l]);
						fAlturaTablixMain+=fAlturaLinhaGrupo;
					}
					
					AddGroupSeparatorRow(tablixRows);

					// Records 3 rows (two total rows plus the separator), in the same
					// innermost-first order as the rows themselves.
					LinhasDeTotaisPorGrupo.Add(lstLinhasTotais.Count +1);//mais um por causa do separador
				}
				else
				{
					tablixRows.AppendChild(CriaLinhaDeFinalDeGrupoSemTotais(group));
					fAlturaTablixMain+=fAlturaLinhaGrupo;
					AddGroupSeparatorRow(tablixRows);
					// Closing row plus separator.
					LinhasDeTotaisPorGrupo.Add(2);

				}
			}
		}
		
		/// <summary>
		/// Writes a column title cell: bold 8pt centred text in the title colours, with a solid
		/// border on every side. The CellContents is built as text and assigned through InnerXml,
		/// so content and txtBoxName must already be XML-escaped, and the name must be unique in
		/// the report. A ColSpan element is written only when colspan exceeds 1.
		/// </summary>
		private void AddDataTitleCellContents(XmlElement cell, string txtBoxName, string content, int colspan)
		{
			// Colours pass through ToLower().Replace("#ff", "#"), which drops a leading opaque
			// alpha byte: "#FF1F4E79" becomes "#1f4e79", and named colours are only lower-cased.
			// When the helper reports content as blank, an empty Value element is written.
			var cellContents = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
  <Textbox Name=""" + txtBoxName + @""">
    <CanGrow>true</CanGrow>
    <KeepTogether>true</KeepTogether>
    <Paragraphs>
      <Paragraph>
        <TextRuns>
          <TextRun>
" + (MineRex.Util.IsNullOrBlank(content) ? @"            <Value />" : @"            <Value>" + content + @"</Value>") + @"
            <Style>
              <FontSize>8pt</FontSize>
              <FontWeight>Bold</FontWeight>
              <Color>" + ReportDef.FieldTitleFGColor.ToLower().Replace("#ff", "#") + @"</Color>
            </Style>
          </TextRun>
        </TextRuns>
        <Style>
          <TextAlign>Center</TextAlign>
        </Style>
      </Paragraph>
    </Paragraphs>
    <Style>
      <Border>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </Border>
      <TopBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </TopBorder>
      <BottomBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </BottomBorder>
      <LeftBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </LeftBorder>
      <RightBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </RightBorder>
      <BackgroundColor>" + ReportDef.FieldTitleBGColor.ToLower().Replace("#ff", "#") + @"</BackgroundColor>
      <VerticalAlign>Middle</VerticalAlign>
      <PaddingLeft>2pt</PaddingLeft>
      <PaddingRight>2pt</PaddingRight>
      <PaddingTop>2pt</PaddingTop>
      <PaddingBottom>2pt</PaddingBottom>
    </Style>
  </Textbox>
" + (colspan > 1 ? @"  <ColSpan>"+colspan.ToString()+@"</ColSpan>
" : "") + @"</CellContents>
";

			// Setting InnerXml parses the text and replaces whatever the cell held. The xmlns on
			// CellContents keeps the parsed elements in the RDL namespace.
			cell.InnerXml = cellContents;
		}

		/// <summary>
		/// Writes a data cell: 8pt text in the data colours, aligned by txtAlignment, with the
		/// border turned off on the top and bottom edges. The escaping, blank-value and ColSpan
		/// rules are the same as for the title cell.
		/// </summary>
		private void AddDataCellContents(XmlElement cell, string txtBoxName, string content, int colspan, string txtAlignment)
		{
			var cellContents = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
  <Textbox Name=""" + txtBoxName + @""">
    <CanGrow>true</CanGrow>
    <KeepTogether>true</KeepTogether>
    <Paragraphs>
      <Paragraph>
        <TextRuns>
          <TextRun>
" + (MineRex.Util.IsNullOrBlank(content) ? @"            <Value />" : @"            <Value>" + content + @"</Value>") + @"
            <Style>
              <Color>" + ReportDef.FieldDataFGColor.ToLower().Replace("#ff", "#") + @"</Color>
              <FontSize>8pt</FontSize>
            </Style>
          </TextRun>
        </TextRuns>
        <Style>
          <TextAlign>" + txtAlignment + @"</TextAlign>
        </Style>
      </Paragraph>
    </Paragraphs>
    <Style>
      <Border>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </Border>
      <TopBorder>
        <Style>None</Style>
      </TopBorder>
      <BottomBorder>
        <Style>None</Style>
      </BottomBorder>
      <BackgroundColor>" + ReportDef.FieldDataBGColor.ToLower().Replace("#ff", "#") + @"</BackgroundColor>
      <PaddingLeft>2pt</PaddingLeft>
      <PaddingRight>2pt</PaddingRight>
      <PaddingTop>2pt</PaddingTop>
      <PaddingBottom>2pt</PaddingBottom>
    </Style>
  </Textbox>
" + (colspan > 1 ? @"  <ColSpan>" + colspan.ToString() + @"</ColSpan>
" : "") + @"</CellContents>
";

			cell.InnerXml = cellContents;
		}

		/// <summary>
		/// Writes a group header cell: semi-bold, left-aligned text indented 20pt, in the group
		/// colours with borders on all sides. It always spans all NumeroColunas columns. The
		/// content is an RDL expression inserted as given, so it must already be XML-escaped.
		/// </summary>
		private void AddGroupHeaderCellContents(XmlElement cell, string txtBoxName, string content)
		{
			var cellContents = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
  <Textbox Name=""" + txtBoxName + @""">
    <CanGrow>true</CanGrow>
    <KeepTogether>true</KeepTogether>
    <Paragraphs>
      <Paragraph>
        <TextRuns>
          <TextRun>
            <Value>" + content + @"</Value>
            <Style>
              <FontWeight>SemiBold</FontWeight>
              <Color>" + ReportDef.GroupTextFGColor.ToLower().Replace("#ff", "#") + @"</Color>
            </Style>
          </TextRun>
        </TextRuns>
        <Style>
          <TextAlign>Left</TextAlign>
        </Style>
      </Paragraph>
    </Paragraphs>
    <Style>
      <Border>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </Border>
      <TopBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </TopBorder>
      <BottomBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </BottomBorder>
      <LeftBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </LeftBorder>
      <RightBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </RightBorder>
      <BackgroundColor>" + ReportDef.GroupTextBGColor.ToLower().Replace("#ff", "#") + @"</BackgroundColor>
      <VerticalAlign>Middle</VerticalAlign>
      <PaddingLeft>20pt</PaddingLeft>
      <PaddingRight>2pt</PaddingRight>
      <PaddingTop>2pt</PaddingTop>
      <PaddingBottom>2pt</PaddingBottom>
    </Style>
  </Textbox>
  <ColSpan>" + NumeroColunas.ToString()  + @"</ColSpan>
</CellContents>
";

			// Replaces the cell's children with the parsed CellContents.
			cell.InnerXml = cellContents;
		}

		/// <summary>
		/// Same as the header cell except that the paragraph has no alignment set. It serves group
		/// footers, group total rows and the grand total row.
		/// </summary>
		private void AddGroupFooterCellContents(XmlElement cell, string txtBoxName, string content)
		{
			var cellContents = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
  <Textbox Name=""" + txtBoxName + @""">
    <CanGrow>true</CanGrow>
    <KeepTogether>true</KeepTogether>
    <Paragraphs>
      <Paragraph>
        <TextRuns>
          <TextRun>
            <Value>" + content + @"</Value>
            <Style>
              <FontWeight>SemiBold</FontWeight>
              <Color>" + ReportDef.GroupTextFGColor.ToLower().Replace("#ff", "#") + @"</Color>
            </Style>
          </TextRun>
        </TextRuns>
        <Style />
      </Paragraph>
    </Paragraphs>
    <Style>
      <Border>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </Border>
      <TopBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </TopBorder>
      <BottomBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </BottomBorder>
      <LeftBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </LeftBorder>
      <RightBorder>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
        <Style>Solid</Style>
      </RightBorder>
      <BackgroundColor>" + ReportDef.GroupTextBGColor.ToLower().Replace("#ff", "#") + @"</BackgroundColor>
      <VerticalAlign>Middle</VerticalAlign>
      <PaddingLeft>20pt</PaddingLeft>
      <PaddingRight>2pt</PaddingRight>
      <PaddingTop>2pt</PaddingTop>
      <PaddingBottom>2pt</PaddingBottom>
    </Style>
  </Textbox>
  <ColSpan>" + NumeroColunas.ToString() + @"</ColSpan>
</CellContents>
";

			cell.InnerXml = cellContents;
		}

		/// <summary>
		/// Appends a full-width 0.1in empty row with only top and bottom borders and a white
		/// background. It is used after each group header and after each group footer block.
		/// </summary>
		private void AddGroupSeparatorRow(XmlElement rows)
		{
			// The counter and height are updated before the row is built, so the first separator
			// is named txtSeparator1.
			SeparatorCount++;
			fAlturaTablixMain+=fAlturaGroupSep;

			// The single content cell spans all columns, so the other cells of the row stay empty.
			XmlElement groupSeparatorRow = CreateNewRow(AlturaGroupSep);
			var cell = (groupSeparatorRow.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			cell.InnerXml = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
<Textbox Name=""txtSeparator" + SeparatorCount.ToString() + @"""" + @">
   <CanGrow>true</CanGrow>
   <KeepTogether>true</KeepTogether>
   <Paragraphs>
      <Paragraph>
          <TextRuns>
           <TextRun>
              <Value />
                <Style>
                   <FontWeight>SemiBold</FontWeight>
               </Style>
           </TextRun>
           </TextRuns>
          <Style />
      </Paragraph>
   </Paragraphs>
   <Style>
     <Border>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
       <Style>Solid</Style>
     </Border>
     <TopBorder>
       <Style>Solid</Style>
     </TopBorder>
     <BottomBorder>
       <Style>Solid</Style>
     </BottomBorder>
     <LeftBorder>
       <Style>None</Style>
     </LeftBorder>
     <RightBorder>
       <Style>None</Style>
     </RightBorder>
     <BackgroundColor>White</BackgroundColor>
     <PaddingLeft>2pt</PaddingLeft>
     <PaddingRight>2pt</PaddingRight>
     <PaddingTop>2pt</PaddingTop>
     <PaddingBottom>2pt</PaddingBottom>
   </Style>
</Textbox>
<ColSpan>" + NumeroColunas.ToString() + @"</ColSpan>
</CellContents>
";

			rows.AppendChild(groupSeparatorRow);
		}

		/// <summary>
		/// The same empty full-width row as the group separator, but at normal row height;
		/// AddDataRows puts one after the detail rows.
		/// </summary>
		private void AddSeparatorRow(XmlElement rows)
		{
			SeparatorCount++;
			// Uses the float matching AlturaLinhaSep so the height total agrees with the written
			// row height.
			fAlturaTablixMain+=fAlturaLinhaSep;

			XmlElement separatorRow = CreateNewRow(AlturaLinhaSep );
			var cell = (separatorRow.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			cell.InnerXml = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
<Textbox Name=""txtSeparator" + SeparatorCount.ToString() + @"""" + @">
   <CanGrow>true</CanGrow>
   <KeepTogether>true</KeepTogether>
   <Paragraphs>
      <Paragraph>
          <TextRuns>
           <TextRun>
              <Value />
                <Style>
                   <FontWeight>SemiBold</FontWeight>
               </Style>
           </TextRun>
           </TextRuns>
          <Style />
      </Paragraph>
   </Paragraphs>
   <Style>
     <Border>
        <Color>" + ReportDef.BorderColor.ToLower().Replace("#ff", "#") + @"</Color>
       <Style>Solid</Style>
     </Border>
     <TopBorder>
       <Style>Solid</Style>
     </TopBorder>
     <BottomBorder>
       <Style>Solid</Style>
     </BottomBorder>
     <LeftBorder>
       <Style>None</Style>
     </LeftBorder>
     <RightBorder>
       <Style>None</Style>
     </RightBorder>
     <BackgroundColor>White</BackgroundColor>
     <PaddingLeft>2pt</PaddingLeft>
     <PaddingRight>2pt</PaddingRight>
     <PaddingTop>2pt</PaddingTop>
     <PaddingBottom>2pt</PaddingBottom>
   </Style>
</Textbox>
<ColSpan>" + NumeroColunas.ToString() + @"</ColSpan>
</CellContents>
";

			rows.AppendChild(separatorRow);
		}

		/// <summary>
		/// Appends the single grand-total row carrying the expression built by AddTablixRows.
		/// rownumber only feeds the textbox name, giving txtGrandTotal1 for the one call made.
		/// </summary>
		private void AddGrandTotalRow(XmlElement tablixRows, int rownumber, string content)
		{
			XmlElement row = CreateNewRow(AlturaLinhaGrupo);
			fAlturaTablixMain+=fAlturaLinhaGrupo;
			var cell = (row.GetElementsByTagName("TablixCells")[0] as XmlElement).FirstChild as XmlElement;
			AddGroupFooterCellContents(cell, "txtGrandTotal" + rownumber.ToString(), content);

			tablixRows.AppendChild(row);
		}

		/// <summary>
		/// Lays out the report fields as pairs of rows, a title row above a data row, with each
		/// pair filled by FillDataRows until every field is placed, and closes the block with a
		/// separator. NumeroLinhasDetalhes ends as twice the number of pairs plus one; three pairs
		/// give 7. ReportDef.Fields must contain at least one field, since the first pair starts
		/// from Fields[0].
		/// </summary>
		private void AddDataRows(XmlElement tablixRows)
		{
			//"B" é de base ou fundamental pois pode ter odd rows...
			List<XmlElement> BaseRows;

			int fieldPos = 0;
			NumeroLinhasDetalhes = 0;

			// FillDataRows sets fieldPos to the index of the first field that did not fit, or to
			// 999 once the last field is placed; 999 ends the loop.
			while (fieldPos < 999)
			{
				BaseRows = new List<XmlElement>();

				// Both rows of the pair are created and counted in the height before any cell is
				// filled.
				XmlElement baseRow = CreateNewRow(AlturaLinhaNormal);
				fAlturaTablixMain+=fAlturaLinhaNormal;
				BaseRows.Add(baseRow);

				baseRow = CreateNewRow(AlturaLinhaNormal);
				fAlturaTablixMain+=fAlturaLinhaNormal;
				BaseRows.Add(baseRow);

				//CREATE DA LINHA //Preencherá NUMCOLUNAS células, de acordo com os campo(s)
				FillDataRows(NumeroLinhasDetalhes, BaseRows, ReportDef.Fields[fieldPos], out fieldPos);
				tablixRows.AppendChild(BaseRows[0]);
				tablixRows.AppendChild(BaseRows[1]);
				
				// Two detail rows per pair.
				NumeroLinhasDetalhes+=2;
			}

			AddSeparatorRow(tablixRows);

			// The separator counts as one more detail row, so the Details member gets a leaf for
			// it too.
			NumeroLinhasDetalhes++;
		}

		/// <summary>
		/// Places fields from fiIni onward, left to right, into the given title/data row pair,
		/// advancing preenchimento (columns used) by each field's colspan. It stops at the first
		/// field that does not fit and returns its index in fieldPos, or 999 when all fields are
		/// placed. It relies on each field's Position equalling its index in ReportDef.Fields.
		/// </summary>
		private void FillDataRows(int numLinha, List<XmlElement> rows, FieldInfo fiIni, out int fieldPos)
		{
			int colspan = 0;
			int preenchimento = 0; //para colunas com larguras diferentes de 1

			// Set when the field after the current one is wider than the columns left. That next
			// field will open the next pair, so the current row has to be closed now.
			bool hasUndone = false;

			//Título da linha
			XmlNodeList cellsHeader = (rows[0].GetElementsByTagName("TablixCells")[0] as XmlElement).GetElementsByTagName("TablixCell");
			//Campos de dados da linha
			XmlNodeList cellsData = (rows[1].GetElementsByTagName("TablixCells")[0] as XmlElement).GetElementsByTagName("TablixCell");

			int restante = 0;

			// Example with 19 columns: Data (3), Valor (3), DesConta (10), Historico (8). Data
			// takes columns 0-2 and Valor 3-5. For DesConta restante is 3 and Historico's 8
			// exceeds it, so DesConta widens to 13 and fills the row. Historico fails the width
			// test and fieldPos returns 3. The next pair puts it at column 0 and pads columns 8-18
			// with one blank cell spanning 11.
			for (int i = fiIni.Position; i < ReportDef.Fields.Count; i++)
			{
				var fi = ReportDef.Fields[i];

				// The field would overrun the grid, so it is left for the next pair.
				if ((fi.LarguraColuna + preenchimento) > NumeroColunas)
				{
					fieldPos = i;
					return;
				}

				// Columns that would remain after this field at its plain width.
				restante = NumeroColunas - (preenchimento + fi.LarguraColuna);

				if (restante > 0)
				{
					// The look-ahead happens only when a next field exists; the last field is
					// handled by the padding branch below.
					if (fi.Position < ReportDef.Fields.Count - 1)
					{
						if (ReportDef.Fields[fi.Position + 1].LarguraColuna > restante)
							hasUndone = true;
					}
				}

				// Cells are addressed by starting column. Cells inside an earlier span are skipped
				// and stay empty.
				XmlElement cellTit = cellsHeader[preenchimento] as XmlElement;
				XmlElement cellData = cellsData[preenchimento] as XmlElement;

				// Each known field writes a fixed caption into the title cell and an expression
				// into the data cell, named tit and txt plus the field name. Codes, dates, the
				// value and the login keep their own width; the descriptive fields may widen.
				switch (fi.FieldName)
				{
					case "Realizado":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Realiz.", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "Data":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Data Vencimento", colspan);
						// Dates print in short date form; Valor prints further down as currency
						// with two decimals.
						AddDataCellContents(cellData, @"txt" + fi.FieldName, @"=FormatDateTime(Fields!" + fi.FieldName + ".Value, DateFormat.ShortDate)", colspan, fi.TextAlignment);
						break;
					case "DataReferencia":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Data Referência", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, @"=FormatDateTime(Fields!" + fi.FieldName + ".Value, DateFormat.ShortDate)", colspan, fi.TextAlignment);
						break;
					case "CodConta":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Cód. Conta", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "DesConta":
						// Descriptive fields absorb up to three leftover columns when the next
						// field cannot fit, which avoids a narrow blank filler. With four or more
						// columns left they keep their width and the filler below covers the gap.
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Conta de Capital", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "CodRecDesp":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Cód. Rec./Desp.", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "DesMovimentacao":
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Receita/Despesa", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "CodCentroCusto":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Cód. Custo/Lucro", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "DesCentroDeCusto":
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Centro de Custo/Lucro", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "DesCliente":
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Cliente", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "DesFornecedor":
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Fornecedor", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "Documento":
						if (hasUndone)
						{
							// Documento absorbs leftover space only when exactly one column would
							// remain.
							if (restante == 1)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Documento", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "Historico":
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Histórico", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "Valor":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Valor", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=FormatCurrency(Fields!" + fi.FieldName + ".Value,2)", colspan, fi.TextAlignment);
						break;
					case "IdLogin":
						colspan = fi.LarguraColuna;
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Login Usuário", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
					case "DesUsuario":
						if (hasUndone)
						{
							if (restante <= 3)
								colspan = restante + fi.LarguraColuna;
							else
								colspan = fi.LarguraColuna;
						}
						else
						{
							colspan = fi.LarguraColuna;
						}
						AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName, @"Usuário", colspan);
						AddDataCellContents(cellData, @"txt" + fi.FieldName, "=Fields!" + fi.FieldName + ".Value", colspan, fi.TextAlignment);
						break;
				}

				// The next field, or a filler, starts right after this span.
				preenchimento +=colspan;

				// When the next field will not fit, the rest of the row is padded with one blank
				// title cell and one blank data cell spanning the remaining columns.
				if ((hasUndone && preenchimento < NumeroColunas))
				{
					// pos is the number of earlier detail rows times NumeroColunas (0, 38, 76 and
					// so on), so filler names differ between pairs even for the same field.
					var pos = numLinha * NumeroColunas;

					cellTit = cellsHeader[preenchimento] as XmlElement;
					cellData = cellsData[preenchimento] as XmlElement;

					AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName + pos.ToString(), @"", NumeroColunas - preenchimento);
					AddDataCellContents(cellData, @"txt" + fi.FieldName + pos.ToString(), @"", NumeroColunas - preenchimento, fi.TextAlignment);
				}
				else if (fi.Position == ReportDef.Fields.Count - 1 && preenchimento < NumeroColunas)
				{
					// After the last field, the rest of the row is padded the same way.
					var pos = numLinha * NumeroColunas;

					cellTit = cellsHeader[preenchimento] as XmlElement;
					cellData = cellsData[preenchimento] as XmlElement;

					AddDataTitleCellContents(cellTit, @"tit" + fi.FieldName + pos.ToString(), @"", NumeroColunas - preenchimento);
					AddDataCellContents(cellData, @"txt" + fi.FieldName + pos.ToString(), @"", NumeroColunas - preenchimento, fi.TextAlignment);
				}
			}

			// All fields placed; 999 stops the loop in AddDataRows.
			fieldPos = 999;
			return;
		}

		/// <summary>
		/// Creates an element in the RDL 2008 namespace within parent's document, appends it as the
		/// last child and returns it. A non-null value is set through InnerText, which escapes
		/// characters such as &amp; and &lt;, unlike the InnerXml used for cell contents.
		/// </summary>
		public XmlElement AddElement(XmlElement parent, string name, string value)
		{
			XmlElement elem = parent.OwnerDocument.CreateElement(name, "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
			parent.AppendChild(elem);
			if (value != null)
			{
				elem.InnerText = value;
			}
			return elem;
		}
		#region Hierarchies

		/// <summary>
		/// Adds one leaf TablixMember per column, matching the NumeroColunas columns and cells.
		/// </summary>
		private void AddColumnHierarchy()
		{
			var colMembers = (TablixMain.GetElementsByTagName("TablixColumnHierarchy")[0] as XmlElement).GetElementsByTagName("TablixMembers")[0] as XmlElement;

			for (int i = 0; i < NumeroColunas; i++)
			{
				AddElement(colMembers, "TablixMember", null);
			}
		}

		/// <summary>
		/// Builds the row hierarchy so its leaf members match, one-to-one and in order, the rows
		/// AddTablixRows appended. With a grand total, everything sits inside a GrandTotal member.
		/// Its children are the first group's member (or the details) followed by one leaf for the
		/// grand-total row.
		/// </summary>
		private void AddRowHierarchy()
		{
			XmlElement rowMember, groupMember, groupExpressions;
			var rowMembers = (TablixMain.GetElementsByTagName("TablixRowHierarchy")[0] as XmlElement).GetElementsByTagName("TablixMembers")[0] as XmlElement;

			if (ReportDef.ShowGrandTotal)
			{
				rowMember = AddElement(rowMembers, "TablixMember", null);
				groupMember = AddElement(rowMember, "Group", null);
				// GroupExpression =True gives every dataset row the same key, so there is a single
				// group instance and the grand-total aggregates cover the whole dataset.
				groupMember.Attributes.Append(Document.CreateAttribute("Name")).Value = "GrandTotal";
				groupExpressions = AddElement(groupMember, "GroupExpressions", null);
				AddElement(groupExpressions, "GroupExpression", "=True");
				// From here on, new members go inside the GrandTotal member.
				rowMembers = AddElement(rowMember, "TablixMembers", null);

				if (ReportDef.Groups.Count > 0)
				{
					AddGroupHierarchy(rowMembers, ReportDef.Groups[0]);
				}
				else
				{
					//No groups
					if (!ReportDef.ResumeRpt)
					{
						AddGroupDetails(rowMembers);
					}
				}



				// Leaf for the grand-total row, which AddTablixRows appends last.
				rowMember = AddElement(rowMembers, "TablixMember", null);
				return;
			}


			//Não mostra GrandTotal
			if (ReportDef.Groups.Count > 0)
			{
				// Without a grand total, the first group's member is the top level, and inner
				// groups are added by recursion.
				AddGroupHierarchy(rowMembers, ReportDef.Groups[0]);
				return;
			}

			//Sem grupos
			if (!ReportDef.ResumeRpt)
			{
				// With no groups and no grand total, the details member is the whole hierarchy.
				// With ResumeRpt set nothing is added, matching the empty row list.
				AddGroupDetails(rowMembers);
			}
		}

		/// <summary>
		/// Adds the member for group gi and, recursively, for every inner group. The member's
		/// children mirror the body rows: two leaves for the header row and its separator (when
		/// ResumeRpt is false), then the next group's member or the details, then one leaf per
		/// footer row. Position is used as the group's index in ReportDef.Groups.
		/// </summary>
		private void AddGroupHierarchy(XmlElement membs, GroupInfo gi)
		{
			XmlElement memb, groupMember;
			XmlElement rowMember = null;
			
			memb = membs;

			rowMember = AddElement(memb, "TablixMember", null);
			groupMember = AddElement(rowMember, "Group", null);
			groupMember.Attributes.Append(Document.CreateAttribute("Name")).Value = gi.GroupName;
			XmlElement groupExpressions = AddElement(groupMember, "GroupExpressions", null);
			// The group and sort expressions both use the group field, so group instances print in
			// that field's order.
			AddElement(groupExpressions, "GroupExpression", "=Fields!" + gi.Field.FieldName + ".Value");



			XmlElement sortExps = AddElement(rowMember, "SortExpressions", null);
			XmlElement sortExp = AddElement(sortExps, "SortExpression", null);
			AddElement(sortExp, "Value", "=Fields!" + gi.Field.FieldName + ".Value");

			// The direction comes from a sort field with the same name. Without one, or with any
			// other direction, no Direction element is written, and RDL then sorts ascending.
			var sortField = ReportDef.SortFields.FirstOrDefault(o => o.FieldName == gi.Field.FieldName);
			if (sortField != null)
			{
				if (sortField.SortDirection == SortDirections.Descending)
					AddElement(sortExp, "Direction", "Descending");
			}
			
			// Children go into this member's own TablixMembers.
			memb = AddElement(rowMember, "TablixMembers", null);


			//Antes do grupo vem dois membros das linhas de header
			if (!ReportDef.ResumeRpt)
			{
				// Leaves for the group header row and the group separator that follows it.
				rowMember = AddElement(memb, "TablixMember", null);
				rowMember = AddElement(memb, "TablixMember", null);
			}

			//Agora os dados ou grupo subsequente, se for o caso

			if (ReportDef.Groups.Count - 1 > gi.Position)
			{
				// Inner groups nest inside the outer group's members.
				AddGroupHierarchy(memb, ReportDef.Groups[gi.Position + 1]);
			}
			else
			{
				if (!ReportDef.ResumeRpt)
				{
					// Only the innermost group holds the detail rows.
					AddGroupDetails(memb);
				}
			}

			//Agora os totais pós grupo
			//Quanto mais subgrupos existirem, mais linhas haverá nos que contem-nos.
			for(int i = LinhasDeTotaisPorGrupo[LinhasDeTotaisPorGrupo.Count - 1 - gi.Position]; i > 0; i--)
			{
					// One leaf per footer row of this group, read from LinhasDeTotaisPorGrupo at
					// Count - 1 - Position because that list is stored innermost first. With
					// groups at Positions 0 and 1, group 0 reads the last entry and group 1 the
					// first.
					rowMember = AddElement(memb, "TablixMember", null);
			}//fim dos totais de grupo
			
			return;
		}

		/// <summary>
		/// Adds the Details member, a group with no expression that repeats once per dataset row,
		/// sorted by the report's sort fields. It gets NumeroLinhasDetalhes leaf members, covering
		/// the title/data pairs and the closing separator.
		/// </summary>
		private void AddGroupDetails(XmlElement membs)
		{
			XmlElement groupMember;

			XmlElement rowMember = AddElement(membs, "TablixMember", null);
			groupMember = AddElement(rowMember, "Group", null);
			groupMember.Attributes.Append(Document.CreateAttribute("Name")).Value = "Details";
				
			// Sort expressions are written only when sort fields exist, in list order, each
			// ascending unless marked Descending.
			if (ReportDef.SortFields.Count > 0)
			{
				XmlElement sortExps = AddElement(rowMember, "SortExpressions", null);

				XmlElement sortExp;

				for (int i = 0; i < ReportDef.SortFields.Count; i++)
				{
					var sortField = ReportDef.SortFields[i];
					sortExp = AddElement(sortExps, "SortExpression", null);
					AddElement(sortExp, "Value", "=Fields!" + sortField.FieldName + ".Value");

					if (sortField.SortDirection == SortDirections.Descending)
						AddElement(sortExp, "Direction", "Descending");
				}
			}
				
			var detailMembers = AddElement(rowMember, "TablixMembers", null);

			// Every leaf here repeats with each dataset row, so each record prints its own title
			// and data row pairs followed by the separator.
			for (int x = 0; x < NumeroLinhasDetalhes; x++)
			{
				AddElement(detailMembers, "TablixMember", null);
			}

			return;
		}
		#endregion
		
		/// <summary>
		/// Formats with five decimals in the current culture, turns a comma decimal separator into
		/// the dot RDL sizes need, then appends the unit. For example, 6.35f with "cm" gives
		/// "6.35000cm" even where the culture writes 6,35000. The pattern has no grouping, so only
		/// the decimal comma is replaced.
		/// </summary>
		private string FormatNumber(float value, string unit)// "in", "cm")
		{
			return string.Format("{0:0.00000}", value).Replace(",", ".") + unit;
		}
		
		/// <summary>
		/// Appends a TablixCell with an empty, unstyled textbox named EmptyCell followed by the
		/// next counter value, and returns that cell.
		/// </summary>
		private XmlElement AddEmptyCell(XmlElement tabLixCells)
		{
			emptyCellsCounter++;

			var tabLixCell = AddElement(tabLixCells, "TablixCell", null);

			var cellContents = @"<CellContents xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
  <Textbox Name=""EmptyCell" + emptyCellsCounter.ToString() + @""">
    <CanGrow>true</CanGrow>
    <KeepTogether>true</KeepTogether>
    <Paragraphs>
      <Paragraph>
        <TextRuns>
          <TextRun>
            <Value />
            <Style />
          </TextRun>
        </TextRuns>
        <Style />
      </Paragraph>
    </Paragraphs>
  </Textbox>
</CellContents>
";

			// The cell is appended before its contents are parsed into it.
			tabLixCell.InnerXml = cellContents;
			return tabLixCell;
		}


		/// <summary>
		/// Walks the element and all its descendants, moving each element with an empty namespace
		/// into the RDL 2008 namespace while keeping its local name. Elements already in a
		/// namespace, and all attributes, are left unchanged.
		/// </summary>
		public static void AddNamespace(XElement report)
		{
			XNamespace ns = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
			foreach (var element in report.DescendantsAndSelf())
			{
				if (element.Name != null)
				{
					if (element.Name.NamespaceName == string.Empty)
					{
						element.Name = ns + element.Name.LocalName;
					}
				}
			}
		}

		/// <summary>
		/// Returns a complete RDL 2008 report as text, with the parts BuildBody fills left empty.
		/// It holds a local DataSet-based source, the LancamentosDS fields that the Fields!...Value
		/// expressions above refer to, and a CompanyInfoDS used by the page header. Its Body has a
		/// single Tablix named TablixMain bound to LancamentosDS, and that Tablix has empty
		/// TablixColumns, TablixRows and hierarchy member lists.
		/// </summary>
		public static string BuildTemplate()
		{
			// The page header shows the logo and company from CompanyInfoDS, the ReportTitle
			// parameter, and the reference and due date ranges, each blank when its parameter is
			// Nothing. The warning textbox is hidden when HasWarnings is false and on every page
			// after the first. The footer prints the generation date, time and the UserName
			// parameter on a 29.7cm by 21cm page.
			return @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns:rd=""http://schemas.microsoft.com/SQLServer/reporting/reportdesigner"" xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"">
  <DataSources>
    <DataSource Name=""CashPrevRepGenLib"">
      <ConnectionProperties>
        <DataProvider>System.Data.DataSet</DataProvider>
        <ConnectString>/* Local Connection */</ConnectString>
      </ConnectionProperties>
      <rd:DataSourceID>070cff27-c489-4f57-ad4c-9d9fc27760da</rd:DataSourceID>
    </DataSource>
  </DataSources>
  <DataSets>
    <DataSet Name=""LancamentosDS"">
      <Fields>
        <Field Name=""CodCentroCusto"">
          <DataField>CodCentroCusto</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""CodConta"">
          <DataField>CodConta</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""CodRecDesp"">
          <DataField>CodRecDesp</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""Data"">
          <DataField>Data</DataField>
          <rd:TypeName>System.DateTime</rd:TypeName>
        </Field>
        <Field Name=""DataId"">
          <DataField>DataId</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""DataReferencia"">
          <DataField>DataReferencia</DataField>
          <rd:TypeName>System.DateTime</rd:TypeName>
        </Field>
        <Field Name=""DesCentroDeCusto"">
          <DataField>DesCentroDeCusto</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""DesCliente"">
          <DataField>DesCliente</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""DesConta"">
          <DataField>DesConta</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""DesFornecedor"">
          <DataField>DesFornecedor</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""DesMovimentacao"">
          <DataField>DesMovimentacao</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""DesUsuario"">
          <DataField>DesUsuario</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""Documento"">
          <DataField>Documento</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""Historico"">
          <DataField>Historico</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""Id"">
          <DataField>Id</DataField>
          <rd:TypeName>System.Int32</rd:TypeName>
        </Field>
        <Field Name=""IdLogin"">
          <DataField>IdLogin</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""IdParceiroComl"">
          <DataField>IdParceiroComl</DataField>
          <rd:TypeName>System.Int32</rd:TypeName>
        </Field>
        <Field Name=""IdUsuario"">
          <DataField>IdUsuario</DataField>
          <rd:TypeName>System.Int32</rd:TypeName>
        </Field>
        <Field Name=""Realizado"">
          <DataField>Realizado</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""Valor"">
          <DataField>Valor</DataField>
          <rd:TypeName>System.Decimal</rd:TypeName>
        </Field>
      </Fields>
      <Query>
        <DataSourceName>CashPrevRepGenLib</DataSourceName>
        <CommandText>/* Local Query */</CommandText>
      </Query>
      <rd:DataSetInfo>
        <rd:DataSetName>CashPrevRepGenLib</rd:DataSetName>
        <rd:TableName>Lancamento</rd:TableName>
        <rd:ObjectDataSourceType>CashPrevRepGenLib.Lancamento, CashRLib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null</rd:ObjectDataSourceType>
      </rd:DataSetInfo>
    </DataSet>
    <DataSet Name=""CompanyInfoDS"">
      <Fields>
        <Field Name=""Company"">
          <DataField>Company</DataField>
          <rd:TypeName>System.String</rd:TypeName>
        </Field>
        <Field Name=""ImageData"">
          <DataField>ImageData</DataField>
          <rd:TypeName>System.Byte[]</rd:TypeName>
        </Field>
      </Fields>
      <Query>
        <DataSourceName>CashPrevRepGenLib</DataSourceName>
        <CommandText>/* Local Query */</CommandText>
      </Query>
      <rd:DataSetInfo>
        <rd:DataSetName>CashPrevRepGenLib</rd:DataSetName>
        <rd:TableName>CompanyInfoRpt</rd:TableName>
        <rd:ObjectDataSourceType>CashPrevRepGenLib.CompanyInfoRpt, CashRLib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null</rd:ObjectDataSourceType>
      </rd:DataSetInfo>
    </DataSet>
  </DataSets>
  <Body>
    <ReportItems>
      <Tablix Name=""TablixMain"">
        <TablixBody>
          <TablixColumns/>
          <TablixRows/>
        </TablixBody>
        <TablixColumnHierarchy>
          <TablixMembers/>
        </TablixColumnHierarchy>
        <TablixRowHierarchy>
          <TablixMembers/>
        </TablixRowHierarchy>
        <KeepTogether>true</KeepTogether>
        <DataSetName>LancamentosDS</DataSetName>
        <Top>0.05cm</Top>
        <Width>24.83284cm</Width>
        <Style>
          <Border>
            <Color>DimGray</Color>
            <Style>Solid</Style>
          </Border>
          <TopBorder>
            <Color>Black</Color>
          </TopBorder>
          <BottomBorder>
            <Color>Black</Color>
          </BottomBorder>
          <LeftBorder>
            <Color>Black</Color>
          </LeftBorder>
          <RightBorder>
            <Color>Black</Color>
          </RightBorder>
          <FontSize>8pt</FontSize>
          <VerticalAlign>Middle</VerticalAlign>
        </Style>
      </Tablix>
    </ReportItems>
    <Style />
  </Body>
  <ReportParameters>
    <ReportParameter Name=""ReportTitle"">
      <DataType>String</DataType>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
    <ReportParameter Name=""DataIni"">
      <DataType>DateTime</DataType>
      <Nullable>true</Nullable>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
    <ReportParameter Name=""DataFim"">
      <DataType>DateTime</DataType>
      <Nullable>true</Nullable>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
    <ReportParameter Name=""RefDataIni"">
      <DataType>DateTime</DataType>
      <Nullable>true</Nullable>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
    <ReportParameter Name=""RefDataFim"">
      <DataType>DateTime</DataType>
      <Nullable>true</Nullable>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
    <ReportParameter Name=""HasWarnings"">
      <DataType>Boolean</DataType>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
    <ReportParameter Name=""UserName"">
      <DataType>String</DataType>
      <Prompt>ReportParameter1</Prompt>
    </ReportParameter>
  </ReportParameters>
  <Width>25.93028cm</Width>
  <Page>
    <PageHeader>
      <Height>3.683cm</Height>
      <PrintOnFirstPage>true</PrintOnFirstPage>
      <PrintOnLastPage>true</PrintOnLastPage>
      <ReportItems>
        <Image Name=""imgLogo"">
          <Source>Database</Source>
          <Value>=First(Fields!ImageData.Value, ""CompanyInfoDS"")</Value>
          <MIMEType>image/bmp</MIMEType>
          <Sizing>FitProportional</Sizing>
          <Top>0.22525cm</Top>
          <Height>2.73698cm</Height>
          <Width>2.79964cm</Width>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
          </Style>
        </Image>
        <Textbox Name=""txtCompany"">
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=First(Fields!Company.Value, ""CompanyInfoDS"")</Value>
                  <Style>
                    <FontFamily>Verdana</FontFamily>
                    <FontSize>12pt</FontSize>
                    <FontWeight>SemiBold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <Top>0.1427cm</Top>
          <Left>3.07833cm</Left>
          <Height>0.67056cm</Height>
          <Width>20.55517cm</Width>
          <ZIndex>1</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtNumPag"">
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=Globals!PageNumber &amp; ""/"" &amp; Globals!TotalPages</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style>
                <TextAlign>Right</TextAlign>
              </Style>
            </Paragraph>
          </Paragraphs>
          <Top>0.2062cm</Top>
          <Left>23.65114cm</Left>
          <Height>0.6cm</Height>
          <Width>2.27914cm</Width>
          <ZIndex>2</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtReportTitle"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=Parameters!ReportTitle.Value</Value>
                  <Style>
                    <FontSize>12pt</FontSize>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <Top>0.96522cm</Top>
          <Left>3.11008cm</Left>
          <Height>0.6cm</Height>
          <Width>20.55517cm</Width>
          <ZIndex>3</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""lblPHRefDataIni"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>Data inicial de referência:</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <rd:DefaultName>Textbox46</rd:DefaultName>
          <Top>1.81063cm</Top>
          <Left>3.11398cm</Left>
          <Height>0.63866cm</Height>
          <Width>5.02796cm</Width>
          <ZIndex>4</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtPHRefDataIni"">
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=IIF(Parameters!RefDataIni.Value &lt;&gt; Nothing, FormatDateTime(Parameters!RefDataIni.Value, DateFormat.ShortDate), """")</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style>
                <TextAlign>Right</TextAlign>
              </Style>
            </Paragraph>
          </Paragraphs>
          <Top>1.81063cm</Top>
          <Left>8.30067cm</Left>
          <Height>0.63866cm</Height>
          <Width>2.3497cm</Width>
          <ZIndex>5</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""lblPHRefDataFim"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>Data final de referência: </Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <rd:DefaultName>Textbox16</rd:DefaultName>
          <Top>1.81063cm</Top>
          <Left>11.31711cm</Left>
          <Height>0.55399cm</Height>
          <Width>4.46794cm</Width>
          <ZIndex>6</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtPHRefDataFim"">
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=IIF(Parameters!RefDataFim.Value &lt;&gt; Nothing, FormatDateTime(Parameters!RefDataFim.Value, DateFormat.ShortDate), """")</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style>
                <TextAlign>Right</TextAlign>
              </Style>
            </Paragraph>
          </Paragraphs>
          <Top>1.81063cm</Top>
          <Left>16.07079cm</Left>
          <Height>0.63866cm</Height>
          <Width>2.72852cm</Width>
          <ZIndex>7</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""lblPHDataIni"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>Data inicial de vencimento: </Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <rd:DefaultName>Textbox18</rd:DefaultName>
          <Top>2.48104cm</Top>
          <Left>3.11398cm</Left>
          <Height>0.63866cm</Height>
          <Width>5.02796cm</Width>
          <ZIndex>8</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtPHDataIni"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=IIF(Parameters!DataIni.Value &lt;&gt; Nothing, FormatDateTime(Parameters!DataIni.Value, DateFormat.ShortDate), """")</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style>
                <TextAlign>Right</TextAlign>
              </Style>
            </Paragraph>
          </Paragraphs>
          <rd:DefaultName>DataIni</rd:DefaultName>
          <Top>2.48104cm</Top>
          <Left>8.30067cm</Left>
          <Height>0.63866cm</Height>
          <Width>2.3497cm</Width>
          <ZIndex>9</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""lblPHDataFim"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>Data final de vencimento:</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <rd:DefaultName>Textbox20</rd:DefaultName>
          <Top>2.48104cm</Top>
          <Left>11.31711cm</Left>
          <Height>0.63866cm</Height>
          <Width>4.46794cm</Width>
          <ZIndex>10</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtPHDataFim"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=IIF(Parameters!DataFim.Value &lt;&gt; Nothing, FormatDateTime(Parameters!DataFim.Value, DateFormat.ShortDate), """")</Value>
                  <Style>
                    <FontWeight>Bold</FontWeight>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style>
                <TextAlign>Right</TextAlign>
              </Style>
            </Paragraph>
          </Paragraphs>
          <rd:DefaultName>DataFim</rd:DefaultName>
          <Top>2.48104cm</Top>
          <Left>16.07079cm</Left>
          <Height>0.63866cm</Height>
          <Width>2.72852cm</Width>
          <ZIndex>11</ZIndex>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
        <Textbox Name=""txtWarning"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>Atenção: os dados deste relatório restringe-se às permissões de acesso do usuário que o gerou e pode estar incompleto já que não é um administrador.</Value>
                  <Style>
                    <Color>Maroon</Color>
                  </Style>
                </TextRun>
              </TextRuns>
              <Style>
                <TextAlign>Center</TextAlign>
              </Style>
            </Paragraph>
          </Paragraphs>
          <Top>3.11326cm</Top>
          <Height>0.43568cm</Height>
          <Width>25.67144cm</Width>
          <ZIndex>12</ZIndex>
          <Visibility>
            <Hidden>=Parameters!HasWarnings.Value = False OR  Globals!PageNumber&gt;1</Hidden>
          </Visibility>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <VerticalAlign>Top</VerticalAlign>
          </Style>
        </Textbox>
      </ReportItems>
      <Style>
        <Border>
          <Style>None</Style>
        </Border>
      </Style>
    </PageHeader>
    <PageFooter>
      <Height>0.53293cm</Height>
      <PrintOnFirstPage>true</PrintOnFirstPage>
      <PrintOnLastPage>true</PrintOnLastPage>
      <ReportItems>
        <Textbox Name=""TxtPageFooter"">
          <CanGrow>true</CanGrow>
          <KeepTogether>true</KeepTogether>
          <Paragraphs>
            <Paragraph>
              <TextRuns>
                <TextRun>
                  <Value>=""Data e hora de geração: "" &amp; FormatDateTime(Today(), DateFormat.ShortDate) &amp; "" ""  &amp; FormatDateTime(Now(), DateFormat.ShortTime) &amp; "" Usuário: "" &amp; Parameters!UserName.Value</Value>
                  <Style />
                </TextRun>
              </TextRuns>
              <Style />
            </Paragraph>
          </Paragraphs>
          <Left>0.3302cm</Left>
          <Height>0.53293cm</Height>
          <Width>13.82417cm</Width>
          <Style>
            <Border>
              <Style>None</Style>
            </Border>
            <PaddingLeft>2pt</PaddingLeft>
            <PaddingRight>2pt</PaddingRight>
            <PaddingTop>2pt</PaddingTop>
            <PaddingBottom>2pt</PaddingBottom>
          </Style>
        </Textbox>
      </ReportItems>
      <Style>
        <Border>
          <Style>None</Style>
        </Border>
      </Style>
    </PageFooter>
    <PageHeight>21cm</PageHeight>
    <PageWidth>29.7cm</PageWidth>
    <LeftMargin>2cm</LeftMargin>
    <RightMargin>1.5cm</RightMargin>
    <TopMargin>1.5cm</TopMargin>
    <BottomMargin>1.5cm</BottomMargin>
    <ColumnSpacing>0.13cm</ColumnSpacing>
    <Style />
  </Page>
  <ConsumeContainerWhitespace>true</ConsumeContainerWhitespace>
  <rd:ReportID>716be01e-885e-4505-8c68-0a00b09d4b8d</rd:ReportID>
  <rd:ReportUnitType>Cm</rd:ReportUnitType>
</Report>";
		}
	}
}
