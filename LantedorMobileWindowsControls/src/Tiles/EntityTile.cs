/*
 * Abstract base for tile views. It adds a bindable Stretch property that defaults to AspectFit,
 * next to a plain Aspect property that raises no change notification and cannot be a binding
 * target.
 */
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Workspace.Components.Tiles;
using Xamarin.Forms;
using XF = Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Tiles
{
  public abstract class EntityTile : ExtendedContentView
  {
    public static readonly BindableProperty StretchProperty = BindableProperty.Create(nameof(Stretch), typeof(XF.Aspect), typeof(EntityTile), XF.Aspect.AspectFit);

    public XF.Aspect Stretch
    {
      get { return (XF.Aspect)GetValue(StretchProperty); }
      set { SetValue(StretchProperty, value); }
    }

    public XF.Aspect Aspect { get; set; }
  }
}
