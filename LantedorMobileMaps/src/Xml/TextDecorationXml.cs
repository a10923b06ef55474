/*
 * Holds a text decoration location, which defaults to Underline when constructed.
 */
namespace Lantedor.Mobile.Maps.Xml
{
    public sealed class TextDecorationXml
    {
        public TextDecorationLocation Location { get; set; }


        public TextDecorationXml()
        {
            Location = TextDecorationLocation.Underline;
        }

    }

}
