/*
 * Translates a memory bank number in either direction through one shared table of ushort pairs.
 * ConvertMemorybankNumber first lets numbers in a fixed range pass untouched when supportSubMb is
 * set. Otherwise it makes sure the table exists and scans it in order: with subMbToMb true it
 * matches a key and returns that pair's value, and otherwise it matches a value and returns the
 * key. GenerateSubMbTables builds the table once from fixed blocks appended in a set order.
 * Several keys and values occur more than once, so that order decides which pair a lookup finds,
 * and numbers with no match come back unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace CommLayerInterface
{
    public static class MemoryBankConverter
    {
        /// <summary>
        /// Inclusive bounds of the pass-through range, 2560 numbers wide. The first block of the
        /// table maps keys 2 to 64 onto its first 63 numbers, 48640 to 48702.
        /// </summary>
        private const ushort MIN_SUBMB_AVAILABLE_RANGE = 48640;
        private const ushort MAX_SUBMB_AVAILABLE_RANGE = 51199;

        /// <summary>
        /// Stays null until the first conversion, which builds it under TableLock, so a caller on
        /// another thread waits until it is complete.
        /// </summary>
        private static List<KeyValuePair<ushort, ushort>> _subMemorybankMemorybankLookupTable;
        /// <summary>
        /// Guards only the creation of the table. Lookups read the list outside the lock, and
        /// nothing adds to the private list once GenerateSubMbTables has returned.
        /// </summary>
        private static readonly object TableLock = new object();

        /// <summary>
        /// Returns the mapped number, or memorybankNumber itself when it passes through or no pair
        /// matches. With the table as built, (5, true, _) matches key 5 and gives 48643, (10,
        /// false, _) finds value 10 first at key 7 of the 16Mb block and gives 7, and (2, false, _)
        /// matches nothing and gives 2.
        /// </summary>
        public static ushort ConvertMemorybankNumber(ushort memorybankNumber, bool subMbToMb, bool supportSubMb)
        {
            // This check runs before the table is built, so calls that only hit this range never
            // create it. With supportSubMb false, a number such as 48650 goes on to the reverse
            // lookup and comes back as key 12.
            if (supportSubMb &&
                memorybankNumber >= MIN_SUBMB_AVAILABLE_RANGE &&
                memorybankNumber <= MAX_SUBMB_AVAILABLE_RANGE)
            {
                return memorybankNumber;
            }

            // Taken on every call that gets past the range check, even after the table exists, so
            // each lookup pays for one lock acquisition before scanning.
            lock (TableLock)
            {
                if (_subMemorybankMemorybankLookupTable == null)
                {
                    GenerateSubMbTables();
                }
            }

            // Keys 0 to 62 appear in two blocks, and the scan stops at the first match. A key
            // lookup for any of them therefore returns the value from the 65-entry block added
            // first, so key 16 gives 48654.
            if (subMbToMb)
            {
                var subMemorybankMemorybankKeyValuePairs =
                        _subMemorybankMemorybankLookupTable.Where(keyvaluepair => keyvaluepair.Key == memorybankNumber);

                // The loop returns on its first element, which makes it a first-match search over
                // the lazily filtered sequence. If no pair matches, the loop body never runs and
                // control falls through to the final return.
                foreach (var subMemorybankMemorybankKeyValuePair in subMemorybankMemorybankKeyValuePairs)
                {
                    var submb = subMemorybankMemorybankKeyValuePair.Value;

                    return submb;
                }
            }
            else
            {
                // Values 0 and 1 occur in both the first block and the 16Mb block, and the first
                // block wins, so value 1 gives key 1. Values 3 to 63 each occur once, and value 2
                // occurs in no pair.
                var subMemorybankMemorybankKeyValuePairs =
                        _subMemorybankMemorybankLookupTable.Where(keyvaluepair => keyvaluepair.Value == memorybankNumber);

                foreach (KeyValuePair<ushort, ushort> subMemorybankMemorybankKeyValuePair in subMemorybankMemorybankKeyValuePairs)
                {
                    var mb = subMemorybankMemorybankKeyValuePair.Key;

                    return mb;
                }
            }

            // Reached when no pair matches. Examples are any key of 65 or more with subMbToMb
            // true, or value 2 or 64, or any value above 48702, with it false.
            return memorybankNumber;
        }

        /// <summary>
        /// Creates the list before any helper runs, because each helper appends to the field with
        /// AddRange and would throw on null. The six blocks give 128 pairs, and their order decides
        /// which duplicate a lookup finds first.
        /// </summary>
        private static void GenerateSubMbTables()
        {
            _subMemorybankMemorybankLookupTable = new List<KeyValuePair<ushort, ushort>>();

            Generate65SubMb();

            GenerateSub16Mb();

            GenerateSub28Mb();

            GenerateSub32Mb();

            GenerateSub40Mb();

            GenerateSub64Mb();
        }

        /// <summary>
        /// Maps keys 0 and 1 to themselves and each key n from 2 to 64 to 48638 + n. So key 2 gives
        /// 48640 and key 64 gives 48702, all inside the pass-through range.
        /// </summary>
        private static void Generate65SubMb()
        {
            var subMemoryBankMemoryBank = new List<KeyValuePair<ushort, ushort>>();

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(0, 0));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(1, 1));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(2, 48640));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(3, 48641));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(4, 48642));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(5, 48643));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(6, 48644));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(7, 48645));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(8, 48646));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(9, 48647));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(10, 48648));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(11, 48649));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(12, 48650));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(13, 48651));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(14, 48652));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(15, 48653));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(16, 48654));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(17, 48655));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(18, 48656));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(19, 48657));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(20, 48658));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(21, 48659));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(22, 48660));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(23, 48661));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(24, 48662));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(25, 48663));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(26, 48664));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(27, 48665));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(28, 48666));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(29, 48667));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(30, 48668));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(31, 48669));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(32, 48670));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(33, 48671));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(34, 48672));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(35, 48673));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(36, 48674));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(37, 48675));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(38, 48676));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(39, 48677));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(40, 48678));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(41, 48679));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(42, 48680));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(43, 48681));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(44, 48682));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(45, 48683));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(46, 48684));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(47, 48685));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(48, 48686));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(49, 48687));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(50, 48688));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(51, 48689));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(52, 48690));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(53, 48691));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(54, 48692));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(55, 48693));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(56, 48694));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(57, 48695));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(58, 48696));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(59, 48697));

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(60, 48698));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(61, 48699));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(62, 48700));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(63, 48701));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(64, 48702));

            // Appended first, so this block wins any key or value it shares with later blocks.
            _subMemorybankMemorybankLookupTable.AddRange(subMemoryBankMemoryBank);
        }

        /// <summary>
        /// Maps keys 0 to 14 to key + 3, giving values 3 to 17, then key 15 to 1 and key 16 to 0.
        /// Those last two values also occur in the first block, which comes earlier and answers
        /// reverse lookups for them.
        /// </summary>
        private static void GenerateSub16Mb()
        {
            var subMemoryBankMemoryBank = new List<KeyValuePair<ushort, ushort>>(); //16Mb

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(0, 3));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(1, 4));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(2, 5));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(3, 6));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(4, 7));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(5, 8));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(6, 9));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(7, 10));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(8, 11));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(9, 12));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(10, 13));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(11, 14));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(12, 15));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(13, 16));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(14, 17));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(15, 1));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(16, 0));

            _subMemorybankMemorybankLookupTable.AddRange(subMemoryBankMemoryBank);
        }

        /// <summary>
        /// Maps each key from 17 to 34 to key + 1, giving values 18 to 35. The 32Mb, 40Mb and 64Mb
        /// blocks keep the same offset for keys 35 to 62, so values 18 to 63 run without gaps.
        /// </summary>
        private static void GenerateSub28Mb()
        {
            var subMemoryBankMemoryBank = new List<KeyValuePair<ushort, ushort>>(); //28Mb

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(17, 18));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(18, 19));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(19, 20));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(20, 21));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(21, 22));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(22, 23));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(23, 24));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(24, 25));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(25, 26));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(26, 27));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(27, 28));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(28, 29));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(29, 30));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(30, 31));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(31, 32));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(32, 33));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(33, 34));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(34, 35));

            _subMemorybankMemorybankLookupTable.AddRange(subMemoryBankMemoryBank);
        }

        /// <summary>
        /// Maps keys 35 to 41 to values 36 to 42, continuing the key + 1 offset.
        /// </summary>
        private static void GenerateSub32Mb()
        {
            var subMemoryBankMemoryBank = new List<KeyValuePair<ushort, ushort>>(); //32Mb

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(35, 36));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(36, 37));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(37, 38));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(38, 39));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(39, 40));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(40, 41));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(41, 42));

            _subMemorybankMemorybankLookupTable.AddRange(subMemoryBankMemoryBank);
        }

        /// <summary>
        /// Maps keys 42 to 54 to values 43 to 55, continuing the key + 1 offset.
        /// </summary>
        private static void GenerateSub40Mb()
        {
            var subMemoryBankMemoryBank = new List<KeyValuePair<ushort, ushort>>(); //40Mb

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(42, 43));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(43, 44));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(44, 45));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(45, 46));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(46, 47));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(47, 48));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(48, 49));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(49, 50));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(50, 51));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(51, 52));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(52, 53));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(53, 54));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(54, 55));

            _subMemorybankMemorybankLookupTable.AddRange(subMemoryBankMemoryBank);
        }

        /// <summary>
        /// Maps keys 55 to 62 to values 56 to 63. Value 64 has no pair, so a reverse lookup of it
        /// returns 64 unchanged.
        /// </summary>
        private static void GenerateSub64Mb()
        {
            var subMemoryBankMemoryBank = new List<KeyValuePair<ushort, ushort>>(); //64Mb

            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(55, 56));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(56, 57));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(57, 58));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(58, 59));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(59, 60));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(60, 61));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(61, 62));
            subMemoryBankMemoryBank.Add(new KeyValuePair<ushort, ushort>(62, 63));

            _subMemorybankMemorybankLookupTable.AddRange(subMemoryBankMemoryBank);
        }
    }
}
