using System.Windows.Forms;

namespace Config
{
	/// <summary>
	/// Values form a 3x3 grid: 7-9 is the top row, 4-6 the middle and 1-3 the bottom, each running
	/// left to right.
	/// </summary>
	internal enum OnScreen
	{
		Top         = 8,
		Left        = 4,
		Right       = 6,
		Bottom      = 2,
		
		LeftTop     = 7,
		RightTop    = 9,
		LeftBottom  = 1,
		RightBottom = 3,
		
		Center      = 5
	}

	internal enum Versions
	{
		/// <summary>
		/// This is zero, so an unassigned Versions value reads as Any.
		/// </summary>
		Any  = 0,
		Full = 1,
		Free = 2,
		Trial = 3
	}
}
