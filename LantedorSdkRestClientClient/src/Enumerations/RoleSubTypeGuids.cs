/*
 * Holds three role subtype identifiers as static readonly Guids parsed from braced text. Unlike
 * RoleGuids, this class has no Values list to enumerate them.
 */
using System;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public static class RoleSubTypeGuids
    {
		public static readonly Guid Adfs = new Guid("{C07A88BD-6E40-4849-B379-88E1BC54474C}");
		public static readonly Guid OpenId = new Guid("{AACCF493-6B59-4AAC-8AE2-3682D34FDFF5}");
		public static readonly Guid Saml2 = new Guid("{2D68F9C4-1349-44E1-92B2-6E32A22FA25D}");
	}
}
