/*
 * Base for unkeyed module lists, holding raw file bytes and requiring each subclass to define
 * Compile.
 */
using System.Collections.ObjectModel;

namespace TorreNex.Processor.Modules.Collections
{
    public abstract class ModuleCollection<TItem> : Collection<TItem>, IModuleCollection<TItem>
    {
        protected byte[] RawData;

        public abstract void Compile(string outputPath);
    }
}
