/*
 * Maps a hit type to the icon string shown for it, by picking an Icons value and calling GetIcon
 * on it.
 */
using System;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Enums;

namespace Lantedor.Mobile.AutoVu.Converters
{
	public class HitTypeToIconConverter : ValueConverter<HitType, string>
	{
		#region ValueConverter overrides
		public override string Convert(HitType hitType)
		{
			Icons icon;

			switch (hitType)
			{
				case HitType.Hotlist:
					icon = Icons.AlarmHotlist;
					break;
				case HitType.Overtime:
					icon = Icons.Overtime;
					break;
				case HitType.Permit:
					icon = Icons.Permit;
					break;
				case HitType.SharedPermit:
					icon = Icons.PermitSharedRestriction;
					break;
				// Unlisted hit types fall back to the hotlist icon, the same as Hotlist itself, so
				// every input gets an icon.
				default:
					icon = Icons.AlarmHotlist;
					break;
			}

			return icon.GetIcon();
		}

		#endregion
	}
}
