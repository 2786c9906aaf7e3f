// Stand-in for Caliburn.Micro.Xamarin.Forms: finds the view of a view model by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using global::Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// NS.FooViewModel is shown by NS.FooView; a "ViewModels" namespace segment becomes "Views";
    /// a namespace mapping sends the view models directly in one namespace to another. With a
    /// context C the view is NS.Foo.C. Later mappings are tried first, the built-in rules last.
    /// </summary>
    public static class ViewLocator
    {
        private static readonly List<NamespaceMapping> Mappings = new List<NamespaceMapping>();

        public static void AddNamespaceMapping(string nsSource, string nsTarget, string viewSuffix)
        {
            Mappings.Add(new NamespaceMapping(nsSource, nsTarget, viewSuffix));
        }

        /// <summary>
        /// Returns the view already attached to the model for this context, else a new instance of
        /// the located view type; null when no view type is found.
        /// </summary>
        public static Element LocateForModel(object model, BindableObject displayLocation, object context)
        {
            if (model is IViewAware viewAware && viewAware.GetView(context) is Element cached)
                return cached;

            var viewType = CandidateNames(model.GetType(), context)
                .Select(AssemblySource.FindType)
                .FirstOrDefault(type => type != null && typeof(Element).IsAssignableFrom(type));

            return viewType == null ? null : (Element)Activator.CreateInstance(viewType);
        }

        private static IEnumerable<string> CandidateNames(Type modelType, object context)
        {
            var name = NamespaceMapping.WithoutArity(modelType.Name);
            if (!name.EndsWith("ViewModel"))
                yield break;

            var stem = name.Substring(0, name.Length - "ViewModel".Length);
            var ns = modelType.Namespace ?? string.Empty;

            var targets = Mappings.AsEnumerable().Reverse()
                .Where(mapping => mapping.Source == ns)
                .Select(mapping => (mapping.Target, mapping.Suffix))
                .Concat(new[] { (NamespaceMapping.Replace(ns, "ViewModels", "Views"), "View"), (ns, "View") });

            foreach (var (targetNamespace, suffix) in targets.Distinct())
            {
                yield return context == null
                    ? $"{targetNamespace}.{stem}{suffix}"
                    : $"{targetNamespace}.{stem}.{context}";
            }
        }
    }

    internal class NamespaceMapping
    {
        public NamespaceMapping(string source, string target, string suffix)
        {
            Source = source;
            Target = target;
            Suffix = suffix;
        }

        public string Source { get; }

        public string Target { get; }

        public string Suffix { get; }

        /// <summary>ActivityLogViewModel`3 → ActivityLogViewModel.</summary>
        public static string WithoutArity(string typeName)
        {
            var tick = typeName.IndexOf('`');
            return tick < 0 ? typeName : typeName.Substring(0, tick);
        }

        /// <summary>Replaces each namespace segment equal to <paramref name="from"/>.</summary>
        public static string Replace(string ns, string from, string to)
        {
            return string.Join(".", ns.Split('.').Select(segment => segment == from ? to : segment));
        }
    }
}
