/*
 * Cache key with a Name, comparable to other keys through IEquatable<ICacheKey>.
 */
using System;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ICacheKey : IEquatable<ICacheKey>
    {
        string Name { get; }
    }
}
