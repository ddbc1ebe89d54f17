/*
 * Declares the choices of pooling strategy and a generic listener interface for typed MM events.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
	public enum PoolingMethods
	{
		OriginalOrder,
		OriginalOrderSequential,
		RandomBetweenObjects,
		RandomPoolSizeBased
	}

	public interface MMEventListener<T> : MMEventListenerBase
	{
		void OnMMEvent(T eventType);
	}
}
