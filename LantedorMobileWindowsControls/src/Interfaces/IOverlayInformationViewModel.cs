/*
 * View model for an overlay that can be shown or hidden and filled with a list of information
 * items.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Windows.Controls.Interfaces
{
    public interface IOverlayInformationViewModel
        : IViewModel
    {
        bool IsVisible { get; set; }

        void SetInformations(IList<IInformationItem> informations);
    }
}
