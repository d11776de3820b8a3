/*
 * Resolves services from one CompositionContainer built over an aggregate of all the given
 * catalogs. A request becomes a MEF contract name: the key when one is given, otherwise the name
 * AttributedModelServices derives from the service type.
 */
namespace SendTo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Linq;
    using CommonServiceLocator;

    /// <summary>
    /// A service locator that resolves the exports of the given MEF catalogs.
    /// </summary>
    public class ServiceLocatorMEF : ServiceLocatorImplBase
    {
        private readonly CompositionContainer _container;

        public ServiceLocatorMEF(ComposablePartCatalog[] catalogs)
        {
            _container = new CompositionContainer(new AggregateCatalog(catalogs));
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            // First returns the earliest matching export and throws when none matches.
            return GetExports(serviceType, key).First();
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return GetExports(serviceType, null);
        }

        private IEnumerable<object> GetExports(Type serviceType, string key)
        {
            // A non-null key replaces the type's contract name entirely.
            return _container.GetExportedValues<object>(key ?? System.ComponentModel.Composition.AttributedModelServices.GetContractName(serviceType));
        }
    }
}
