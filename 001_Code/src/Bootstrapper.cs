/*
 * Builds a MEF-based service locator from this assembly's catalog and installs it as the global
 * CommonServiceLocator provider, so Run must precede any ServiceLocator.Current lookup.
 */
namespace SendTo
{
    using CommonServiceLocator;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Linq;
    using System.Reflection;

    public static class Bootstrapper
    {
        private static ServiceLocatorMEF serviceLocator;

        public static void Run()
        {
            ConfigureMefServiceLocator();
            // The provider lambda reads the static field when called, so the configure step must
            // fill it first.
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
        }

        private static void ConfigureMefServiceLocator()
        {
            List<Assembly> list = new List<Assembly>();
            list.Add(typeof(Bootstrapper).Assembly);
            Dictionary<string, Assembly> dictionary = new Dictionary<string, Assembly>();
            foreach (Assembly current in list)
            {
                string str = current.Location;
                // Assemblies are keyed by file location, so two sharing a path throw rather than
                // being cataloged twice.
                if (dictionary.ContainsKey(str))
                {
                    throw new Exception("ConfigureMefServiceLocator: Double Key [ " + str + " ]");
                }
                dictionary.Add(str, current);
            }
            // Each distinct assembly becomes one AssemblyCatalog.
            serviceLocator = new ServiceLocatorMEF(dictionary.Values.Select<Assembly, AssemblyCatalog>(a => new AssemblyCatalog(a)).Cast<ComposablePartCatalog>().ToList<ComposablePartCatalog>().ToArray<ComposablePartCatalog>());
        }
    }
}
