/*
 * One step of a breadcrumb trail, holding an id, a display name and whether it is the final step;
 * each setter raises change notification so bound views update when the trail changes.
 */
using System;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public class BreadcrumbItem : Bindable
    {
        private Guid _id;
        private string _name;
        private bool _isLast;


        public Guid Id { get => _id; set => SetProperty(ref _id, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public bool IsLast { get => _isLast; set => SetProperty(ref _isLast, value); }

        public BreadcrumbItem(Guid id, string name, bool isLast = false)
        {
            Id = id;
            Name = name;
            IsLast = isLast;
        }
    }
}
