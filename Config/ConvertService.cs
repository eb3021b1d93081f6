/// <summary>
/// Converts in both directions between bool and YesNo.
/// </summary>
internal abstract class ConvertService
{
	#region YES - NO it is Bool

	public static YesNo ToYesNo( bool source )
	{
		if ( ! source )
			return YesNo.No;
		else
			return YesNo.Yes;
	}

	public static bool ToBoolean( YesNo source )
	{
		// Any value other than Yes yields false.
		return ( source == YesNo.Yes );
	}

	#endregion
}
