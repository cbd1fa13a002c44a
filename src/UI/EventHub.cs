/*
 * Publish/subscribe channel per argument type that stores handlers as weak references and calls
 * the live ones in subscription order under a lock, removing collected entries as it goes.
 */
namespace Waiver.UI;

static class EventHub<T>
{
	static List<WeakReference<Action<T>>>? Subscribers;

	static readonly object Lock = new object();
	public static void Publish(T arg)
	{
		lock (Lock)
		{
			if (Subscribers == null)
			{
				return;
			}
			int i = 0;
			while (i < Subscribers.Count)
			{
				if (Subscribers[i].TryGetTarget(out var action))
				{
					action(arg);
					i++;
				}
				else
				{
					Subscribers.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Only a weak reference is stored. The caller must keep the returned delegate referenced, or
	/// it is dropped once collected.
	/// </summary>
	public static Action<T> Subscribe(Action<T> action)
	{

		lock (Lock)
		{
			(Subscribers ??= []).Add(new WeakReference<Action<T>>(action));
		}
			return action;
	}
}
