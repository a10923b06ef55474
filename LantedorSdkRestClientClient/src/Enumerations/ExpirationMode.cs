/*
 * Names five expiration modes as string constants and gathers them in one list for checks by
 * value.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ExpirationMode
    {
        /// <summary>
        /// Consts are compile-time values, so this list, declared above them, still gets all five.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string>() { DontExpire, ExpiredAfterActivation, Expiring, ActivateOn, WhenNotUsed };

        public const string DontExpire = "DontExpire";

        public const string ExpiredAfterActivation = "ExpiredAfterActivation";

        public const string Expiring = "Expiring";

        public const string ActivateOn = "ActivateOn";

        public const string WhenNotUsed = "WhenNotUsed";

    }
}
