/*
 * Enumerations used across the report generator for colour slots, sort direction, aggregation
 * functions, row kinds, person kinds and account kinds. Description attributes attach display text
 * to members, which can be read by reflection through DescriptionAttribute.
 */
using System.ComponentModel;

namespace CashPrevRepGenLib
{
    //***************************************
    public enum ReportColors
    {
        /// <summary>
        /// The explicit zero start numbers the colours 0 through 7 in declared order.
        /// </summary>
        RptBorderColor = 0,
        RptSeparatorsColor,
        RptFieldTitleFGColor,
        RptFieldTitleBGColor,
        RptFieldDataFGColor,
        RptFieldDataBGColor,
        RptGroupTextFGColor,
        RptGroupTextBGColor
    }
    //***************************************
    public enum SortDirections
    {
        /// <summary>
        /// Ascending is 0, so a default-initialized value means ascending.
        /// </summary>
        [Description("Ascendente")]
        Ascending = 0,
        [Description("Descendente")]
        Descending
    }
    //***************************************
    public enum AggregationTypes
    {
        /// <summary>
        /// With no explicit values, Sum is 0 and Var is 7, so reordering members changes their
        /// numbers.
        /// </summary>
        [Description("Soma")]
        Sum,
        [Description("Média")]
        Avg,
        [Description("Contagem")]
        Count,
        [Description("Contagem de distintos")]
        DistinctCount,
        [Description("Valor máximo")]
        Max,
        [Description("Valor mínimo")]
        Min,
        [Description("Desvio padrão")]
        StDev,
        [Description("Variança")]
        Var
    }
    //***************************************
    public enum RowTypes
    {
        DataTitleRow,
        DataRow,
        GroupHeader,
        GroupFooter,
        Separator

    }
    //***************************************
    public enum PersonType
    {
        /// <summary>
        /// Numbering starts at 1, so Natural is 2 and a default zero matches no member.
        /// </summary>
        [Description("Jurídica")]
        Legal = 1,
        [Description("Física")]
        Natural,
   }
    //***************************************
    public enum AccountTypes
    {
        Patrimonio,
        RecDesp,
        CustoLucro,
        Cliente,
        Fornecedor,
        Contrato
    }
   

}
