/*
 * Flags where AllowAll equals AllowMap combined with Entities, and Default sets none.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    [Flags]
    public enum AllowedSelectionEnum
    {
        Default = 0x00,
        AllowMap = 0x01,
        AllowAll = 0x03,
        Entities = 0x02,
    }
}
