/*
 * Contract for module items, whose Compile returns the item's text as characters.
 */
using System.Diagnostics.CodeAnalysis;

namespace TorreNex.Processor.Modules
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public interface IModuleItem
    {
        char[] Compile();
    }
}
