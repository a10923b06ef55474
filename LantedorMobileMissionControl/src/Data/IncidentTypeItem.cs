/*
 * Models one node of an incident type tree, which is either a category or a type, with its name,
 * icon, parent and children. ParentId is fixed by the constructor, while Parent and Children are
 * settable so the links can be filled in after construction. Sorting puts categories before types
 * and orders within each group by name.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Data
{
    public class IncidentTypeItem : IComparable
    {
        public Guid Id { get; }
        public string Name { get; }
        public bool IsCategory { get; }
        public Guid? ParentId { get; }
        public IncidentTypeItem Parent { get; set; }
        public Icon Icon { get; }

        /// <summary>
        /// Starts empty, so the shorter constructor never leaves Children null.
        /// </summary>
        public IList<IncidentTypeItem> Children { get; set; } = new List<IncidentTypeItem>();

        public IncidentTypeItem(Guid id, string name, Icon icon, Guid? parentId, bool isCategory)
        {
            Id = id;
            Name = name;
            Icon = icon;
            ParentId = parentId;
            IsCategory = isCategory;
        }

        public IncidentTypeItem(Guid id, string name, Icon icon, Guid? parentId, bool isCategory, IList<IncidentTypeItem> children)
            : this(id, name, icon, parentId, isCategory)
        {
            Children = children;
        }
        /// <summary>
        /// A node with an empty Id is treated as the root.
        /// </summary>
        public bool IsRoot => Id == Guid.Empty;
        public int CompareTo(object obj)
        {
            // The argument must be an IncidentTypeItem; any other type throws.
            IncidentTypeItem item = (IncidentTypeItem)obj;

            if (IsCategory && !item.IsCategory)
            {
                return -1;
            }

            if (!IsCategory && item.IsCategory)
            {
                return 1;
            }

            // For example, the category "Zone" sorts before the type "Alarm", while two types
            // compare by name using the invariant culture.
            return string.Compare(Name, item.Name, StringComparison.InvariantCulture);
        }
    }
}
