namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The RouteEntityFields
    /// </summary>
    public class RouteEntityFields : EntityFields
    {
        /// <summary> The DetectedTransportsFrom1To2Field </summary>
        public const string DetectedTransportsFrom1To2Field = "DetectedTransportsFrom1To2";

        /// <summary> The DetectedTransportsFrom2To1Field </summary>
        public const string DetectedTransportsFrom2To1Field = "DetectedTransportsFrom2To1";

        /// <summary> The EndPoint1Field </summary>
        public const string EndPoint1Field = "EndPoint1";

        /// <summary> The EndPoint2Field </summary>
        public const string EndPoint2Field = "EndPoint2";

        /// <summary> The SupportedTransportsField </summary>
        public const string SupportedTransportsField = "SupportedTransports";

        /// <summary> The UsePrivateAddressFrom1To2Field </summary>
        public const string UsePrivateAddressFrom1To2Field = "UsePrivateAddressFrom1To2";

        /// <summary> The UsePrivateAddressFrom2To1Field </summary>
        public const string UsePrivateAddressFrom2To1Field = "UsePrivateAddressFrom2To1";
        /// <summary>
        /// Constructor
        /// </summary>
        public RouteEntityFields()
        { }

    }
}
