/*
 * Code-behind for this theme that loads its paired XAML markup when constructed.
 */
namespace Lantedor.Mobile.Windows.Controls.Themes
{
    public partial class ThemeLight
    {
        public ThemeLight()
        {
            this.InitializeComponent();
        }
    }
}
