/*
 * Utilities for running an action over a sequence and for partitioning a list into sublists,
 * either as consecutive blocks (GroupByCount) or dealt out in turn (GroupInto).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.Collections
{
    public static class ListExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Splits the list into consecutive blocks of ceil(n/count) items, creating fewer than
        /// count lists when that block size would leave trailing lists empty.
        /// </summary>
        public static List<List<T>> GroupByCount<T>(this List<T> list, int count)
        {
            var lists = new List<List<T>>();

            int itemsPerList = (int)Math.Ceiling((double)list.Count / count);

            // Example: 5 items and count 4 give blocks of 2, and 5 < 8, so only ceil(5/2) = 3
            // lists are made, sized 2, 2, 1.
            if (list.Count < count * itemsPerList)
            {
                int listsCount = (int)Math.Ceiling((double)list.Count / itemsPerList);

                for (int i = 0; i < listsCount; i++)
                {
                    lists.Add(new List<T>());
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    lists.Add(new List<T>());
                }
            }

            int counter = 0;

            for (int i = 0; i < lists.Count; i++)
            {
                // The final list takes whatever remains, which can be fewer than itemsPerList.
                var range = (counter + itemsPerList) < list.Count ? list.GetRange(counter, itemsPerList) : list.GetRange(counter, list.Count - counter);
                lists[i].AddRange(range);
                counter += itemsPerList;
            }

            return lists;
        }

        /// <summary>
        /// Deals items round-robin, so item i goes to list i mod listsCount; 5 items into 2 lists
        /// gives [0,2,4] and [1,3], and lists that receive nothing still appear empty.
        /// </summary>
        public static List<List<T>> GroupInto<T>(this List<T> list, int listsCount)
        {
            var lists = new List<List<T>>();

            for (int i = 0; i < listsCount; i++)
            {
                lists.Add(new List<T>());
            }

            int counter = 0;

            foreach (var item in list)
            {
                if (counter >= listsCount)
                {
                    counter = 0;
                }

                lists[counter].Add(item);
                counter++;
            }

            return lists;
        }
    }
}
