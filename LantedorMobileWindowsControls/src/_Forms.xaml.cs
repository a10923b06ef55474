using Xamarin.Forms;
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Lantedor.Mobile.Windows.Controls.Widgets.Views")]
[assembly: XmlnsPrefix("Lantedor.Mobile.Windows.Controls.Widgets.Views", "")]
