/*
 * Works as a fluent builder. Title, the two converters and SelectFromWithInitialSelection store
 * their arguments in fields and return the service. RunWithListResult or RunWithResult then reads
 * those fields, navigates to the value selection page and maps the page's rows back to values. The
 * fields persist, so a later run reuses whatever an earlier call set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Data;
using static Lantedor.Mobile.Interfaces.Pages;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Opens the value selection page with the values given and hands back the user's choice. An
    /// initial selection that is a list of values makes the page a multiple selection.
    /// </summary>
    public class ValueSelectionService : IValidValueSelectionService
    {
        private readonly INavigationService _navigationService;
        private string _title;
        private object _iconConverter;
        private object _displayNameConverter;
        private IEnumerable _possibleValues;
        private object _initialSelection;

        public ValueSelectionService(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public IValueSelectionService Title(string title)
        {
            _title = title;
            return this;
        }

        /// <summary>
        /// The converter is kept untyped. Convert uses it only when the run's T matches the
        /// converter's own type argument.
        /// </summary>
        public IValueSelectionService UseIconConverter<T>(ValueConverter<T, string> iconConverter)
        {
            _iconConverter = iconConverter;
            return this;
        }

        public IValueSelectionService UseDisplayNameConverter<T>(ValueConverter<T, string> displayNameConverter)
        {
            _displayNameConverter = displayNameConverter;
            return this;
        }

        public IValidValueSelectionService SelectFromWithInitialSelection<T>(IList<T> possibleFilters, object initialSelection)
        {
            _possibleValues = possibleFilters;
            _initialSelection = initialSelection;
            return this;
        }

        public async Task<T> RunWithResult<T>()
        {
            var selection = await RunWithListResult<T>();
            // Single-value form: the first chosen value, or default when the list is null.
            return selection != null ? selection.FirstOrDefault() : default;
        }

        /// <summary>
        /// Cancelling a single selection hands back the initial selection; cancelling a multiple
        /// selection hands back null.
        /// </summary>
        public async Task<IList<T>> RunWithListResult<T>()
        {
            // Duplicates are removed, and items is built in the same order, so items[index] below
            // belongs to values[index].
            var values = _possibleValues.Cast<T>().Distinct().ToList();
            // A sequence of T is taken as is, a single T becomes a one-element array, and anything
            // else selects nothing. For example, with T int, an initial 3 gives [3] and a single
            // selection, while a List<int> {1, 3} gives a multiple selection.
            var initialSelection = _initialSelection as IEnumerable<T> ?? (_initialSelection is T initial ? new[] { initial } : new T[0]);
            var items = values.Select(value => new ValueSelectionItem(Convert(_displayNameConverter, value) ?? value?.ToString(), initialSelection.Contains(value))
            {
                Icon = Convert(_iconConverter, value)
            }).ToList<IValueSelection>();

            var multiSelection = _initialSelection is IEnumerable<T>;
            var parameters = new ValueSelection.Parameters(items) { MultiSelection = multiSelection, Title = _title };
            var result = (await _navigationService.NavigateAsyncWithResult<IList<IValueSelection>>(ValueSelection.Id, parameters)).Result;

            if (result == null)
            {
                return multiSelection ? null : initialSelection.ToList();
            }
            return values.Where((value, index) => items[index].IsSelected).ToList();
        }

        /// <summary>
        /// A missing or differently typed converter yields null. The display name then falls back
        /// to ToString, and the icon stays null.
        /// </summary>
        private static string Convert<T>(object converter, T value)
        {
            return converter is ValueConverter<T, string> typedConverter ? typedConverter.Convert(value) : null;
        }
    }
}
