/*
 * Lists thirteen kinds a search parameter can take, each as a string equal to its own name, plus
 * one list holding them all.
 */
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ExtendedSearchParameterType
    {
        /// <summary>
        /// Order follows the constants, so Values.IndexOf(Bool) is 5; Contains is case-sensitive,
        /// so "bool" is not found.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string>(){ 
            String, 
            Int, 
            Long, 
            Double, 
            DateTime, 
            Bool, 
            DatumType, 
            TimeWindow, 
            RadiusMeters, 
            Frequency, 
            Region, 
            Entity, 
            Categorical 
        };

        public const string String = "String";

        public const string Int = "Int";

        public const string Long = "Long";

        public const string Double = "Double";

        public const string DateTime = "DateTime";

        public const string Bool = "Bool";

        public const string DatumType = "DatumType";

        public const string TimeWindow = "TimeWindow";

        public const string RadiusMeters = "RadiusMeters";

        public const string Frequency = "Frequency";

        public const string Region = "Region";

        public const string Entity = "Entity";

        /// <summary>
        /// A new constant must also be added to Values, or checks against that list will reject it.
        /// </summary>
        public const string Categorical = "Categorical";

    }
}
