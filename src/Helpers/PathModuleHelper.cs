/*
 * Serves module files straight from a folder through the same GetFile call as the zip helper; it
 * holds nothing, so Dispose does nothing.
 */
using System;
using System.IO;

namespace TorreNex.Processor.Modules.Helpers
{
    public sealed class PathModuleHelper : IResourceHelper, IDisposable
    {
        private readonly string _path;

        public PathModuleHelper(string path)
        {
            _path = path;
        }

        public void Dispose()
        {

        }

        public byte[] GetFile(string fileName)
        {
            // A missing file throws here, whereas the zip helper returns null.
            return File.ReadAllBytes(Path.Combine(_path, fileName));
        }
    }
}
