/*
 * Re-declares Source as covariant T, hiding the object-typed member, so implementers supply both.
 */
namespace Lantedor.Mobile.Interfaces.Maps
{
    public interface ISourceMapObject<out T> : ISourceMapObject
    {
        new T Source { get; }
    }
}
