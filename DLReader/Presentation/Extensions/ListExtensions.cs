/*
 * Returns the list element beside a given item, or null if the item is absent or is the only
 * element.
 */
using System.Collections.Generic;

namespace DLReader.Presentation.Extensions {
    public static class ListExtensions {
        public static T ChooseItemNeighbour<T>(this IList<T> list, T item) where T : class {
            if (list.Count == 1)
                return null;

            int index = list.IndexOf(item);
            if (index < 0)
                return null;

            // The last item falls back to its predecessor, so index 2 of 3 gives index 1.
            int neighbourIndex = index == list.Count - 1 ? index - 1 : index + 1;
            return list[neighbourIndex];
        }
    }
}
