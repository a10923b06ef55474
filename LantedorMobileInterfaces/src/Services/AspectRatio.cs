/*
 * Three aspect ratios, each tagged with matching Description and Text attributes that give its
 * "W:H" label.
 */
using System.ComponentModel;
using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.Interfaces.Services
{
    public enum AspectRatio
    {
        [Description("4:3"), Text("4:3")] Ratio_4_3,
        [Description("16:9"), Text("16:9")] Ratio_16_9,
        [Description("1:1"), Text("1:1")] Ratio_1_1
    }
}
