#region Usings

using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace Lantedor.Mobile.Video.Pages.Views
{
   /// <summary>
   ///    Add bookmark page.
   /// </summary>
   /// <seealso cref="OverlayPopupPage" />
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class AddBookmarkPage
   {
      #region Constructors

      /// <summary>
      ///    Initializes a new instance of the
      ///    <see cref="Lantedor.Mobile.Video.Pages.Views.AddBookmarkPage" /> class.
      /// </summary>
      public AddBookmarkPage()
      {
         // Loads the XAML, which autowires the view model and resolves the _messageEntry reference
         // used by the autofocus behavior; nothing may touch the entry or bindings before this.
         InitializeComponent();
      }

      #endregion
   }
}
