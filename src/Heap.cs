using System;

/// <summary>
/// Binary heap with a fixed capacity. RemoveFirst returns the item that compares highest; items
/// remember their slot, so Contains and Update need no search.
/// </summary>
public class Heap<T> where T : class, IHeapItem<T>
{
    private readonly T[] items;
    private int currentItemCount;

    public Heap(int maxHeapSize)
    {
        items = new T[maxHeapSize];
    }

    public int Count
    {
        get { return currentItemCount; }
    }

    public void Add(T item)
    {
        if (currentItemCount == items.Length)
        {
            throw new InvalidOperationException("Heap is full.");
        }

        item.HeapIndex = currentItemCount;
        items[currentItemCount] = item;
        currentItemCount++;
        SortUp(item);
    }

    public T RemoveFirst()
    {
        if (currentItemCount == 0)
        {
            throw new InvalidOperationException("Heap is empty.");
        }

        T first = items[0];
        currentItemCount--;
        // The last item fills the root and sinks to its place.
        items[0] = items[currentItemCount];
        items[0].HeapIndex = 0;
        items[currentItemCount] = null;
        if (currentItemCount > 0)
        {
            SortDown(items[0]);
        }
        return first;
    }

    /// <summary>
    /// Re-sorts an item whose priority went up (e.g. a node that found a cheaper path).
    /// </summary>
    public void Update(T item)
    {
        SortUp(item);
    }

    public bool Contains(T item)
    {
        // The stored index may be stale from another heap, so the slot must really hold the item.
        int index = item.HeapIndex;
        return index >= 0 && index < currentItemCount && ReferenceEquals(items[index], item);
    }

    private void SortDown(T item)
    {
        while (true)
        {
            int childLeft = item.HeapIndex * 2 + 1;
            int childRight = item.HeapIndex * 2 + 2;

            if (childLeft >= currentItemCount)
            {
                return;
            }

            int swapIndex = childLeft;
            if (childRight < currentItemCount && items[childRight].CompareTo(items[childLeft]) > 0)
            {
                swapIndex = childRight;
            }

            if (item.CompareTo(items[swapIndex]) >= 0)
            {
                return;
            }

            Swap(item, items[swapIndex]);
        }
    }

    private void SortUp(T item)
    {
        while (item.HeapIndex > 0)
        {
            T parent = items[(item.HeapIndex - 1) / 2];
            if (item.CompareTo(parent) <= 0)
            {
                return;
            }

            Swap(item, parent);
        }
    }

    private void Swap(T a, T b)
    {
        items[a.HeapIndex] = b;
        items[b.HeapIndex] = a;
        int indexA = a.HeapIndex;
        a.HeapIndex = b.HeapIndex;
        b.HeapIndex = indexA;
    }
}
