/*
 * Reports a desired drawer height for a view paired with LPRUnitWidgetViewModel, computing it from
 * that view model's plate data and otherwise using a fixed default.
 */
using System;

using Lantedor.Mobile.AutoVu.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Resources;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Components.Widgets.Views
{
    /// <summary>
    /// Widget for the LPR module which shows the details of the latest detected plate data.
    /// </summary>
    [AttachedViewModel(typeof(LPRUnitWidgetViewModel))]
    public partial class LPRUnitWidget
    {
        public LPRUnitWidget()
        {
            InitializeComponent();
        }

        protected override double GetDesiredHeight(DrawerState state)
        {
            // This default is returned whenever ViewModel is null or is not an
            // LPRUnitWidgetViewModel.
            double height = 170;
            if (ViewModel is LPRUnitWidgetViewModel vm)
            {
                // The converter alone decides the height, so the drawer state passed in has no
                // effect on the result.
                height = Lantedor.Mobile.AutoVu.Converters.LPRUnitHeightConverter.Convert(vm.PlateData);
            }

            return height;
        }
    }
}
