/*
 * Declares an abstract plugin type that adds no members to ProcessorPlugin.
 */
namespace TorreNex.Processor.Plugins
{
    abstract class TorreNex : ProcessorPlugin
    {
    }
}
