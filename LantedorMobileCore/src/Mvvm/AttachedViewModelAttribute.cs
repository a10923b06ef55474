/*
 * Class-level attribute carrying a view-model Type, fixed at construction and read back through
 * ViewModelType.
 */
using System;

namespace Lantedor.Mobile.Core.Mvvm
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AttachedViewModelAttribute : Attribute
    {
        public Type ViewModelType { get; }

        public AttachedViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }
    }
}
