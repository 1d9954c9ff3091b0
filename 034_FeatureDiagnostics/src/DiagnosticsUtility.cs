/*
 * Builds integer histogram bin ranges for diagnostics and defines the value types and view model
 * that carry diagnostics values. Fixed presets take their bounds from ValueTables, current and
 * voltage bins are scaled from a given maximum, and resistance bins are turned into temperature
 * bins through Calculation.ResistanceToTemperature, with fallback beta and r constants. A
 * HistogramBinRange holds two nullable bounds, and a null bound leaves that side open.
 * DiagnosticsViewModel holds a mixed list of DiagnosticsValue subclasses and exposes filtered
 * per-type lists of it, and its copy paths share the list reference rather than copying items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkLayout;
using Utility;

namespace FeatureDiagnostics
{
    public static class DiagnosticsUtility
    {
        #region Led 3 driver
        /// <summary>
        /// Fallback beta passed to the conversion whenever the caller's beta is null.
        /// </summary>
        private const int DRIVER_BETA = 3850;
        /// <summary>
        /// Fallback r, used the same way when the caller's r is null.
        /// </summary>
        private const int DRIVER_R = 10000;
        /// <summary>
        /// Each preset returns a new list of six bins, so a caller may change it without affecting
        /// later calls. Here the bin with a null upper bound comes first and the one with a null
        /// lower bound comes last.
        /// </summary>
        internal static List<HistogramBinRange> CreatePresetA()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(ValueTables.GetInt(61), null),
                new HistogramBinRange(ValueTables.GetInt(62), ValueTables.GetInt(63)),
                new HistogramBinRange(ValueTables.GetInt(64), ValueTables.GetInt(65)),
                new HistogramBinRange(ValueTables.GetInt(66), ValueTables.GetInt(67)),
                new HistogramBinRange(ValueTables.GetInt(68), ValueTables.GetInt(69)),
                new HistogramBinRange(null, ValueTables.GetInt(70)),
            };
        }

        internal static List<HistogramBinRange> CreatePresetB()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(ValueTables.GetInt(71), null),
                new HistogramBinRange(ValueTables.GetInt(72), ValueTables.GetInt(73)),
                new HistogramBinRange(ValueTables.GetInt(74), ValueTables.GetInt(75)),
                new HistogramBinRange(ValueTables.GetInt(76), ValueTables.GetInt(77)),
                new HistogramBinRange(ValueTables.GetInt(78), ValueTables.GetInt(79)),
                new HistogramBinRange(null, ValueTables.GetInt(80)),
            };
        }

        /// <summary>
        /// Starts with the bin open below and ends with the bin open above, the layout also used by
        /// presets D through H.
        /// </summary>
        internal static List<HistogramBinRange> CreatePresetC()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(null, ValueTables.GetInt(81)),
                new HistogramBinRange(ValueTables.GetInt(82), ValueTables.GetInt(27)),
                new HistogramBinRange(ValueTables.GetInt(83), ValueTables.GetInt(48)),
                new HistogramBinRange(ValueTables.GetInt(84), ValueTables.GetInt(85)),
                new HistogramBinRange(ValueTables.GetInt(86), ValueTables.GetInt(23)),
                new HistogramBinRange(ValueTables.GetInt(87), null),
            };
        }

        /// <summary>
        /// The literal 0 and 1 bounds split the bins at zero: with integer bounds, zero closes the
        /// third bin and one opens the fourth.
        /// </summary>
        internal static List<HistogramBinRange> CreatePresetD()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(null, ValueTables.GetInt(53)),
                new HistogramBinRange(ValueTables.GetInt(88), ValueTables.GetInt(89)),
                new HistogramBinRange(ValueTables.GetInt(90), 0),
                new HistogramBinRange(1, ValueTables.GetInt(91)),
                new HistogramBinRange(ValueTables.GetInt(46), ValueTables.GetInt(92)),
                new HistogramBinRange(ValueTables.GetInt(93), null),
            };
        }

        internal static List<HistogramBinRange> CreatePresetE()
        {
            return new List<HistogramBinRange>()
            {
                  new HistogramBinRange(null, ValueTables.GetInt(91)),
                  new HistogramBinRange(ValueTables.GetInt(46), ValueTables.GetInt(94)),
                  new HistogramBinRange(ValueTables.GetInt(95), ValueTables.GetInt(96)),
                  new HistogramBinRange(ValueTables.GetInt(97), ValueTables.GetInt(92)),
                  new HistogramBinRange(ValueTables.GetInt(93), ValueTables.GetInt(98)),
                  new HistogramBinRange(ValueTables.GetInt(99), null),
            };
        }

        /// <summary>
        /// Splits at zero like CreatePresetD, but here zero closes the second bin instead of the
        /// third.
        /// </summary>
        internal static List<HistogramBinRange> CreatePresetF()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(null, ValueTables.GetInt(100)),
                new HistogramBinRange(ValueTables.GetInt(101), 0),
                new HistogramBinRange(1, ValueTables.GetInt(23)),
                new HistogramBinRange(ValueTables.GetInt(87), ValueTables.GetInt(91)),
                new HistogramBinRange(ValueTables.GetInt(46), ValueTables.GetInt(92)),
                new HistogramBinRange(ValueTables.GetInt(93), null),
            };
        }
        internal static List<HistogramBinRange> CreatePresetG()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(null, ValueTables.GetInt(85)),
                new HistogramBinRange(ValueTables.GetInt(86), ValueTables.GetInt(23)),
                new HistogramBinRange(ValueTables.GetInt(87), ValueTables.GetInt(102)),
                new HistogramBinRange(ValueTables.GetInt(37), ValueTables.GetInt(94)),
                new HistogramBinRange(ValueTables.GetInt(95), ValueTables.GetInt(92)),
                new HistogramBinRange(ValueTables.GetInt(93), null)
            };
        }

        internal static List<HistogramBinRange> CreatePresetH()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(null, ValueTables.GetInt(100)),
                new HistogramBinRange(ValueTables.GetInt(101), 0),
                new HistogramBinRange(1, ValueTables.GetInt(23)),
                new HistogramBinRange(ValueTables.GetInt(87), ValueTables.GetInt(91)),
                new HistogramBinRange(ValueTables.GetInt(46), ValueTables.GetInt(92)),
                new HistogramBinRange(ValueTables.GetInt(93), null)
            };
        }
        /// <summary>
        /// Uses the same layout as CreatePresetA and CreatePresetB, with the open-above bin first,
        /// but reads its own table entries.
        /// </summary>
        internal static List<HistogramBinRange> CreatePresetI()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(ValueTables.GetInt(103), null),
                new HistogramBinRange(ValueTables.GetInt(104), ValueTables.GetInt(105)),
                new HistogramBinRange(ValueTables.GetInt(106), ValueTables.GetInt(107)),
                new HistogramBinRange(ValueTables.GetInt(108), ValueTables.GetInt(109)),
                new HistogramBinRange(ValueTables.GetInt(110), ValueTables.GetInt(111)),
                new HistogramBinRange(null, ValueTables.GetInt(112))
            };
        }

        /// <summary>
        /// Splits 0 to maxCurrent into five bins at table fractions of maxCurrent, plus a bin open
        /// above maxCurrent. Each bin starts one above the previous end, so no integer falls into
        /// two bins. For maxCurrent 1000 and a fraction of 0.3, the first bin is 0 to 300 and the
        /// second starts at 301. Math.Round rounds midpoints to even, so 2.5 becomes 2.
        /// </summary>
        internal static List<HistogramBinRange> CreateCurrentBinRanges(int maxCurrent)
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(0, (int)Math.Round(maxCurrent * ValueTables.GetDouble(0))),
                new HistogramBinRange((int)Math.Round(maxCurrent * ValueTables.GetDouble(0)) + 1, (int)Math.Round(maxCurrent * ValueTables.GetDouble(1))),
                new HistogramBinRange((int)Math.Round(maxCurrent * ValueTables.GetDouble(1)) + 1, (int)Math.Round(maxCurrent * ValueTables.GetDouble(2))),
                new HistogramBinRange((int)Math.Round(maxCurrent * ValueTables.GetDouble(2)) + 1, (int)Math.Round(maxCurrent * ValueTables.GetDouble(3))),
                new HistogramBinRange((int)Math.Round(maxCurrent * ValueTables.GetDouble(3)) + 1, maxCurrent),
                new HistogramBinRange(maxCurrent + 1, null)
            };
        }

        /// <summary>
        /// Builds four bins over a range widened past maxVoltage, with the last one open above. As
        /// with the current bins, each bin starts one above the previous end.
        /// </summary>
        internal static List<HistogramBinRange> CreateVoltageBinRanges(int maxVoltage)
        {
            // Raises the maximum by a table fraction: for maxVoltage 200 and a fraction of 0.1,
            // this gives 220.
            double tempMaxVoltage = maxVoltage + maxVoltage * ValueTables.GetDouble(4);
            // Divides the raised maximum into steps. The second bin ends at a table multiple of
            // step, and the third ends at the raised maximum itself.
            double step = tempMaxVoltage / ValueTables.GetDouble(5);
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(0, (int)Math.Round(step)),
                new HistogramBinRange((int)Math.Round(step) + 1, (int)Math.Round(ValueTables.GetDouble(6) * step)),
                new HistogramBinRange((int)Math.Round(ValueTables.GetDouble(6) * step) + 1, (int)Math.Round(tempMaxVoltage)),
                new HistogramBinRange((int)Math.Round(tempMaxVoltage) + 1, null)
            };
        }

        /// <summary>
        /// The first bin is pinned to start at 0, and the last bin is open above.
        /// </summary>
        internal static List<HistogramBinRange> CreatePresetJ()
        {
            return new List<HistogramBinRange>()
            {
                new HistogramBinRange(0, ValueTables.GetInt(113)),
                new HistogramBinRange(ValueTables.GetInt(114), ValueTables.GetInt(115)),
                new HistogramBinRange(ValueTables.GetInt(116), ValueTables.GetInt(117)),
                new HistogramBinRange(ValueTables.GetInt(118), ValueTables.GetInt(119)),
                new HistogramBinRange(ValueTables.GetInt(120), ValueTables.GetInt(121)),
                new HistogramBinRange(ValueTables.GetInt(122), null)
            };
        }

        /// <summary>
        /// Multiplies decaOhms by a table factor, then converts the product with the caller's beta
        /// and r, or with the DRIVER_ constants where those are null.
        /// </summary>
        internal static int? ResistanceToTemperature(int decaOhms, int? beta, int? r)
        {
            var resistance = decaOhms * ValueTables.GetInt(15);
            return (int?)Calculation.ResistanceToTemperature(resistance, beta ?? DRIVER_BETA, r ?? DRIVER_R, 0);
        }

        /// <summary>
        /// Takes the same path as ResistanceToTemperature, with the same scaling, the same
        /// fallbacks and the same zero last argument.
        /// </summary>
        internal static int? ResistanceToTemperatureAlternate(int decaOhms, int? beta, int? r)
        {
            var resistance = decaOhms * ValueTables.GetInt(15);
            return (int?)Calculation.ResistanceToTemperature(resistance, beta ?? DRIVER_BETA, r ?? DRIVER_R, 0);
        }

        /// <summary>
        /// Fills in a missing beta or r with the DRIVER_ constants and hands the work to
        /// CalculateBetaR. Bounds are passed as they stand, without the table scaling applied in
        /// ResistanceToTemperature.
        /// </summary>
        internal static List<HistogramBinRange> ConvertBinRangesToTemperatures(List<HistogramBinRange> binRanges, int? beta, int? r)
        {
            return CalculateBetaR(binRanges, beta ?? DRIVER_BETA, r ?? DRIVER_R);
        }

        /// <summary>
        /// Performs the same conversion as ConvertBinRangesToTemperatures.
        /// </summary>
        internal static List<HistogramBinRange> ConvertBinRangesToTemperaturesAlternate(List<HistogramBinRange> binRanges, int? beta, int? r)
        {
            return CalculateBetaR(binRanges, beta ?? DRIVER_BETA, r ?? DRIVER_R);
        }
        #endregion

        /// <summary>
        /// Returns true only when the list contains ControlContact and familyType is one of the
        /// five CCC4 family values.
        /// </summary>
        internal static bool IsCompatibleDevice(List<DeviceType> deviceTypeList, int? familyType)
        {
            if (deviceTypeList.Contains(DeviceType.ControlContact))
            {
                // A control contact with no family type can't be matched, so it is rejected.
                if (!familyType.HasValue)
                {
                    return false;
                }

                // Only these five family types qualify, and the list is rebuilt on each call.
                var ccc4 = new List<int>
                {
                    (int)ControlContactFamilyType.CCC4_Light,
                    (int)ControlContactFamilyType.CCC4_Standard,
                    (int)ControlContactFamilyType.CCC4_Connect,
                    (int)ControlContactFamilyType.CCC4_Connect_BAB,
                    (int)ControlContactFamilyType.CCC4_Connect_BAB2
                };
                return ccc4.Contains(familyType.Value);
            }

            // Any list without ControlContact, including an empty one, is incompatible, while a
            // null list throws at Contains.
            return false;
        }

        /// <summary>
        /// Converts each resistance bin into a temperature bin and returns the new bins reversed.
        /// For the input bins (null, a) and (a+1, null), the mapping gives (T(a), null) and (null,
        /// T(a+1)), and reversing puts (null, T(a+1)) first. The input list and its items are left
        /// unchanged.
        /// </summary>
        private static List<HistogramBinRange> CalculateBetaR(IEnumerable<HistogramBinRange> binRanges, int beta, int r)
        {
            var result = new List<HistogramBinRange>();
            foreach (var item in binRanges)
            {
                // Swaps the sides: the lower resistance bound becomes the upper temperature bound
                // and the reverse. This keeps each bin ascending when the conversion falls as
                // resistance rises, and an open side stays open on the swapped side.
                int? max = item.LowerBound == null ? null : (int?)Calculation.ResistanceToTemperature(item.LowerBound.Value, beta, r, 0);
                int? min = item.UpperBound == null ? null : (int?)Calculation.ResistanceToTemperature(item.UpperBound.Value, beta, r, 0);

                result.Add(new HistogramBinRange(min, max));
            }

            result.Reverse();    // Vänder så att låg temperatur hamnar först.
            return result;
        }
    }

    /// <summary>
    /// Pair of nullable integer bounds for one histogram bin, where a null bound means the bin is
    /// open on that side.
    /// </summary>
    public class HistogramBinRange : IEquatable<HistogramBinRange>
    {
        internal int? LowerBound { get; set; }

        internal int? UpperBound { get; set; } 

        public HistogramBinRange(int? lowerBound, int? upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        /// <summary>
        /// Two bins are equal when both bounds match, and two nulls count as a match. A null other
        /// gives false. List.Contains and IndexOf use this overload through IEquatable, while calls
        /// made through object keep reference equality.
        /// </summary>
        public bool Equals(HistogramBinRange other)
        {
            return other == null ? false : LowerBound == other.LowerBound && UpperBound == other.UpperBound;
        }
    }

    /// <summary>
    /// Common display fields for a diagnostics entry. Each subclass adds a DriverValue of its own
    /// type, or a list of items.
    /// </summary>
    public abstract class DiagnosticsValue
    {
        public string DisplayName { get; set; }

        public int? DisplayNameExt { get; set; }

        public string DisplayUnit { get; set; }

        protected DiagnosticsValue()
        {

        }
    }

    public class SingleDiagnosticsValue : DiagnosticsValue
    {

        /// <summary>
        /// A null value holds no reading and is distinct from zero.
        /// </summary>
        public long? DriverValue { get; set; }

        public SingleDiagnosticsValue() : base()
        {

        }
    }

    public class TimeDiagnosticsValue : DiagnosticsValue
    {

        /// <summary>
        /// Unsigned and nullable, unlike the signed long of SingleDiagnosticsValue.
        /// </summary>
        public uint? DriverValue { get; set; }

        public TimeDiagnosticsValue() : base()
        {
        }
    }

    public class BitDiagnosticsValue : DiagnosticsValue
    {
        /// <summary>
        /// Not nullable, so an unset bit reads as false.
        /// </summary>
        public bool DriverValue { get; set; }

        public BitDiagnosticsValue() : base()
        {
        }
    }

    public class ListDiagnosticsValue : DiagnosticsValue
    {
        /// <summary>
        /// Left null by the constructor until it is assigned.
        /// </summary>
        public IList<DiagnosticsValueListItem> ListItems { get; set; }

        public ListDiagnosticsValue() : base()
        {
        }
    }

    /// <summary>
    /// One named option in a ListDiagnosticsValue, pairing a display name with an integer driver
    /// value.
    /// </summary>
    public class DiagnosticsValueListItem
    {
        public string DisplayName { get; set; }

        public int DriverValue { get; set; }

    }

    public class DiagnosticsViewModel : FeatureGenerics.ViewModel.FeatureViewModel
    {
        /// <summary>
        /// Stays null after the first constructor until Values is set or Copy runs.
        /// </summary>
        private IList<DiagnosticsValue> _values;

        public DiagnosticsViewModel(
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
          
        }
        /// <summary>
        /// Takes the source's list reference, so both models share one list object. The base.Copy
        /// call runs the base implementation directly, skipping this class's Copy override and its
        /// InvokeViewModelChanged call.
        /// </summary>
        public DiagnosticsViewModel(DiagnosticsViewModel model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            _values = model.Values;
            base.Copy(model);
        }

        /// <summary>
        /// Replacing the list raises PropertyChanged for Values, but changes made inside the list
        /// raise nothing here.
        /// </summary>
        public IList<DiagnosticsValue> Values
        {
            get { return _values; }
            set
            {
                _values = value;
                InvokePropertyChanged("Values");
            }
        }

        /// <summary>
        /// Each typed getter builds a fresh list of the matching items, in Values order, on every
        /// read, so edits to the returned list don't reach Values. Values must be non-null here,
        /// since OfType throws on a null source.
        /// </summary>
        public IList<SingleDiagnosticsValue> SingleDiagnosticsValues
        {
            get { return Values.OfType<SingleDiagnosticsValue>().ToList(); }
        }

        public IList<ListDiagnosticsValue> ListDiagnosticsValues
        {
            get { return Values.OfType<ListDiagnosticsValue>().ToList(); }
        }

        public IList<TimeDiagnosticsValue> TimeDiagnosticsValues
        {
            get { return Values.OfType<TimeDiagnosticsValue>().ToList(); }
        }

        public IList<BitDiagnosticsValue> BitDiagnosticsValues
        {
            get { return Values.OfType<BitDiagnosticsValue>().ToList(); }
        }

        /// <summary>
        /// The clone shares the Values list with this model through the copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new DiagnosticsViewModel(this);
        }

        /// <summary>
        /// Rejects a null model, or a model of another type, with an ArgumentException.
        /// </summary>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            var source = model as DiagnosticsViewModel;

            if (source == null)
            {
                throw new ArgumentException("Object was null or wrong type");
            }

            // Assigns the backing field, so no Values PropertyChanged is raised.
            // InvokeViewModelChanged(false) is raised instead, before base.Copy copies the base
            // state.
            _values = source.Values;

            InvokeViewModelChanged(false);
            base.Copy(source);
        }

        /// <summary>
        /// Overrides with an empty body, so this class adds nothing to the parameter dictionary.
        /// </summary>
        public override void InitializeParameterDictionary()
        {
        }

        /// <summary>
        /// A model of any other type is never equal. Otherwise the comparison is left to
        /// EqualsWithParams, with both flags passed through.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureGenerics.ViewModel.FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var otherViewModel = other as DiagnosticsViewModel;
            if (otherViewModel == null)
            {
                return false;
            }

            return EqualsWithParams(otherViewModel, compareEnable, compareConfiguration);
        }
    }
}
