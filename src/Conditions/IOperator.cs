/*
 * Declares an interface exposing only a read-only integer Order to implementers.
 */
namespace ValvoZa.Mind.Conditions
{
	public interface IOperator {
		int Order { get; }
	}
}
