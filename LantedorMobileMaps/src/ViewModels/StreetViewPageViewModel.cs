/*
 * Holds the coordinate for the street view page, taken from StreetView parameters during
 * initialization and exposed through a change-notifying Location property for binding.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Maps.Pages.Pages;
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Maps.ViewModels
{
    public sealed class StreetViewPageViewModel : PageViewModelBase
    {
        private GeoCoordinate _location;
        public GeoCoordinate Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public StreetViewPageViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Other parameter types leave Location at its previous value, null at first.
            if (parameters is StreetView.Parameters pageParameters)
            {
                Location = pageParameters.Location;
            }
        }
    }
}
