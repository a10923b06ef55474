/*
 * Holds map filter choices as bindable properties, with value equality and copying between
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Interfaces.Data
{
    public class MapPageFilter : Bindable, IEquatable<MapPageFilter>
    {
        private List<string> _selectedEntityTypes;
        private bool _showOfflineUsers;

        public List<string> SelectedEntityTypes
        {
            get => _selectedEntityTypes;
            set => SetProperty(ref _selectedEntityTypes, value);
        }
        public bool ShowOfflineUsers
        {
            get => _showOfflineUsers;
            set => SetProperty(ref _showOfflineUsers, value);
        }

        public bool Equals(MapPageFilter other)
        {
            if (other == null)
                return false;

            if (ShowOfflineUsers != other.ShowOfflineUsers)
                return false;

            var otherList = other.SelectedEntityTypes;
            // Two null lists count as equal, and one null list makes them differ. Otherwise order
            // matters, so [A,B] and [B,A] are unequal.
            if ((SelectedEntityTypes != null) || (otherList != null))
            {
                if (SelectedEntityTypes == null || otherList == null)
                    return false;

                if (!SelectedEntityTypes.SequenceEqual(otherList))
                    return false;
            }

            return true;
        }

        public void Copy(MapPageFilter other)
        {
            // ToList copies the list, so later edits to the source list don't change this filter.
            // A null source list stays null.
            SelectedEntityTypes = other.SelectedEntityTypes?.ToList();
            ShowOfflineUsers = other.ShowOfflineUsers;
        }
    }
}
