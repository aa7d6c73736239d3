// Stand-in for Forge Networking's BeardedManStudios.Threading.Task: runs an action on a worker
// thread, after an optional delay in milliseconds.
using System;

namespace BeardedManStudios.Threading
{
	public static class Task
	{
		public static void Run(Action expression, int delayOrSleep = 0)
		{
			System.Threading.Tasks.Task.Run(async () =>
			{
				if (delayOrSleep > 0) await System.Threading.Tasks.Task.Delay(delayOrSleep);
				try { expression(); } catch (Exception e) { UnityEngine.Debug.LogException(e); }
			});
		}
	}
}
