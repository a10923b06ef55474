namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// How a datum field is shown: as text, or as an image, link, text to copy, entity, sound
    /// or barcode.
    /// </summary>
    public enum FieldType
    {
        Text,
        Image,
        Link,
        Clipboard,
        Entity,
        Sound,
        Barcode
    }
}
