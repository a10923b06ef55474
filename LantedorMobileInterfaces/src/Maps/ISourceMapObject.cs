/*
 * Adds a read-only, untyped Source object to provided map objects.
 */
namespace Lantedor.Mobile.Interfaces.Maps
{
    public interface ISourceMapObject : IProvidedMapObject
    {
        object Source { get; }
    }
}
