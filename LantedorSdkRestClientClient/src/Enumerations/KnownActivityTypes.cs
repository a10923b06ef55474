using System;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>The types of the activity trails the client sends.</summary>
    public static class KnownActivityTypes
    {
        /// <summary>A report was generated.</summary>
        public static readonly Guid GenerateReport = new Guid("{5b2f3c8e-0d41-4a37-9e3a-6c1f2d7a8b90}");

        /// <summary>A video request did not succeed.</summary>
        public static readonly Guid VideoRequestNotSuccessful = new Guid("{9a4e1d27-3b6c-4f85-a2d0-7e5c8b1f4a63}");
    }
}
