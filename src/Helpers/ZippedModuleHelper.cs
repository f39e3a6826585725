/*
 * Wraps a DotNetZip archive in three ways: reading entries from zip bytes held in memory, opening
 * or building an archive on disk, and extracting or saving it. GetFile returns an entry's bytes,
 * or null when the entry is absent. Dispose releases the archive and, in the in-memory case, the
 * stream behind it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Ionic.Zip;

namespace TorreNex.Processor.Modules.Helpers
{
    public sealed class ZippedModuleHelper : IResourceHelper, IDisposable
    {
        private readonly ZipFile _zipArchive;
        private readonly Stream _zipStream;
        private bool _disposed;

        public ZippedModuleHelper(byte[] zipFile)
        {
            // The stream is kept in a field because the archive reads entries from it later, so it
            // must stay open until Dispose.
            _zipStream = new MemoryStream(zipFile);
            _zipArchive = ZipFile.Read(_zipStream);
        }

        public ZippedModuleHelper(string zipFile)
        {
            _zipArchive = new ZipFile(zipFile);
        }

        public ZippedModuleHelper()
        {
            _zipArchive = new ZipFile();
        }

        public byte[] GetFile(string fileName)
        {
            if (_zipArchive == null) return null;
            if (!_zipArchive.ContainsEntry(fileName)) return null;

            var entry = _zipArchive.Entries.First(z => z.FileName == fileName);

            using (var reader = new MemoryStream())
            {
                entry.OpenReader().CopyTo(reader);
                return reader.ToArray();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void Extract(string path)
        {
            _zipArchive.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
        }

        ~ZippedModuleHelper()
        {
            Dispose(false);
        }

        //~ZippedModuleHelper destructor invokes Dispose(false) 
        [SuppressMessage("ReSharper", "UseNullPropagation")]
        private void Dispose(bool disposeManagedResources)
        {
            // When called from the finalizer with false, this returns at once, because the archive
            // and stream may already be finalized; _disposed makes a second Dispose do nothing.
            if (!disposeManagedResources || _disposed) return;

            _disposed = true;

            if (_zipArchive != null) _zipArchive.Dispose();
            if (_zipStream != null) _zipStream.Dispose();

            // Reached only on an explicit Dispose, so the finalizer is skipped afterwards.
            GC.SuppressFinalize(this);
        }

        public void AddFile(string file, string pathInArchive)
        {
            _zipArchive.AddFile(file, pathInArchive);
        }

        public void Save(string outputFile)
        {
            _zipArchive.Save(outputFile);
        }
    }
}
