using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading.Tasks;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>
    /// A start of the app (HostApp.Start) in a load context of its own, as a new process would
    /// start it: its own Forms, Caliburn, Unity and Xamarin.Essentials, so VersionTracking reads
    /// the versions file afresh. It shares the preference files with the tests. Its pages are
    /// reached by reflection.
    /// </summary>
    internal sealed class SeparateStart : AssemblyLoadContext
    {
        private readonly Assembly host;
        private readonly Assembly forms;

        public SeparateStart() : base("separate start")
        {
            host = LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "PeldaVex.Host.dll"));
            forms = LoadFromAssemblyName(new AssemblyName("Xamarin.Forms.Core"));
            App = host.GetType("PeldaVex.Host.HostApp").GetMethod("Start").Invoke(null, null);
        }

        /// <summary>
        /// Records the versions started before in the file VersionTracking keeps beside the
        /// preferences; none is a fresh install.
        /// </summary>
        public static void StartedBefore(params string[] versions)
        {
            // This load's VersionTracking has read the file before it changes.
            _ = Xamarin.Essentials.VersionTracking.IsFirstLaunchEver;
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Assembly.GetEntryAssembly().GetName().Name, "versiontracking.xml");
            File.WriteAllText(file, $"<preferences><item key=\"VersionTracking.Versions\" value=\"{string.Join("|", versions)}\" /></preferences>");
        }

        public object App { get; }

        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }

        /// <summary>A static property of a type of this start.</summary>
        public object Static(string assembly, string type, string property) =>
            LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type).GetProperty(property).GetValue(null);

        /// <summary>Waits until the main page, or the top page of a main navigation page, has the type name; returns its texts.</summary>
        public async Task<List<string>> Shown(string typeName)
        {
            for (int i = 0; i < 400; i++)
            {
                var texts = await OnUi(() => Top().GetType().FullName == typeName ? Texts(Top()) : null);
                if (texts != null)
                    return texts;
                await Task.Delay(50);
            }
            throw new TimeoutException($"{typeName} was not shown; shown: {await OnUi(Top)}");
        }

        /// <summary>Taps the button of the shown page that shows the text.</summary>
        public Task Tap(string text) => OnUi(() =>
        {
            var button = Descendants(Top()).Single(e => e.GetType().FullName == "Xamarin.Forms.Button" && (string)Property(e, "Text") == text);
            return forms.GetType("Xamarin.Forms.IButtonController").GetMethod("SendClicked").Invoke(button, null);
        });

        private object Top()
        {
            var page = Property(App, "MainPage");
            return page.GetType().FullName == "Xamarin.Forms.NavigationPage" ? Property(page, "CurrentPage") : page;
        }

        private List<string> Texts(object page) =>
            ((IEnumerable<string>)host.GetType("PeldaVex.Host.Pages").GetMethod("VisibleTexts").Invoke(null, new[] { page })).ToList();

        private IEnumerable<object> Descendants(object element) =>
            ((IEnumerable)forms.GetType("Xamarin.Forms.IElementController").GetProperty("LogicalChildren").GetValue(element))
                .Cast<object>().SelectMany(child => Descendants(child).Prepend(child));

        private static object Property(object target, string name) => target.GetType().GetProperty(name).GetValue(target);

        private Task<T> OnUi<T>(Func<T> work) =>
            (Task<T>)forms.GetType("Xamarin.Forms.Device").GetMethods()
                .Single(m => m.Name == "InvokeOnMainThreadAsync" && m.IsGenericMethod && m.GetParameters()[0].ParameterType.GetGenericArguments()[0].IsGenericParameter)
                .MakeGenericMethod(typeof(T)).Invoke(null, new object[] { work });
    }
}
