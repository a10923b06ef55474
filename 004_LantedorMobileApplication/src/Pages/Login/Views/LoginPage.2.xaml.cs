using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Login.Views
{
	public partial class LoginPage : ModalContentPage
	{
	}
}
