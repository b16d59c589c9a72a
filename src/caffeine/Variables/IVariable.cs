/*
 * Observable value contract: set, set and notify, and subscribe, optionally receiving the current
 * value at once.
 */
using System;

namespace Caffeine.Variables
{
	public interface IVariable<T>
	{
		public T Value { get; set; }
		public void SetValueAndNotify(T value);
		public void Subscribe(Action<T> subscriber, bool notifyCurrentValue = false);
		public void Unsubscribe(Action<T> subscriber);
	}
}
