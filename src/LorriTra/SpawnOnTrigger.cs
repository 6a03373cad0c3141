/*
 * Spawns a prefab at the position of each collider entering the trigger, with a fixed rotation,
 * and removes the spawned copy after a set delay.
 */
using System.Collections;
using UnityEngine;

namespace LorriTra
{
	public class SpawnOnTrigger : MonoBehaviour
	{
		[SerializeField]
		GameObject _Prefab;

		[SerializeField]
		Quaternion _RotationOfSpawnedObject = Quaternion.identity;
		[SerializeField]
		float _DurationOfSpawnedObjects = 1f;

		void OnTriggerEnter(Collider other)
		{
			var instance = GameObject.Instantiate(_Prefab);
			instance.transform.position = other.transform.position;
			instance.transform.rotation = _RotationOfSpawnedObject;

			// A duration of zero or less skips the timed destroy, so the spawned object stays.
			if (_DurationOfSpawnedObjects > 0)
			{
				StartCoroutine(DestroyAfter(instance, _DurationOfSpawnedObjects));
			}
		}

		IEnumerator DestroyAfter(GameObject instance, float delay)
		{
			yield return new WaitForSeconds(delay);

			GameObject.Destroy(instance);
		}
	}
}
