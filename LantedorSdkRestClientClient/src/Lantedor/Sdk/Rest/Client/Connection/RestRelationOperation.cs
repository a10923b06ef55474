/*
 * A REST operation whose Uri getter joins RestObject.BaseUri, "/" and the stored suffix, while the
 * setter stores only the suffix; "x" and "y" give "x/y".
 */
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    public class RestRelationOperation : RestOperation
    {
        public RestObject RestObject { get; set; }

        public override string Uri { get => RestObject.BaseUri + "/" + base.Uri; set => base.Uri = value; } 
    }
}
