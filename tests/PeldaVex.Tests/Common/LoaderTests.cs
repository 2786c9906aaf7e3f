using System;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using PeldaVex.Interfaces;
using PeldaVex.Modules;
using Unity;
using Xunit;

namespace PeldaVex.Tests.CommonLayer
{
    /// <summary>
    /// A folder of meter modules, as a downloaded module unpacks: the loader registers each
    /// concrete IDevice in the container the app resolves meters from.
    /// </summary>
    public class LoaderTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private const string Module = @"
using System.Collections.Generic;
namespace SampleModule
{
    public abstract class MeterBase : PeldaVex.Interfaces.IDevice
    {
        public List<ushort> SupportedMeterTypes { get; protected set; }
        public void SetMeterType(ushort meterType) { }
        public void SetFirmWare(byte version1, byte version2) { }
    }
    public class HeatMeter : MeterBase { public HeatMeter() { SupportedMeterTypes = new List<ushort> { 6913 }; } }
    public class WaterMeter : MeterBase { public WaterMeter() { SupportedMeterTypes = new List<ushort> { 9729 }; } }
}";

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        [Fact]
        public void RegistersTheConcreteDevicesOfTheFolder()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "meters"));
            Compile(Path.Combine(_folder, "meters", $"SampleModule{Guid.NewGuid():N}.dll"));
            var container = new UnityWrapper(new UnityContainer());
            var loader = new Loader(container, null, null, "Droid");

            var found = loader.LoadDevices(_folder);

            Assert.Equal(new[] { "SampleModule.HeatMeter", "SampleModule.WaterMeter" }, found.Select(d => d.GetType().FullName).OrderBy(n => n));
            Assert.Equal(new[] { (ushort)6913, (ushort)9729 }, container.GetAll<IDevice>().Select(d => d.SupportedMeterTypes.Single()).OrderBy(t => t));
        }

        private static void Compile(string path)
        {
            var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
                .Append(typeof(IDevice).Assembly.Location)
                .Select(file => MetadataReference.CreateFromFile(file));
            var result = CSharpCompilation.Create(Path.GetFileNameWithoutExtension(path), new[] { CSharpSyntaxTree.ParseText(Module) }, references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)).Emit(path);
            Assert.True(result.Success, string.Join("\n", result.Diagnostics));
        }
    }
}
