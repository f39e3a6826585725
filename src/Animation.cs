/*
 * Turns an animation and each of its timed sequences into space-separated text for the compiled
 * actions file. Numbers use the invariant culture, so the output does not depend on the machine's
 * locale.
 */
using System;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
    public sealed class Animation : IModuleItem
    {
        public string Name;
        public long Flags;
        public long MasterFlags;
        public AnimationSequenceCollection Sequences;

        public char[] Compile()
        {
            // Writes only the sequence count, with two spaces before it; the sequences themselves
            // are not written here.
            return FormattableString.Invariant($" {Name} {Flags} {MasterFlags}  {Sequences.Count}").ToCharArray();
        }
    }

    public sealed class AnimationSequence : IModuleItem
    {
        public double Duration;
        public string Resource;
        public long StartFrame;
        public long EndFrame;
        public long Flags;
        public long? Opt1;
        public double? Opt2;
        public double? Opt3;
        public double? Opt4;
        public double? Opt5;

        public char[] Compile()
        {
            // A null Opt1 prints as nothing, which leaves two spaces, while a null Opt2 to Opt5
            // prints as 0.0. Opt4 gets one extra space after it only when it is set, so Opt4 = 1
            // gives 1.000000 followed by two spaces.
            return FormattableString.Invariant($"  {Op.FormatDouble(Duration)} {Resource} {StartFrame} {EndFrame} {Flags} {Opt1} {Op.FormatDouble(Opt2)} {Op.FormatDouble(Opt3)} {Op.FormatDouble(Opt4) + (Opt4.HasValue ? " " : "")} {Op.FormatDouble(Opt5)} ").ToCharArray();
        }
    }
}
