/*
 * Widget exposing its view model plus stand-alone, last-widget and compact-details display flags.
 */
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Interfaces 
{
    public interface IWidget
    {
        IWidgetViewModel ViewModel { get; }
        bool IsStandAlone { get; set; }
        bool IsLastWidget { get; set; }
        bool ShowDetailsInCompactMode { get; }
    }
}
