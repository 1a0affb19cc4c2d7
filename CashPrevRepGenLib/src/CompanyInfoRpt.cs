/*
 * Plain data holder for a company name and raw image bytes. Both properties start out null.
 */
#region Usings

using System.Windows.Controls;
#endregion

namespace CashPrevRepGenLib
{
    public class CompanyInfoRpt
    {
        public CompanyInfoRpt()
        {}

        public string Company { get; set; }
        public byte[] ImageData { get; set; }
    }
}
