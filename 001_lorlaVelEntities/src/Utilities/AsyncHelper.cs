using System;
using System.Threading.Tasks;

namespace lorlaVel.Utilities{
	public static class AsyncHelper{
		/// <summary>
		/// Runs the task on the thread pool and waits for its result, so its continuations never
		/// wait for a UI thread that is blocked here. A failure rethrows the task's own exception.
		/// </summary>
		public static T RunSync<T>( Func<Task<T>> func ) => Task.Run( func ).GetAwaiter().GetResult();
	}
}
