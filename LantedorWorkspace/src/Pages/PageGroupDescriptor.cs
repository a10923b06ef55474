using System;
using Lantedor.Enums;

namespace Lantedor.Workspace.Pages
{
    /// <summary>
    /// A group of pages in a context; it opens no page of its own.
    /// </summary>
    public sealed class PageGroupDescriptor : PageDescriptor, IPageGroup
    {
        private readonly Guid _uniqueId;
        private readonly string _title;
        private readonly int _priority;

        public PageGroupDescriptor(Guid uniqueId, Guid context, string title, Icons image, int priority) : base(context)
        {
            _uniqueId = uniqueId;
            _title = title;
            _priority = priority;
            Image = image;
        }

        public override Guid UniqueId => _uniqueId;

        public override string Title => _title;

        public override Type PageType => null;

        public override int Priority => _priority;
    }
}
