/*
 * Holds an operation list read from the stream and records the slot indexes some ops use; every op
 * added through the private Add, from the constructor or Merge, updates Slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class OpCollection : List<Op>
    {
        public Slots Slots { get; } = new Slots();

        public OpCollection(ref ModuleFile stream, long records)
        {
            for (int x = 0; x < records; x++)
            {
                // Each op is an opcode, a parameter count, then that many integer parameters.
                var op = new Op { OpCode = stream.ReadInt64(), Parameters = new long[stream.ReadInt64()] };

                for (int y = 0; y < op.Parameters.Length; y++)
                {
                    op.Parameters[y] = stream.ReadInt64();
                }

                Add(op);
            }
        }

        new private void Add(Op op)
        {
            AddSlots(op);

            base.Add(op);
        }

        private void AddSlots(Op op)
        {
            // Only three-parameter ops with opcodes 500 to 599 count: the units digit picks the
            // slot list, the tens digit which parameter holds the index, so 521 records
            // Parameters[2] in list 1 and 511 records nothing.
            if (op.Parameters.Length != 3 || op.OpCode / 100 != 5) return;
            int index;
            var opClass = op.OpCode / 10 % 10;
            var opType = (int)(op.OpCode % 10);
            if (opClass == 0 || opClass == 4 || opClass == 6 || (opClass == 1 || opClass == 5 || opClass == 7) && opType == 0) index = 1;
            else if (opClass == 2 || (opClass == 3 && opType == 0)) index = 2;
            else return;

            var slot = (int)op.Parameters[index];
            var slotList = Slots.GetSlotList(opType);
            if (!slotList.Contains(slot)) slotList.Add(slot);
        }

        /// <summary>
        /// Slides a window the length of target over parent; for 1 2 3 4 and target 2 3 the second
        /// window matches. An empty target never matches.
        /// </summary>
        private static bool ContainsSubsequence<T>(IEnumerable<T> parent, IEnumerable<T> target)
        {
            var array = target.ToArray();
            var buffer = new LinkedList<T>();

            foreach (var i in parent)
            {
                buffer.AddLast(i);
                if (buffer.Count != array.Length) continue;

                if (buffer.SequenceEqual(array)) return true;

                buffer.RemoveFirst();
            }
            return false;
        }

        public void Merge(OpCollection opCollection)
        {
            // Skipped when the other list is this one, or when, ignoring opcodes 500 to 510, it
            // already appears contiguously here.
            if (ReferenceEquals(this, opCollection) || ContainsSubsequence(CompileWithoutSlots(), opCollection.CompileWithoutSlots()))
            {
                return;
            }
            foreach (var op in opCollection)
            {
                Add(op);
            }
        }

        public string Compile()
        {
            return String.Join(" ", Op.Combine(this.Select(op => op.Compile()).ToArray()));
        }

        private IEnumerable<long> CompileWithoutSlots()
        {
            return this.Where(e => 500 > e.OpCode || e.OpCode > 510).SelectMany(x => x.Compile());
        }
    }
}
