/*
 * A map configuration identified by a Guid, holding an ordered list of custom map layers.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomSpecificMapConfiguration : IFieldObject
    {
        #region Properties
        Guid Id { get; set; }
        IList<ICustomMapLayer> Layers { get; set; }
        #endregion
    }
}
