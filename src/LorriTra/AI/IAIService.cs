/*
 * Contract for adding and removing AI rigs from a service.
 */
namespace LorriTra.AI
{
	public interface IAIService
	{
		void AddAIRig( IAIRig rig );
		void RemoveAIRig( IAIRig rig );
	}
}
