/*
 * Abstract MonoBehaviour base; subclasses decide how queued and scheduled actions run.
 */
using System;
using UnityEngine;

namespace Game
{
	public abstract class CallbackBehaviour : MonoBehaviour
	{
		public abstract void QueueAction(Action action);

		public abstract void ScheduleAction(Action action);
	}
}
