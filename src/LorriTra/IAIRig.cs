/*
 * Disposable AI rig that pairs an IAgent with a Tree from Behave.Runtime and is prepared through
 * Initialize.
 */
using System;
using Behave.Runtime;

namespace LorriTra
{
	public interface IAIRig: IDisposable
	{
		IAgent Agent { get; }
		Tree Tree { get; }
		void Initialize();
	}
}
