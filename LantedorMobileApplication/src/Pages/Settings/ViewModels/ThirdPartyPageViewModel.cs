namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    using Core;
    using Core.Mvvm;
    using Core.Navigation;
    using Core.Services;
    using Resources;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// The third-party notices view model.
    /// </summary>
    public sealed class ThirdPartyPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Holds the notices HTML read from the embedded resource; stays null if the resource is
        /// missing or reading fails.
        /// </summary>
        private HtmlWebViewSource _htmlText;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThirdPartyPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        public ThirdPartyPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = ResourcesProvider.GetString("STR_THIRD_PARTY");
        }

        /// <summary>
        /// Gets or sets the HTML text.
        /// </summary>
        /// <value>
        /// The HTML text.
        /// </value>
        public HtmlWebViewSource HtmlText
        {
            get => _htmlText;
            set => SetProperty(ref _htmlText, value);
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <returns>A Task.</returns>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // Reloads on every navigation to the page, not just once at construction.
            LoadFile();
        }

        private void LoadFile()
        {
            try
            {
                // Gets the application data local file
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ThirdPartyAgreements.html");

                // Reads resource file
                var assembly = typeof(ThirdPartyPageViewModel).GetTypeInfo().Assembly;
                // The manifest resource name must match the embedded file's full name exactly, or
                // null is returned and the else branch runs.
                Stream stream = assembly.GetManifestResourceStream($"Lantedor.Mobile.Application.ThirdPartyAgreements.html");
                
                // If the stream is not null gets the string and declared as htmlCoded string
                if (stream != null)
                {
                    // Disposing the reader also disposes the resource stream.
                    using (var reader = new StreamReader(stream))
                    {
                        //If the file is filled then return the string present in html file
                        string htmlCode = reader.ReadToEnd();
                        HtmlText = new HtmlWebViewSource
                        {
                            Html = htmlCode,
                        };
                    }
                }
                else
                {
                    // Tracking
                    Application.Current.Trace(Constants.Tracing.Information, "Invalid Operation", "The stream is null. Check that the file exists.");
                }
            }
            catch
            {
                // Tracking
                Application.Current.Trace("Error", "GetManifestResourceStream", "Error when trying to get resource stream.");
            }

        }
    }
}
