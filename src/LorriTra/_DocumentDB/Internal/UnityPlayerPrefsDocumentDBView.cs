/*
 * Adds no members; its base pairs UnityPlayerPrefsDocumentDB with IDocumentDB.
 */
namespace LorriTra._DocumentDB.Internal
{
	public class UnityPlayerPrefsDocumentDBView : Context.ContextDefinitionBase<UnityPlayerPrefsDocumentDB, IDocumentDB>
	{

	}
}
