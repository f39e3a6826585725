/*
 * Disposable source of files, whose GetFile returns a named file's contents as bytes.
 */
using System;

namespace TorreNex.Processor.Modules.Helpers
{
    public interface IResourceHelper : IDisposable
    {
        byte[] GetFile(string fileName);
    }
}
