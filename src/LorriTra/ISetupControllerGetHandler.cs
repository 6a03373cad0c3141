/*
 * Callback that receives a tag and a string-to-string dictionary of situation data.
 */
using System.Collections.Generic;

namespace LorriTra
{
	public interface ISetupControllerGetHandler
	{
		void OnSetupControllerGet(string tag, Dictionary<string, string> situationData);
	}
}
