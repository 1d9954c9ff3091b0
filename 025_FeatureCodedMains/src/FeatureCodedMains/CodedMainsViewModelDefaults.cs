using System.Collections.Generic;

namespace FeatureCodedMains
{
	/// <summary>
	/// Class CodedMainsViewModelDefaults.
	/// </summary>
	public static class CodedMainsViewModelDefaults
	{
		/// <summary>
		/// Gets the fade time index.
		/// </summary>
		/// <value>The fade time index.</value>
		public static Dictionary<int, string> FadeTimeIndex { get { return new Dictionary<int, string>
		{
			{0, Strings.X0s},
			{1, Strings.X01s},
			{3, Strings.X02s},
			{4, Strings.X03s},
			{5, Strings.X04s},
			{6, Strings.X05s},
			{7, Strings.X06s},
			{8, Strings.X07s},
			{9, Strings.X08s},
			{10, Strings.X09s},
			{11, Strings.X10s},
			{12, Strings.X15s},
			{13, Strings.X20s},
			{14, Strings.X25s},
			{15, Strings.X30s},
			{16, Strings.X35s}
		}; } }

		/// <summary>
		/// Gets the fade time seconds.
		/// </summary>
		/// <value>The fade time seconds.</value>
		public static Dictionary<int, string> FadeTimeSeconds { get { return new Dictionary<int, string>
		{
			{0, Strings.X1},
			{1, Strings.X45},
			{3, Strings.X9},
			{4, Strings.X3},
			{5, Strings.X95},
			{6, Strings.X4},
			{7, Strings.X2},
			{8, Strings.X15},
			{9, Strings.X7},
			{10, Strings.X06},
			{11, Strings.X05},
			{12, Strings.X5},
			{13, Strings.X65},
			{14, Strings.X6},
			{15, Strings.X55},
			{16, Strings.X8}
		}; } }

		/// <summary>
		/// Gets the fast fade times index.
		/// </summary>
		/// <value>The fast fade times index.</value>
		public static Dictionary<int, string> FastFadeTimesIndex { get { return new Dictionary<int, string>
		{
			{0, Strings.X0s},
			{1, Strings.X01s},
			{3, Strings.X02s},
			{4, Strings.X03s},
			{5, Strings.X04s},
			{6, Strings.X05s},
			{7, Strings.X06s},
			{8, Strings.X07s},
			{9, Strings.X08s},
			{10, Strings.X09s},
			{11, Strings.X10s},
			{12, Strings.X15s},
			{13, Strings.X20s},
			{14, Strings.X25s},
			{15, Strings.X30s},
			{16, Strings.X35s},

			{17, Strings.X100ms},
			{18, Strings.X110ms},
			{2, Strings.X55ms},
			{22, Strings.X60ms},
			{23, Strings.X65ms},
			{24, Strings.X70ms},
			{25, Strings.X80ms},
			
			{35, Strings.X750ms},
			{36, Strings.X500ms},
			{37, Strings.X300ms},
			{38, Strings.X1000ms},
			{26, Strings.X90ms}
		}; } }

		/// <summary>
		/// Gets the fast fade times seconds.
		/// </summary>
		/// <value>The fast fade times seconds.</value>
		public static Dictionary<int, string> FastFadeTimesSeconds { get { return new Dictionary<int, string>
		{
			{0, Strings.X700us},
			{1, Strings.X750us},
			{3, Strings.X550us},
			{4, Strings.X600us},
			{5, Strings.X1750us},
			{6, Strings.X1500us},
			{7, Strings.X1ms},
			{8, Strings.X800us},
			{9, Strings.X850us},
			{10, Strings.X030s},
			{11, Strings.X035s},
			{12, Strings.X025s},
			{13, Strings.X027},
			{14, Strings.X026},
			{15, Strings.X034s},
			{16, Strings.X038},
			{17, Strings.X031},
			{18, Strings.X033},
			{2, Strings.X45us},
			{22, Strings.X50us},
			{23, Strings.X40us},
			{24, Strings.X32us},
			{25, Strings.X35us},
			{35, Strings.X45s},
			{36, Strings.X44s},
			{37, Strings.X40s},
			{38, Strings.X42s},
			{26, Strings.X330u}
		}; } }
	}
}
