using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Base for the managers that expose server actions on an entity collection and not single
    /// resources.
    /// </summary>
    public abstract class EntityManager : RestObject
    {
        /// <summary>
        /// Plain Get is turned off for all managers; work goes through named actions instead.
        /// </summary>
        public override bool CanGet => false; //EntityManager should never have a Get defined, it's not a REST concept.

        public EntityManager(string uri):base(uri)
        {

        }


    }
}
