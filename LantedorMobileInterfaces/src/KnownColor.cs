/*
 * Named colours as eight-digit hex strings in alpha-red-green-blue order; each begins with ff,
 * meaning fully opaque.
 */
namespace Lantedor.Mobile.Interfaces
{
    public sealed class KnownColor
    {
        public const string Red = "#ffff0000";
        public const string DarkGreen = "#ff009e0f";
        public const string Green = "#ff32cd32";
        public const string LightGreen = "#ffbfdab8";
        public const string Yellow = "#ffffff00";
        public const string Gray = "#ff808080";
    }
}
