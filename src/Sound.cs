/*
 * Holds one sound entry, identified only by its name.
 */
namespace TorreNex.Processor.Modules
{
    public sealed class Sound : IModuleItem
    {
        public string Name;
    }
}
