/*
 * Holds one mesh with its placement transform and writes it as a single line: id, flags and name,
 * then nine numbers in the order translation, rotation and scale, each on X, Y and Z.
 */
using System;
using System.Globalization;
using System.Linq;

namespace TorreNex.Processor.Modules
{
    public sealed class Mesh : IModuleItem
    {
        public string Id;
        public long Flags;
        public string Name;
        public double TranslationX;
        public double TranslationY;
        public double TranslationZ;
        public double RotationX;
        public double RotationY;
        public double RotationZ;
        public double ScaleX;
        public double ScaleY;
        public double ScaleZ;

        public char[] Compile()
        {
            // Each number goes through Op.FormatDouble, so it has six decimals and no grouping.
            // For example, 1234.5 would be 1,234.500000 under n6, and removing the commas leaves
            // 1234.500000; -0.0 keeps a leading minus. Flags uses the invariant culture, while Id
            // and Name are written as stored, with no escaping.
            var str =
                string.Join(" ",
                            Id,
                            Flags.ToString(CultureInfo.InvariantCulture),
                            Name) + " " + string.Join(" ",
                                                      new[]
                                                      {
                                                          TranslationX,
                                                          TranslationY,
                                                          TranslationZ,
                                                          RotationX,
                                                          RotationY,
                                                          RotationZ,
                                                          ScaleX,
                                                          ScaleY,
                                                          ScaleZ
                                                      }.Select(Op.FormatDouble));
            return str.ToCharArray();
        }
    }
}
