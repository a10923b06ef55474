/*
 * Two report kinds, hit and read, each tagged with its label key.
 */
using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.AutoVu
{
    public enum PlateReportType
    {
        [TextAttribute("STE_LABEL_HIT", true)]
        Hit,
        [TextAttribute("STE_LABEL_READ", true)]
        Read
    }
}
