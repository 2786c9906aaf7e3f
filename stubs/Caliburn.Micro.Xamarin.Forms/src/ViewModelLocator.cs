// Stand-in for Caliburn.Micro.Xamarin.Forms: finds the view model of a view by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// The reverse of ViewLocator: NS.FooView → NS.FooViewModel, a "Views" segment becomes
    /// "ViewModels", and the namespace mappings added here; the instance comes from IoC.
    /// </summary>
    public static class ViewModelLocator
    {
        private static readonly List<NamespaceMapping> Mappings = new List<NamespaceMapping>();

        public static void AddNamespaceMapping(string nsSource, string nsTarget, string viewSuffix)
        {
            Mappings.Add(new NamespaceMapping(nsSource, nsTarget, viewSuffix));
        }

        /// <summary>
        /// A view that already has a binding context keeps it; otherwise the first located view
        /// model type that IoC resolves is returned (null when none).
        /// </summary>
        public static object LocateForView(object view)
        {
            if (view is BindableObject bindable && bindable.BindingContext != null)
                return bindable.BindingContext;

            return CandidateNames(view.GetType())
                .Select(AssemblySource.FindType)
                .Where(type => type != null)
                .Select(type => IoC.GetInstance(type, null))
                .FirstOrDefault(instance => instance != null);
        }

        private static IEnumerable<string> CandidateNames(Type viewType)
        {
            var name = NamespaceMapping.WithoutArity(viewType.Name);
            var ns = viewType.Namespace ?? string.Empty;

            var targets = Mappings.AsEnumerable().Reverse()
                .Where(mapping => mapping.Source == ns && name.EndsWith(mapping.Suffix))
                .Select(mapping => (mapping.Target, mapping.Suffix))
                .Concat(new[] { (NamespaceMapping.Replace(ns, "Views", "ViewModels"), "View"), (ns, "View") })
                .Where(target => name.EndsWith(target.Item2));

            foreach (var (targetNamespace, suffix) in targets.Distinct())
                yield return $"{targetNamespace}.{name.Substring(0, name.Length - suffix.Length)}ViewModel";
        }
    }
}
