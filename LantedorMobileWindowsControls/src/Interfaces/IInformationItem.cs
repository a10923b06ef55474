/*
 * String name and value pair that can be compared for equality with other items.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls.Interfaces
{
    public interface IInformationItem : IEquatable<IInformationItem>
    {
        string DisplayName { get; }
        string Value { get; }
    }
}
