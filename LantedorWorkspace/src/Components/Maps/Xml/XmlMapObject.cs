namespace Lantedor.Workspace.Components.Maps.Xml
{
    /// <summary>
    /// The base of the map object descriptions read from a map object's XML data.
    /// </summary>
    public abstract class XmlMapObject
    {
    }
}
