namespace ValvoZa.Mind.Limiter
{
	/// <summary>
	/// Enum for condition state.
	/// </summary>
	public enum AccessState
	{
		/// <summary>
		/// Start is value 0, so it is the default of an uninitialised AccessState.
		/// </summary>
		Start,
		Wait,
		Finish,
		Success
	}
}
