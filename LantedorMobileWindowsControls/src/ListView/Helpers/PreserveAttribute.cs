/*
 * Attribute for fields, properties, methods and classes that carries two flags and is itself
 * tagged with Preserve, with AllMembers set.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls.ListView.Helpers
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class), Preserve(AllMembers = true)]
    public sealed class PreserveAttribute : Attribute
    {

        public bool AllMembers;

        public bool Conditional;
    }
}
