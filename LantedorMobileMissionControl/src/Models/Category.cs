namespace Lantedor.Mobile.MissionControl.Models
{
   using System;

    /// <summary>
    /// Represents a Mission Control category.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class.
        /// </summary>
        /// <param name="id">The category id.</param>
        /// <param name="name">The name.</param>
        /// <param name="iconId">The icon id.</param>
        /// <param name="parentId">The parent id.</param>
        public Category(Guid id, string name, Guid iconId, Guid? parentId)
        {
            // Values are stored as given, without validation; an empty name or icon id is kept as
            // is.
            Id = id;
            Name = name;
            IconId = iconId;
            // A null ParentId marks a top-level category; any other value is the id of the
            // category above it.
            ParentId = parentId;
        }

        /// <summary>
        /// Gets the category id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the icon id.
        /// </summary>
        public Guid IconId { get; }

        /// <summary>
        /// Gets the parent id. ( null if none)
        /// </summary>
        public Guid? ParentId { get; }
    }
}
