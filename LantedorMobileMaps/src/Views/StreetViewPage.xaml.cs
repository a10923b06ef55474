  /*
   * Street view page code-behind; the constructor only loads the XAML-defined layout.
   */
  using Lantedor.Mobile.UI.Core.Components;
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;

  namespace Lantedor.Mobile.Maps.Views
  {
    public partial class StreetViewPage : ExtendedContentPage
    {
        public StreetViewPage()
        {
            InitializeComponent();
        }
    }
  }
