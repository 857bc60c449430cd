// Stands in for uTools (the uGUI tween library): Tween<T>, a tween between two values of T; the
// subclass says where the value lives and how to blend it.
namespace uTools
{
	public abstract class Tween<T> : Tweener
	{
		public T from;
		public T to;

		public abstract T value { get; set; }
	}
}
