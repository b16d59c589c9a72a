/*
 * ObservableList hides List's Add, AddRange, Remove and Clear with versions that raise OnModified
 * after the change; calls made through a List<T> or IList<T> reference reach the base methods and
 * raise nothing.
 */
using System;
using System.Collections.Generic;

namespace Caffeine.Editor.Utilities
{
	public class CollectionUtilities
	{ }

	public class ObservableList<T> : List<T>
	{
		public event Action OnModified;

		public new void Add(T item)
		{
			base.Add(item);
			OnModified?.Invoke();
		}

		public new void AddRange(IEnumerable<T> collection)
		{
			base.AddRange(collection);
			OnModified?.Invoke();
		}

		public new void Remove(T item)
		{
			// OnModified fires only when the item was actually found and removed.
			var wasRemoved = base.Remove(item);
			if (wasRemoved)
			{
				OnModified?.Invoke();
			}
		}

		public new void Clear()
		{
			base.Clear();
			OnModified?.Invoke();
		}
	}
}
