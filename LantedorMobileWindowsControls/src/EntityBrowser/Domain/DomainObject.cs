using System.Collections.Generic;
using Lantedor.Sdk.Entities.FluentSearch;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Domain
{
    /// <summary>
    /// A set of entities the browser lists, with the query that lists them.
    /// </summary>
    public class DomainObject
    {
        public SearchQuery ActiveQuery { get; set; }
    }

    /// <summary>
    /// A domain searched by text in the properties it names.
    /// </summary>
    public class Domain : DomainObject
    {
        public IList<string> SearchableProperties { get; set; }
    }

    /// <summary>
    /// A domain that lists each value of its query once.
    /// </summary>
    public class DistinctDomain : DomainObject
    {
    }
}
