/*
 * Module collections take items through Add and write themselves to an output folder through
 * Compile.
 */
namespace TorreNex.Processor.Modules.Collections
{
    public interface IModuleCollection<in TItem>
    {
        void Compile(string outputPath);

        void Add(TItem item);
    }
}
