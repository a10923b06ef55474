using System;
using System.Threading.Tasks;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// How a map object is drawn: its pin's name, icon and colour.
    /// </summary>
    public interface IMapObjectView
    {
        IMapObject MapObject { get; }

        string Name { get; }

        string Description { get; }

        BufferedImage Icon { get; set; }

        Color TintColor { get; }

        /// <summary>
        /// A colour that replaces <see cref="TintColor"/> while set, e.g. for a state.
        /// </summary>
        Color? OverridenTintColor { get; set; }

        /// <summary>
        /// Raised when the view changes and is to be drawn again.
        /// </summary>
        event EventHandler Updated;

        void RequestUpdate();
    }

    /// <summary>
    /// The view of a map object that stands for an entity.
    /// </summary>
    public interface IEntityMapObjectView : IMapObjectView
    {
        Guid EntityId { get; }

        /// <summary>
        /// Fetches the entity the view stands for; the view updates when it arrives.
        /// </summary>
        Task PrefetchEntity();
    }

    /// <summary>
    /// A view drawn as a polygon or a polyline.
    /// </summary>
    public interface IPolygonMapObjectView : IMapObjectView
    {
        Color Background { get; }

        Color BorderColor { get; }

        Thickness BorderThickness { get; }

        bool IsPolyline { get; }

        double Opacity { get; }
    }

    /// <summary>
    /// A view drawn as a text box.
    /// </summary>
    public interface ITextMapObjectView : IMapObjectView
    {
        double Width { get; }
        double Height { get; }
        Color Background { get; }
        Color BorderColor { get; }
        Thickness BorderThickness { get; }
        double Opacity { get; }
        string FontFamily { get; }
        bool FontIsBold { get; }
        bool FontIsItalic { get; }
        bool FontIsUnderline { get; }
        double FontSize { get; }
        Color Foreground { get; }
        string Text { get; }
        string TextAlignment { get; }
        bool IsShadowDisplayed { get; }
    }

    /// <summary>
    /// A view whose pin shows its own image instead of the icon.
    /// </summary>
    public interface IOverrideIconMapObjectView : IMapObjectView
    {
        ImageSource OverridenIcon { get; }
    }

    /// <summary>
    /// A view whose pin can show the initials of its name.
    /// </summary>
    public interface INameAbbreviationSupport
    {
        bool UseNameAbbreviationOnMapPin { get; }

        string NameAbbreviation { get; }
    }
}
