using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Entities.FluentSearch
{
    /// <summary>
    /// A search of entities, written by its configurator on the context of each search.
    /// </summary>
    public class SearchQuery
    {
        public Action<SearchContext> FluentSearchContextConfigurator { get; set; }

        /// <summary>
        /// A copy whose configurator can be replaced without changing this query.
        /// </summary>
        public SearchQuery Clone() => (SearchQuery)MemberwiseClone();
    }

    /// <summary>
    /// What one search asks: each value once or all of them, and the where clause.
    /// </summary>
    public class SearchContext
    {
        public bool DistinctValues { get; private set; }

        public SearchClause Where { get; } = new SearchClause();

        public SearchContext AssignDistinctValues(bool distinctValues)
        {
            DistinctValues = distinctValues;
            return this;
        }

        public SearchClause WhereClause() => Where;
    }

    /// <summary>
    /// Terms joined with Or: sub-clauses and conditions on a property. An empty clause holds for
    /// every entity.
    /// </summary>
    public class SearchClause
    {
        public IList<object> Terms { get; } = new List<object>();

        public SearchClause Or(Action<SearchClause> clause)
        {
            var subClause = new SearchClause();
            clause(subClause);
            Terms.Add(subClause);
            return this;
        }

        public SearchClause Or(Func<SearchClause, SearchProperty> condition)
        {
            Terms.Add(condition(this));
            return this;
        }

        /// <summary>
        /// A sub-expression, its own terms joined with Or.
        /// </summary>
        public SearchClause Expression(Action<SearchClause> expression) => Or(expression);

        public SearchProperty Property(string name) => new SearchProperty(name);
    }

    /// <summary>
    /// A condition on one property of the entity: its text holds the given text.
    /// </summary>
    public class SearchProperty
    {
        public SearchProperty(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsText { get; private set; }

        public string ContainedText { get; private set; }

        public SearchProperty Text()
        {
            IsText = true;
            return this;
        }

        public SearchProperty Contain(string text)
        {
            ContainedText = text;
            return this;
        }
    }
}
