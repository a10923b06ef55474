using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    /// <inheritdoc />
    /// <summary>
    ///     Define content page that should blend nicely with parent app context
    /// </summary>
    public class ModalContentPage : ExtendedContentPage
    {
        /// <inheritdoc />
        /// <summary>
        ///     Makes the content fully visible OnAppearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Restores full opacity, which the fade below leaves at zero when the page is shown
            // again.
            Opacity = 1;
        }

        /// <inheritdoc />
        /// <summary>
        ///     Makes the content fade out OnDisAppearing
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
            // The 300 ms fade is not awaited, so leaving the page is never held up by the
            // animation.
            this.FadeTo(0, 300).FireAndForget();
        }
    }
}
