using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using Csla;

namespace MineRex.DataImporter
{
	public enum DataImportStep
	{
		None,
		Configurations,
		Bindings,
		ImportResult
	}

	public enum TextFormat
	{
		[Description("ANSI")]
		ANSI = 1,

		[Description("UNICODE")]
		UNICODE = 2,

		[Description("UNICODE BIG ENDIAN")]
		UNICODE_BIG_ENDIAN = 3,

		[Description("UTF-8")]
		UTF_8 = 4
	}

	public enum TextQualifier
	{
		[Description("Aspas duplas")]
		DoubleQuotes,

		[Description("Nenhum")]
		None
	}

	public enum FieldDelimiter
	{
		[Description("Vírgula")]
		Comma,

		[Description("Ponto e vírgula")]
		Semicolon,

		[Description("Tabulação")]
		Tab,

		[Description("Espaço")]
		Space
	}

	public enum DateFormat
	{
		[Description("Dia, mês, ano")]
		DMA,	// dd, MM, yyyy

		[Description("Dia, ano, mês")]
		DAM,	// dd, yyyy, MM

		[Description("Més, dia, ano")]
		MDA,	// MM, dd, yyyy

		[Description("Mês, ano, dia")]
		MAD,	// MM, yyyy, dd

		[Description("Ano, dia, mês")]
		ADM,	// yyyy, dd, MM

		[Description("Ano, mês, dia")]
		AMD		// yyyy, MM, dd
	}

	public interface IImporterObject
	{
		void ValidateData(DataImportTable data);
		void SaveSpecification(Specification specification);
		void DeleteSpecification(Specification specification);
		Specification LoadSpecification(string specificationtitle);
		List<Specification> ListAllSpecification();

		void Import(DataImportTable data);
		List<string> Errors { get; set; }
		List<string> Warnings { get; set; }
	}

	public interface IValidator
	{
		string Validate(object obj);
	}
}
