namespace WFRptViewer
{
    public interface IReportDataVM
    {
        void InitializationProc(ReportVw o);
    }
}
