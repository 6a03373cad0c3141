/*
 * Exposes display logic for a float timer value and an int difficulty value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.Gameplay
{
	public interface ISimpleShootLoopFlowMapping
	{
		IValueDisplayLogic<float> TimerDisplay { get; }
		IValueDisplayLogic<int> DifficultyDisplay { get; }
	}
}
