/*
 * Positions a text decoration line can take, underline (0) through baseline.
 */
namespace Lantedor.Mobile.Maps.Xml
{
	public enum TextDecorationLocation
	{
		Underline = 0,
		OverLine,
		Strikethrough,
		Baseline
	}
}
