/*
 * Contracts for tag-based sensing: a point containment check, a check of whether an object is
 * sensed under a tag, and a sensor that counts tagged objects and raises enter and exit events.
 */
using UnityEngine;
using System;

namespace LorriTra.AI
{
	public interface IPointChecker
	{
		bool ContainsPoint( Vector3 point );
	}


	public interface ITagObjectSensor
	{
		bool IsObjectSensed( object collider, string tag );
	}


	public interface ITagSensor
	{
		int Count { get; }
		int CountContainedObjectWithTags( string tag );

		event EventHandler<TagSensorEventArgs> ObjectEnter;
		event EventHandler<TagSensorEventArgs> ObjectExit;

		/// <summary>
		/// The result is typed as object, so callers must cast it to use it.
		/// </summary>
		object GetFirstObjectWithTag( string tag );
		bool ContainsPoint( Vector3 point );
	}
}
