/*
 * Holds the criteria of a plate search (hit rules, hit types, selected LPR units, report type and
 * plate text) as bindable properties set through SetProperty. Copy takes a snapshot of another
 * filter's values, copying its lists. Equals compares the filters field by field and compares
 * lists in order. A filter just copied from another therefore equals it until one of them changes.
 */
using Lantedor.Mobile.Core.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.AutoVu.Data
{
	public class PlateFilter : Bindable, IEquatable<PlateFilter>
	{
		#region Members

		/// <summary>
		/// Shared default holding all four hit types. Each instance copies it with ToList, so
		/// editing one filter's list leaves the default and other filters untouched.
		/// </summary>
		protected static IList<HitType> HitTypesDefaultValue = new List<HitType>
		{
			HitType.Hotlist,
			HitType.Overtime,
			HitType.Permit,
			HitType.SharedPermit
		};

		private IList<Guid> _hitRules = new List<Guid>();

		private IList<HitType> _hitTypes = HitTypesDefaultValue.ToList();

		private IList<Guid> _selectedLprUnits = new List<Guid>();

		private PlateReportType _plateReportType;

		private string _queriedPlate = string.Empty;

		#endregion Members

		#region Members properties

		public IList<Guid> HitRules
		{
			get
			{
				return _hitRules;
			}
			set
			{
				SetProperty(ref _hitRules, value, nameof(HitRules));
			}
		}

		public IList<HitType> HitTypes
		{
			get
			{
				return _hitTypes;
			}
			set
			{
				SetProperty(ref _hitTypes, value, nameof(HitTypes));
			}
		}

		public IList<Guid> SelectedLprUnits
		{
			get
			{
				return _selectedLprUnits;
			}
			set
			{
				SetProperty(ref _selectedLprUnits, value, nameof(SelectedLprUnits));
			}
		}

		public PlateReportType PlateReportType
		{
			get
			{
				return _plateReportType;
			}
			set
			{
				SetProperty(ref _plateReportType, value, nameof(PlateReportType));
			}
		}

		public string QueriedPlate
		{
			get
			{
				// Clone on a string returns that same instance, so this yields the stored text.
				return (string)_queriedPlate.Clone();
			}
			set
			{
				SetProperty(ref _queriedPlate, value, nameof(QueriedPlate));
			}
		}

		#endregion Members properties

		#region Methods

		/// <summary>
		/// Lists are copied with ToList, so later edits to either filter's lists stay independent,
		/// and a null list in the source stays null. Each assignment goes through its property
		/// setter.
		/// </summary>
		public void Copy(PlateFilter otherFilters)
		{
			HitRules = otherFilters.HitRules?.ToList();
			HitTypes = otherFilters.HitTypes?.ToList();
			SelectedLprUnits = otherFilters.SelectedLprUnits?.ToList();
			PlateReportType = otherFilters.PlateReportType;
			QueriedPlate = otherFilters.QueriedPlate;
		}

		#endregion Methods

		#region Equality

		public bool Equals(PlateFilter otherFilters)
		{
			if (otherFilters == null)
				return false;

			// String.Equals(string) compares by ordinal, so case and culture differences count as
			// a mismatch.
			if (!QueriedPlate.Equals(otherFilters.QueriedPlate))
				return false;

			if (!PlateReportType.Equals(otherFilters.PlateReportType))
				return false;

			var lprUnitsGuids = otherFilters.SelectedLprUnits;
			// Two null lists count as equal; one null list and one non-null list do not.
			if (SelectedLprUnits != null || lprUnitsGuids != null)
			{
				if (SelectedLprUnits == null || lprUnitsGuids == null)
					return false;

				// SequenceEqual is order-sensitive: the lists {A, B} and {B, A} are not equal.
				if (!SelectedLprUnits.SequenceEqual(lprUnitsGuids))
					return false;
			}

			var hitRules = otherFilters.HitRules;
			if (HitRules != null || hitRules != null)
			{
				if (HitRules == null || hitRules == null)
					return false;

				if (!HitRules.SequenceEqual(hitRules))
					return false;
			}

			var hitTypes = otherFilters.HitTypes;
			if (HitTypes != null || hitTypes != null)
			{
				if (HitTypes == null || hitTypes == null)
					return false;

				if (!HitTypes.SequenceEqual(hitTypes))
					return false;
			}

			return true;
		}
		#endregion Equality
	}
}
