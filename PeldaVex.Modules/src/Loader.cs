/*
 * Finds device plug-ins in DLL files, checks each file's signer certificate, loads the assemblies
 * and registers every concrete IDevice type with the container. DownloadFromMeterType reads a YAML
 * manifest over HTTPS and picks the first module that lists the meter type. It downloads that
 * module's archive for this platform into the working directory and extracts it. It then calls
 * LoadDevices, AddMappings and AddAssemblySource in that order. AddMappings reads devices back
 * from the container, so it gives results only after LoadDevices has registered them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using System.Net;
using YamlDotNet.Serialization;
using PeldaVex.Interfaces;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net.Security;

namespace PeldaVex.Modules
{
    public class Loader
    {
        /// <summary>
        /// Devices are registered here by LoadDevices and read back by GetDevices and AddMappings.
        /// </summary>
        private IContainer kernel;
        /// <summary>
        /// Called with the device assembly name, that name plus "." plus the platform, and "View".
        /// </summary>
        private Action<string, string, string> _nameSpaceMapping;
        private Action<IEnumerable<Assembly>> _assemblySource;
        /// <summary>
        /// Used as a folder segment in the download address and as the suffix of namespace
        /// mappings.
        /// </summary>
        private string _platform;

       
        public Loader(IContainer standardKernel, Action<string, string, string> nameSpaceMapping, Action<IEnumerable<Assembly>> assemblySource, string platform)
        {
            this.kernel = standardKernel;
            this._nameSpaceMapping = nameSpaceMapping;
            this._assemblySource = assemblySource;
            this._platform = platform;
        }

        /// <summary>
        /// Any exception from scanning or signature checks ends the whole load with an empty list,
        /// because all files are checked before any is loaded. A failure inside one assembly skips
        /// only that assembly.
        /// </summary>
        public List<IDevice> LoadDevices(string path)
        {
            var result = new List<IDevice>();
            try
            {
                var files = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);
                foreach (var assembly in files)
                {
                    // One unverifiable file stops every file in the folder from loading.
                    InspectModule(assembly);
                }

                var modules = files.Select(Assembly.LoadFrom).Distinct();

                foreach (var module in modules)
                {
                    try
                    {
                        // Interfaces and abstract classes are filtered out. A type without a
                        // parameterless constructor makes Activator throw, and the catch below
                        // then skips the rest of that assembly.
                        var devices = module.GetTypes().Where(type => typeof(IDevice).IsAssignableFrom(type) && !type.IsAbstract)
                                                       .Select(type => (IDevice) Activator.CreateInstance(type));
                        result.AddRange(devices);

                        foreach (var device in devices)
                        {
                            // Each device is keyed by its concrete type and named by its ToString
                            // result.
                            kernel.Add<IDevice>(device.GetType(), device.ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns every device in the container, including those from earlier loads.
        /// </summary>
        public List<IDevice> GetDevices()
        {
            return kernel.GetAll<IDevice>().ToList();
        }


        public void DownloadFromMeterType(ushort meterType, string workingDir)
        {
            try
            {
                var request = WebRequest.CreateHttp("https://fileservice.example/PeldaVex/manifest.yml");
                request.Credentials = new NetworkCredential("<username>", "<password>");
                request.AuthenticationLevel = AuthenticationLevel.MutualAuthRequested;
                // The server certificate is accepted only when there are no SSL policy errors.
                request.ServerCertificateValidationCallback += delegate (object C, X509Certificate a, X509Chain b,
                    SslPolicyErrors s)
                {
                    return s == SslPolicyErrors.None;
                };
                request.Method = "GET";
                request.KeepAlive = true;

                // Get the stream containing content returned by the server.
                Stream dataStream = request.GetResponse().GetResponseStream();
                IDeserializer deserializer = new DeserializerBuilder().Build();

                var manifest = deserializer.Deserialize<Manifest>(new StreamReader(dataStream));
                // The first module whose MeterTypes contains the value wins. A manifest with no
                // Modules or MeterTypes list makes this line throw.
                var module = manifest.Modules.FirstOrDefault(m => m.MeterTypes.Contains(meterType));
                // No module lists this meter type: there is nothing to download.
                if (module == null)
                    return;

              // For a Path of "meters/m1.zip" and platform "win", the request below asks for
              // meters, then win, then m1.zip, joined with the OS path separator.
              var dir = Path.GetDirectoryName(module.Path);
              var file = Path.GetFileName(module.Path);


                request = WebRequest.CreateHttp("https://fileservice.example/PeldaVex/"+Path.Combine(dir, _platform, file));
                request.Credentials = new NetworkCredential("<username>", "<password>");
                request.ServerCertificateValidationCallback += delegate (object C, X509Certificate a, X509Chain b,
                SslPolicyErrors s)
                {
                    return s == SslPolicyErrors.None;
                };

                request.Method = "GET";
                // Get the stream containing content returned by the server.
                dataStream = request.GetResponse().GetResponseStream();

                // The local copy uses module.Path without the platform folder.
                string destinationPath = Path.Combine(workingDir, module.Path);

                // Files left in an existing target folder are deleted, but subfolders are kept, so
                // older DLLs are not loaded with the new ones.
                if (!Directory.Exists(Path.GetDirectoryName(destinationPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                }
                else
                {
                    var dirinfo = new DirectoryInfo(Path.GetDirectoryName(destinationPath));
                    foreach (var dll in dirinfo.GetFiles())
                    {
                        dll.Delete();
                    }
                }

                using (var fileStream = File.Create(destinationPath))
                {
                    dataStream.CopyTo(fileStream);
                }

                try
                {
                    // Extraction throws if an entry's file already exists. The downloaded archive
                    // stays in the folder that LoadDevices then scans.
                    ZipFile.ExtractToDirectory(destinationPath, Path.GetDirectoryName(destinationPath));
                    LoadDevices(Path.GetDirectoryName(destinationPath));
                    AddMappings(Path.GetDirectoryName(destinationPath));
                    AddAssemblySource(Path.GetDirectoryName(destinationPath));
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks every DLL the same way as LoadDevices, but exceptions are passed to the caller
        /// here.
        /// </summary>
        public IEnumerable<Assembly> GetAssemblyList(string path)
        {
            var files = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);
            foreach (var assembly in files)
            {
                InspectModule(assembly);
            }
            return files.Select(Assembly.LoadFrom).Distinct();
        }


        /// <summary>
        /// Maps every device in the container, not only those found under path.
        /// </summary>
        public void AddMappings(string path)
        {
            var devices = GetDevices();
            foreach(var dev in devices)
                this._nameSpaceMapping(dev.GetType().Assembly.GetName().Name, dev.GetType().Assembly.GetName().Name + "." + this._platform, "View");
        }

        public void AddAssemblySource(string path)
        {
            var assemblies = GetAssemblyList(path).Distinct();

            this._assemblySource(assemblies);
        }

        /// <summary>
        /// Deletes files in all subfolders but leaves the folders themselves.
        /// </summary>
        public void DeleteModules(string path)
        {
            var directoryInfo = new DirectoryInfo(path);
            foreach (var file in directoryInfo.GetFiles("*", SearchOption.AllDirectories))
            {
                file.Delete();
            }
        }

        /// <summary>
        /// CreateFromSignedFile reads the Authenticode signer certificate, and Verify checks its
        /// chain. An unsigned file or an untrusted chain ends in a CryptographicException for the
        /// caller.
        /// </summary>
        private void InspectModule(string assembly)
        {
            try
            {
                var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(assembly));
                if (!certificate.Verify())
                {
                    throw new CryptographicException("Module signature is not trusted: " + assembly);
                }
            }
            catch (CryptographicException)
            {
                throw;
            }
        }



        /// <summary>
        /// With the default deserializer, YAML keys must match these property names as written.
        /// </summary>
        public class Manifest
        {
            public List<Module> Modules { get; set; }
        }

        public class Module
        {
            public string Name { get; set; }
            public string Version { get; set; }
            public string Path { get; set; }

            public List<ushort> MeterTypes { get; set; }
        }
    }
}
