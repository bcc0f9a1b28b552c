// Stand-in for the Task type the Parse SDK hands back: already finished, and ContinueWith runs at once on the caller's thread.
using System;

namespace Parse
{
	public class Task
	{
		internal Task(Exception error) { Exception = error == null ? null : error as AggregateException ?? new AggregateException(error); }

		public AggregateException Exception { get; private set; }
		public bool IsFaulted { get { return Exception != null; } }

		public Task ContinueWith(Action<Task> continuation) { return Run(() => { continuation(this); return 0; }); }
		public Task<TResult> ContinueWith<TResult>(Func<Task, TResult> continuation) { return Run(() => continuation(this)); }

		internal static Task<T> Run<T>(Func<T> body)
		{
			try { return new Task<T>(body(), null); }
			catch (Exception e) { return new Task<T>(default(T), e); }
		}
	}

	public class Task<T> : Task
	{
		readonly T result;
		internal Task(T result, Exception error) : base(error) { this.result = result; }

		public T Result { get { if (IsFaulted) throw Exception; return result; } }

		public Task ContinueWith(Action<Task<T>> continuation) { return Run(() => { continuation(this); return 0; }); }
		public Task<TResult> ContinueWith<TResult>(Func<Task<T>, TResult> continuation) { return Run(() => continuation(this)); }
	}
}
