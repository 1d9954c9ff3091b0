/*
 * Bundles four integer parameters (stop voltage, stop level, start voltage and start level) into
 * one composite Parameter that callers treat as a single value. Each child is held in its own
 * field and also in a key-to-parameter map, and the aggregate operations (validity, equality,
 * clipping, validation, serialization and event wiring) all walk that map. A change on any child
 * is re-raised as this parameter's own change, so listeners only watch the composite. Copy
 * detaches that forwarding while the children are overwritten, reattaches it, then raises one
 * Value change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FeatureGenerics.ViewModel;

namespace FeatureAmpDim
{
	public class AmpDimValuesParameter : Parameter
	{
		/// <summary>
		/// Each constructor fills this map once through AddParameters, and the aggregate members
		/// depend on it holding the four children.
		/// </summary>
		private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
		/// <summary>
		/// Field initializers run for both constructors; the copy constructor then assigns the
		/// results of Clone to these fields, which readonly fields allow inside a constructor.
		/// </summary>
		private readonly Parameter<int> _stopVoltage = new Parameter<int>(ParameterKeys.StopVoltageKey, Strings.LocalizedTextFirst);
		private readonly Parameter<int> _stopLevel = new Parameter<int>(ParameterKeys.StopLevelKey, Strings.LocalizedTextSecond);
		private readonly Parameter<int> _startVoltage = new Parameter<int>(ParameterKeys.StartVoltageKey, Strings.LocalizedTextThird);
		private readonly Parameter<int> _startLevel = new Parameter<int>(ParameterKeys.StartLevelKey, Strings.LocalizedTextFourth);
		/// <summary>
		/// The map is filled before ranges and values are set, and subscription happens last, so
		/// setting these defaults forwards no change events.
		/// </summary>
		public AmpDimValuesParameter() : base(ParameterKeys.ParameterName, "")
		{
			AddParameters();
			_stopVoltage.Min = ResourceTables.GetInt(18);
			_stopVoltage.Max = ResourceTables.GetInt(11);
			_stopVoltage.Value = ResourceTables.GetInt(27);
			_stopLevel.Min = ResourceTables.GetInt(25);
			_stopLevel.Max = ResourceTables.GetInt(6);
			_stopLevel.Value = ResourceTables.GetInt(28);
			_startVoltage.Min = ResourceTables.GetInt(16);
			_startVoltage.Max = ResourceTables.GetInt(17);
			_startVoltage.Value = ResourceTables.GetInt(11);
			_startLevel.Min = ResourceTables.GetInt(7);
			_startLevel.Max = ResourceTables.GetInt(6);
			_startLevel.Value = ResourceTables.GetInt(6);
			SubscribeToParameters();
		}
		/// <summary>
		/// Every child field is replaced by its source's Clone result, and the map and the
		/// subscriptions are then built on those instances rather than on the source's.
		/// </summary>
		public AmpDimValuesParameter(AmpDimValuesParameter values) : base(values.Name, "")
		{
			UnsubscribeFromParameters();
			_stopVoltage = (Parameter<int>) ((Parameter) values.StopVoltage).Clone();
			_stopLevel = (Parameter<int>) ((Parameter) values.StopLevel).Clone();
			_startVoltage = (Parameter<int>) ((Parameter) values.StartVoltage).Clone();
			_startLevel = (Parameter<int>) ((Parameter) values.StartLevel).Clone();
			AddParameters();
			SubscribeToParameters();
		}
		public Parameter<int> StopVoltage => _stopVoltage;
		public Parameter<int> StopLevel => _stopLevel;
		public Parameter<int> StartVoltage => _startVoltage;
		public Parameter<int> StartLevel => _startLevel;
		/// <summary>
		/// Valid only when every child is valid; &amp;= checks all children without stopping at the
		/// first failure, and an empty map would yield true.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				bool isValid = true;
				using (Dictionary<string, Parameter>.ValueCollection.Enumerator enumerator = _parameters.Values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Parameter parameter = enumerator.Current;
						isValid &= parameter.IsValid;
					}
				}

				return isValid;
			}
		}

		/// <summary>
		/// Visible within the assembly so Equals can look up the other instance's children by key.
		/// </summary>
		internal Dictionary<string, Parameter> ParameterMap
		{
			get
			{
				return _parameters;
			}
		}

		[SuppressMessage("ReSharper", "UseStringInterpolation")]
		public override string ToString()
		{
			string result = string.Empty;
			// Each line is name, separator and value, and the lines follow the fixed order stop
			// voltage, stop level, start voltage, start level.
			result += string.Format(string.Concat(StopVoltage.Name, StringLookup.cw(31102), StopVoltage.Value, Environment.NewLine));
			result += string.Format(string.Concat(StopLevel.Name, StringLookup.cw(31102), StopLevel.Value, Environment.NewLine));
			result += string.Format(string.Concat(StartVoltage.Name, StringLookup.cw(31102), StartVoltage.Value, Environment.NewLine));
			result += string.Format(string.Concat(StartLevel.Name, StringLookup.cw(31102), StartLevel.Value, Environment.NewLine));
			return result;
		}

		public override void Copy(Parameter other)
		{
			// A direct cast, so an argument of any other type throws InvalidCastException, and a
			// null argument fails at the first child access.
			AmpDimValuesParameter source = (AmpDimValuesParameter) other;
			// Detaching here keeps the four child copies from each raising a forwarded event;
			// listeners get only the single Value change at the end.
			UnsubscribeFromParameters();
			_stopVoltage.Copy(source.StopVoltage);
			_stopLevel.Copy(source.StopLevel);
			_startVoltage.Copy(source.StartVoltage);
			_startLevel.Copy(source.StartLevel);
			// Status and message are taken straight from the source, not recomputed from the
			// copied children.
			base.Status = source.Status;
			StatusMessage = source.StatusMessage;
			SubscribeToParameters();
			base.InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
		}

		public override object Clone()
		{
			return new AmpDimValuesParameter(this);
		}

		public override bool Equals(Parameter other)
		{
			// Null or any other type is never equal.
			AmpDimValuesParameter otherValues = other as AmpDimValuesParameter;
			if (otherValues == null)
			{
				return false;
			}

			bool isEqual = true;
			using (Dictionary<string, Parameter>.Enumerator enumerator = _parameters.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, Parameter> pair = enumerator.Current;
					// Each child is compared with the entry under the same key in the other map; a
					// missing key would throw KeyNotFoundException, but both instances build their
					// maps from the same four keys.
					isEqual &= pair.Value.Equals(otherValues.ParameterMap[pair.Key]);
				}
			}

			return isEqual;
		}

		/// <summary>
		/// Clips every child, then sets this parameter's status and message from the children's
		/// combined status through ViewModelUtility.
		/// </summary>
		public override void Clip()
		{
			using (Dictionary<string, Parameter>.ValueCollection.Enumerator enumerator = _parameters.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Parameter parameter = enumerator.Current;
					parameter.Clip();
				}
			}

			_status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
		}

		/// <summary>
		/// Same pattern as Clip, with validation in place of clipping.
		/// </summary>
		public override void Validate()
		{
			using (Dictionary<string, Parameter>.ValueCollection.Enumerator enumerator = _parameters.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Parameter parameter = enumerator.Current;
					parameter.Validate();
				}
			}

			_status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
		}

		public override SerializedFeatureItemData Serialize()
		{
			// The composite becomes a container named by ReadableName with empty fields, and each
			// child's serialized item is appended in the order the map enumerates them.
			SerializedFeatureItemData data = new SerializedFeatureItemData(base.ReadableName, "", "", null);
			using (Dictionary<string, Parameter>.ValueCollection.Enumerator enumerator = _parameters.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Parameter parameter = enumerator.Current;
					data.ItemValues.Add(parameter.Serialize());
				}
			}

			return data;
		}

		private void SubscribeToParameters()
		{
			using (Dictionary<string, Parameter>.ValueCollection.Enumerator enumerator = _parameters.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Parameter parameter = enumerator.Current;
					// Subscribe and unsubscribe walk the same map, so they pair up only while it
					// holds the same instances.
					parameter.ParameterChanged += OnParameterChanged;
				}
			}
		}

		private void UnsubscribeFromParameters()
		{
			using (Dictionary<string, Parameter>.ValueCollection.Enumerator enumerator = _parameters.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Parameter parameter = enumerator.Current;
					parameter.ParameterChanged -= OnParameterChanged;
				}
			}
		}

		/// <summary>
		/// Passes on which property changed, but not which child it came from.
		/// </summary>
		private void OnParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
		{
			base.InvokeParameterChanged(eventArgs.PropertyThatChanged);
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so this may run only once per instance and the
		/// four key strings must differ.
		/// </summary>
		private void AddParameters()
		{
			_parameters.Add(ParameterKeys.StopVoltageKey, _stopVoltage);
			_parameters.Add(ParameterKeys.StopLevelKey, _stopLevel);
			_parameters.Add(ParameterKeys.StartVoltageKey, _startVoltage);
			_parameters.Add(ParameterKeys.StartLevelKey, _startLevel);
		}

		[SuppressMessage("ReSharper", "HeuristicUnreachableCode")]
		[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class holds named values for the interface.")]
		private static class ParameterKeys
		{
			public static string ParameterName
			{
				get
				{
					return StringLookup.cw(31097);
				}
			}

			public static string StopVoltageKey
			{
				get
				{
					return StringLookup.cw(30961);
				}
			}

			public static string StopLevelKey
			{
				get
				{
					return StringLookup.cw(30928);
				}
			}

			public static string StartVoltageKey
			{
				get
				{
					return StringLookup.cw(30954);
				}
			}

			public static string StartLevelKey
			{
				get
				{
					return StringLookup.cw(30916);
				}
			}
		}
	}
}
