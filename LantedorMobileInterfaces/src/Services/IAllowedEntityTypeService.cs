/*
 * Takes a list of entity type names and returns another list of type name strings.
 */
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IAllowedEntityTypeService
    {
        IList<string> RetrieveFrom(IList<string> entityTypes);
    }
}
