/*
 * GetLocalDatabaseVersions builds and returns a new, empty list on every call, so callers always
 * get no versions.
 */
using System.Collections.Generic;
using System.IO.Compression;
using YamlDotNet.RepresentationModel;
using PeldaVex.Interfaces;

namespace PeldaVex.Modules
{
    class DatabaseUpdater
    {
        public List<string> GetLocalDatabaseVersions()
        {
            return new List<string>();
        }
    }
}
