/*
 * Holds one animation's sequences; AnimationCollection writes them, so this Compile only throws.
 */
using System;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class AnimationSequenceCollection : ModuleCollection<AnimationSequence>
    {
        public override void Compile(string outputPath)
        {
            throw new NotSupportedException();
        }
    }
}
