using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration used to specify the days of the week.
    /// </summary>
    public class DaysType
    {
        /// <summary>
        /// Never active.
        /// </summary>
        public const string Never = "Never";
        /// <summary>
        /// Active on Monday.
        /// </summary>
        public const string Monday = "Monday";
        /// <summary>
        /// Active on Tuesday.
        /// </summary>
        public const string Tuesday = "Tuesday";
        /// <summary>
        /// Active on Wednesday.
        /// </summary>
        public const string Wednesday = "Wednesday";
        /// <summary>
        /// Active on Thusday.
        /// </summary>
        public const string Thusday = "Thusday";
        /// <summary>
        /// Active on Friday.
        /// </summary>
        public const string Friday = "Friday";
        /// <summary>
        /// Active on Saturday.
        /// </summary>
        public const string Saturday = "Saturday";
        /// <summary>
        /// Active on Sunday.
        /// </summary>
        public const string Sunday = "Sunday";
        /// <summary>
        /// Active every weekday (From Monday to Friday).
        /// </summary>
        public const string Weekdays = "Weekdays";
        /// <summary>
        /// Active every Saturday and Sunday.
        /// </summary>
        public const string Weekend = "Weekend";
        /// <summary>
        /// Always active.
        /// </summary>
        public const string Always = "Always";

        /// <summary>
        /// Must match the constants exactly, including the "Thusday" spelling, or a value that a
        /// constant produced will no longer be found here. Weekdays, Weekend, Always and Never are
        /// separate entries, not combinations of single days, so nothing here expands Weekdays into
        /// Monday to Friday.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Never", "Monday", "Tuesday", "Wednesday", "Thusday", "Friday", "Saturday", "Sunday", "Weekdays", "Weekend", "Always" };
    }
}
