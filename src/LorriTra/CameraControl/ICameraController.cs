/*
 * Contract for a disposable camera controller that adds, removes and fetches behaviours by name,
 * and cross-fades from one named behaviour to another.
 */
using System;
using UnityEngine;

namespace LorriTra.CameraControl
{
	public interface ICameraController: IDisposable
	{
		void Initialize();

		void AddCameraBehaviour( string name, ICameraBehaviour behaviour );
		void RemoveCameraBehaviour( string name );
		TBehaviour GetCameraBehaviour<TBehaviour>( string name )
			where TBehaviour: class, ICameraBehaviour;
		void CrossFade( string from, string to, int duration );
	}
}
