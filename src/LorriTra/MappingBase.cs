/*
 * Common base for mappings; views cast it to the interface they need.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class MappingBase : MonoBehaviour
	{
	}
}
