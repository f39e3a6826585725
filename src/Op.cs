/*
 * Represents one operation as an opcode with parameters and flattens it to a number array. It also
 * supplies the six-decimal number formatting that every compiled record uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TorreNex.Processor.Modules
{
    public sealed class Op
    {
        public long OpCode;

        public long[] Parameters;

        /// <summary>
        /// The n6 format adds group separators, for example 1,234.500000, and removing them leaves
        /// 1234.500000. Negative zero keeps its minus, as -0.000000.
        /// </summary>
        public static string FormatDouble(double value)
        {
            return value.ToString("n6",
                                  CultureInfo.InvariantCulture).Replace(",", "").Replace(" ", "");
        }

        /// <summary>
        /// A missing value prints as 0.0, which is shorter than the six-decimal form that a stored
        /// zero gets.
        /// </summary>
        public static string FormatDouble(double? value)
        {
            if (value == null)
                return "0.0";

            return FormatDouble(value.GetValueOrDefault());
        }

        /// <summary>
        /// Layout is opcode, parameter count, then the parameters: opcode 5 with parameters 7 and 9
        /// gives 5, 2, 7, 9.
        /// </summary>
        public long[] Compile()
        {
            var ret = new long[2 + Parameters.Length];
            ret[0] = OpCode;
            ret[1] = Parameters.Length;
            var i = 2;
            foreach (var parameter in Parameters)
            {
                ret[i++] = parameter;
            }
            return ret;
        }

        /// <summary>
        /// Copies the arrays end to end, in list order, into one new array sized to their total
        /// length.
        /// </summary>
        public static IEnumerable<long> Combine(IList<long[]> arrays)
        {
            var rv = new long[arrays.Sum(a => a.Length)];
            var offset = 0;
            foreach (var array in arrays)
            {
                Array.Copy(array, 0, rv, offset, array.Length);
                offset += array.Length;
            }
            return rv;
        }
    }
}
