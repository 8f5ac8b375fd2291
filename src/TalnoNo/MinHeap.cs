/*
 * Keeps items in a list laid out as a binary tree, where index i has children 2i+1 and 2i+2 and no
 * child compares smaller than its parent, so the smallest item is always at index 0. Add appends
 * and sifts the new item up; ExtractFirst moves the last item to the root and sifts it down. Items
 * that compare equal come out in no set order.
 */
using System;
using System.Collections.Generic;

namespace TalnoNo
{
    /// <summary>
    /// A binary heap that hands back its smallest item first (the pathfinder's open list).
    /// </summary>
    public class MinHeap<T> where T : IComparable<T>
    {
        List<T> items;

        public MinHeap(int capacity)
        {
            items = new List<T>(capacity);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(T item)
        {
            items.Add(item);
            int child = items.Count - 1;
            while (child > 0)
            {
                // For example, children at 3 and 4 both have their parent at (3-1)/2 = (4-1)/2 =
                // 1.
                int parent = (child - 1) / 2;
                // Stopping on equal as well as greater leaves an equal item below its parent and
                // saves a swap.
                if (items[child].CompareTo(items[parent]) >= 0)
                    break;
                Swap(child, parent);
                child = parent;
            }
        }

        public T ExtractFirst()
        {
            // Requires Count > 0: on an empty heap, items[0] throws ArgumentOutOfRangeException.
            T first = items[0];
            int last = items.Count - 1;
            // For example, with [1,3,2,5], 1 is returned and 5 moves to the root, giving [5,3,2].
            // Its smaller child 2 at index 2 swaps up, giving [2,3,5]. With a single item, the
            // item is copied onto itself and removed, and the loop ends at once.
            items[0] = items[last];
            items.RemoveAt(last);

            int parent = 0;
            while (true)
            {
                int smallest = parent;
                int left = parent * 2 + 1;
                int right = left + 1;
                if (left < items.Count && items[left].CompareTo(items[smallest]) < 0)
                    smallest = left;
                if (right < items.Count && items[right].CompareTo(items[smallest]) < 0)
                    smallest = right;
                if (smallest == parent)
                    break;
                Swap(parent, smallest);
                parent = smallest;
            }
            return first;
        }

        void Swap(int a, int b)
        {
            T temp = items[a];
            items[a] = items[b];
            items[b] = temp;
        }
    }
}
