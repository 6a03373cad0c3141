/*
 * Contract for a sensor that groups several tag sensors, each looked up or checked by a string
 * name, with all names listed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorriTra.AI
{
	public interface IMultiTagSensor
	{
		ITagSensor GetSensor( string region );
		bool HasSensor( string sensorName );
		IEnumerable<string> SensorNames { get; }
	}
}
