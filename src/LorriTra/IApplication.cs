/*
 * Contract for an application object that can be asked to quit.
 */
namespace LorriTra
{
	public interface IApplication
	{
		void Quit();
	}
}
