/*
 * Turns hit types into localized rule names and back. The untyped Convert accepts a HitType, its
 * integer value or its member name, and passes each to the typed overloads. All of them end in the
 * HitType switch, which reads names from ResourcesProvider. ConvertBack compares a display string
 * against the same resource keys.
 */
using System;
using System.Globalization;
using System.Text;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;

namespace Lantedor.Mobile.AutoVu.Converters
{
	public class HitTypeToStringConverter : ValueConverter<HitType, string>
	{
		#region IValueConverter

		/// <summary>
		/// Declared with new, so it hides the base method instead of overriding it, and it applies
		/// only when called through this type.
		/// </summary>
		public new object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is HitType hitType)
				return Convert(hitType);

			if (value is int hitTypeInt)
				return Convert(hitTypeInt);

			if (value is string hitTypeText)
				return Convert(hitTypeText);

			// Any other value, including null, gives null.
			return null;
		}

		public string Convert(int hitType)
		{
			// IsDefined rejects integers that match no named HitType member, giving null instead
			// of casting to an unnamed value.
			if( Enum.IsDefined( typeof( HitType ), hitType ) )
				return Convert( ( HitType )hitType );

			return null;
		}

		public string Convert(string hitType)
		{
			// TryParse here is case-sensitive and also accepts numeric text, so "99" parses even
			// when it is not defined, and the switch then returns an empty string.
			if ( Enum.TryParse( hitType, out HitType hitTypeEnum ) )
				return Convert( hitTypeEnum );

			return null;
		}


		#endregion

		#region ValueConverter overrides

		public override HitType ConvertBack(string hitType)
		{
			if (hitType == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_HOTLIST_RULE"))
			{
				return HitType.Hotlist;
			}

			if (hitType == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_OVERTIME_RULE"))
			{
				return HitType.Overtime;
			}

			if (hitType == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERMIT"))
			{
				return HitType.Permit;
			}

			if (hitType == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_PERMIT_RESTRICTION_RULE"))
			{
				return HitType.SharedPermit;
			}

			// Text that matches no resource string, including null, maps to Hotlist.
			return HitType.Hotlist;
		}

		public override string Convert(HitType hitType)
		{
			// Starts empty, so a hit type with no case returns an empty string, not null.
			var answer = "";
			switch (hitType)
			{
				case HitType.Hotlist:
					answer = ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_HOTLIST_RULE");
					break;
				case HitType.Overtime:
					answer = ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_OVERTIME_RULE");
					break;
				case HitType.Permit:
					answer = ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERMIT");
					break;
				case HitType.SharedPermit:
					answer = ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_PERMIT_RESTRICTION_RULE");
					break;
			}

			return answer;
		}

		#endregion
	}
}
