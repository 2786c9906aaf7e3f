// Stand-in for Caliburn.Micro.Xamarin.Forms: the assemblies in which views and view models are looked up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Caliburn.Micro.Xamarin.Forms
{
    /// <summary>
    /// Filled by the start-up (the Android head's SelectAssemblies); ViewLocator and
    /// ViewModelLocator only find types in these assemblies.
    /// </summary>
    public static class AssemblySource
    {
        public static readonly List<Assembly> Instance = new List<Assembly>();

        internal static Type FindType(string fullName)
        {
            return Instance.Select(assembly => assembly.GetType(fullName)).FirstOrDefault(type => type != null && !type.IsAbstract);
        }
    }
}
