// A small stand-in for the DryIoc container, since NuGet here does not serve DryIoc:
// the rules a container is built with. Each With... call returns a changed copy.
using System;

namespace DryIoc
{
    public sealed class Rules
    {
        /// <summary>Gives a factory for a service the container cannot resolve, or null.</summary>
        public delegate Factory UnknownServiceResolver(Request request);

        public static readonly Rules Default = new Rules();

        private Rules()
        {
        }

        internal UnknownServiceResolver[] UnknownServiceResolvers { get; private set; } = new UnknownServiceResolver[0];

        internal bool TrackingDisposableTransients { get; private set; }

        internal bool AutoConcreteTypeResolution { get; private set; }

        /// <summary>Asked in order, after everything else, for any service not resolved.</summary>
        public Rules WithUnknownServiceResolvers(params UnknownServiceResolver[] rules) =>
            Change(r => r.UnknownServiceResolvers = rules ?? new UnknownServiceResolver[0]);

        /// <summary>Disposable transients are kept by the container and disposed with it.</summary>
        public Rules WithTrackingDisposableTransients() =>
            Change(r => r.TrackingDisposableTransients = true);

        /// <summary>A concrete class that is not registered is made through its constructor.</summary>
        public Rules WithAutoConcreteTypeResolution() =>
            Change(r => r.AutoConcreteTypeResolution = true);

        private Rules Change(Action<Rules> change)
        {
            var rules = (Rules)MemberwiseClone();
            change(rules);
            return rules;
        }
    }
}
