/*
 * Shared compile-time constants, currently a single comment length limit.
 */
namespace Lantedor.Mobile.MissionControl.Data
{
    public static class Constants
    {
        public const int MAX_COMMENT_LENGTH = 1024;
    }
}
