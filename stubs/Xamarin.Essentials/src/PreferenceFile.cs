// Stands in for the storage behind Xamarin.Essentials.Preferences: one XML file per store under the local application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Reads the file on every get and rewrites it on every set, so a second start, or a second
    /// process, sees the values the first one stored.
    /// </summary>
    internal class PreferenceFile
    {
        private static readonly object Lock = new object();
        private readonly string _name;

        public PreferenceFile(string name)
        {
            _name = name;
        }

        /// <summary>
        /// LocalApplicationData/&lt;entry assembly name&gt;/&lt;store&gt;.xml, so each program keeps its own.
        /// </summary>
        public string Path => System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "Xamarin.Essentials",
            _name + ".xml");

        public Dictionary<string, string> Read()
        {
            lock (Lock)
            {
                if (!File.Exists(Path))
                    return new Dictionary<string, string>();
                return XDocument.Load(Path).Root.Elements("item")
                    .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
            }
        }

        public void Change(Action<Dictionary<string, string>> change)
        {
            lock (Lock)
            {
                var values = Read();
                change(values);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                new XDocument(new XElement("preferences",
                    values.Select(v => new XElement("item", new XAttribute("key", v.Key), new XAttribute("value", v.Value)))))
                    .Save(Path);
            }
        }

        public string Get(string key) => Read().TryGetValue(key, out var value) ? value : null;

        public void Set(string key, string value) => Change(values =>
        {
            if (value == null)
                values.Remove(key);
            else
                values[key] = value;
        });
    }
}
