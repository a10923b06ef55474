/*
 * Builds in code the item template for external module actions on the map page. Each item is a
 * white font-glyph icon in a framed view, with its tap command, command parameter and visibility
 * bound to the action. Resources are looked up on the page first, then application-wide.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;

namespace Lantedor.Mobile.Maps.Pages.Views {

    public partial class MapPage : ExtendedContentPage {

        #region Templates

        private DataTemplate LoadDataTemplate() {
          // The factory runs once per generated item, so each item gets its own icon and bindings
          // against its own action.
          return new DataTemplate( (
          )=>
          {
            var icon = new FontImageSource {
                FontFamily = "GenFont",
                Size = 22,
                Color = Color.White
            };
            icon.SetBinding(FontImageSource.GlyphProperty,
                new Binding(nameof(IExternalModuleAction.Icon), converter: (IValueConverter)FindResource("EnumToIconConverter")));

            var control= new ExtendedContentView() {
                ControlTemplate = (ControlTemplate)FindResource("IosIconFrame"),
                Content = new Image() {
                    Margin = 0,
                    Source = icon
                }
            };
            control.SetBinding(TapGesture.CommandProperty, nameof(IExternalModuleAction.Command));
            // The parameter binds to the page proxy's Data, not to the item, so every action
            // receives the same shared page data.
            control.SetBinding(TapGesture.CommandParameterProperty,
                new Binding("Data", source: FindResource("PageContextProxy")));
            // A disabled action is hidden rather than greyed out.
            control.SetBinding(VisualElement.IsVisibleProperty, nameof(IExternalModuleAction.IsEnable));
            return  control;
          });
        }

        /// <summary>
        /// A key in the page's own resources shadows the same key in the application's. When
        /// neither has it the result is null, which the casts above accept.
        /// </summary>
        private object FindResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }

        #endregion

    }
}
