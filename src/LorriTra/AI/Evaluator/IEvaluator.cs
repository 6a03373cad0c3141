/*
 * Contract for any object that computes and returns a value of type TValue on request.
 */
namespace LorriTra.AI.Evaluator
{
	public interface IEvaluator<TValue>
	{
		TValue Evaluate();
	}
}
