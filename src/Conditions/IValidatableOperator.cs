namespace ValvoZa.Mind.Conditions
{
	/// <summary>
	/// The interface that can be implemented by conditions.
	/// This interface may only contain methods that can be called against a not-started condition
	/// and must not have side-effects.
	/// </summary>
	/// <remarks>Do not apply on operators, but on conditions.</remarks>
	public interface IValidatableOperator {
		/// <summary>
		/// Indicates if the instance is correctly set up and is ready to be used.
		/// </summary>
		/// <returns>True iff is correctly working at runtime</returns>
		bool CheckValid();
	}
}
