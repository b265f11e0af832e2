using System;

/// <summary>
/// An item a Heap can hold: it keeps its own slot index so the heap can find and re-sort it, and
/// CompareTo is positive when the item should come out of the heap before the other one.
/// </summary>
public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex { get; set; }
}
