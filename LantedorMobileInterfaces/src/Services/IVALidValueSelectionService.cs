/*
 * Last step of the value-selection builder; it runs the selection for a single typed result or a
 * typed list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IValidValueSelectionService : IValueSelectionService
    {
        Task<T> RunWithResult<T>();

        Task<IList<T>> RunWithListResult<T>();
    }
}
