/*
 * Fluent builder whose Title and converter methods return the builder for chaining.
 * SelectFromWithInitialSelection returns IValidValueSelectionService, whose Run methods yield the
 * result. Converter T and list T are separate type parameters.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Core.Converter;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IValueSelectionService
    {
        IValueSelectionService Title(string title);
        IValueSelectionService UseIconConverter<T>(ValueConverter<T, string> iconConverter);
        IValueSelectionService UseDisplayNameConverter<T>(ValueConverter<T, string> displayNameConverter);
        IValidValueSelectionService SelectFromWithInitialSelection<T>(IList<T> possibleFilters, object initialSelection);
    }
}
