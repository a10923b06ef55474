/*
 * Describes a request to pass on: an optional role id and role type, a method, url, content and
 * content type, and a dictionary that maps header names to values.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of ExecuteRequest its callers use.</summary>
    public interface IExecuteRequest : IFieldObject
    {
        Guid? RoleId { get; set; }
        Guid? RoleType { get; set; }
        string Method { get; set; }
        string Url { get; set; }
        string Content { get; set; }
        string ContentType { get; set; }
        IDictionary<string, string> Headers { get; set; }
        void InitializeAllFields();
    }
}
