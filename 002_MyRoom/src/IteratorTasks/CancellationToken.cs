/*
 * A value-type view of a CancellationTokenSource; a default token, such as None, has no source, so
 * it never reports cancellation and ignores registrations.
 */
namespace IteratorTasks {
	public struct CancellationToken {
		CancellationTokenSource _source;

		internal CancellationToken( CancellationTokenSource source ) {
			_source = source;
		}

		public bool IsCancellationRequested {
			get { return _source != null ? _source.IsCancellationRequested : false; }
		}

		public void Register( System.Action onCanceled ) {
			if (_source != null) {
				_source.Canceled += onCanceled;
			}
		}

		public void ThrowIfCancellationRequested() {
			if ( IsCancellationRequested ) {
				// Throws the source's stored reason when one is set, otherwise a new
				// TaskCanceledException.
				System.Exception exception = _source.CancelReason != null ? _source.CancelReason : new TaskCanceledException();
				throw exception;
			}
		}

		public static CancellationToken None = default(CancellationToken);
	}
}
