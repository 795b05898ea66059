/*
 * Static helpers for picking, counting, searching, folding, joining and sorting sequences. Each
 * MaxBy and MaxByOrNull overload packs its arguments into a predicate array and forwards it to one
 * core method, which keeps the best element by comparing integer scores in order. The float and
 * int scans that follow read the input once and keep the first maximum. The sorting helpers
 * reorder arrays and lists in place and keep equal elements in their original order. The class has
 * no fields, so no call keeps state for the next one.
 */
using System;
using System.Collections.Generic;

namespace App {

    public static class SequenceOps {

        // min-max Int

        public static T MaxBy<T>(IEnumerable<T> array, Func<T, int> predicate1, T def) {
            // Each MaxBy overload only builds the predicate array; a null filter means every
            // element is considered.
            return MaxByCore(array, null, new[] { predicate1 }, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Func<T, int> predicate1, Func<T, int> predicate2, T def) {
            return MaxByCore(array, null, new[] { predicate1, predicate2 }, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Func<T, int> predicate1, Func<T, int> predicate2, Func<T, int> predicate3, T def) {
            return MaxByCore(array, null, new[] { predicate1, predicate2, predicate3 }, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Predicate<T> filter, T def) {
            // With no predicates the core method stops at the first element that passes the
            // filter, so this returns that element, or def when none passes.
            return MaxByCore(array, filter, null, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int> predicate1, T def) {
            return MaxByCore(array, filter, new[] { predicate1 }, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int> predicate1, Func<T, int> predicate2, T def) {
            return MaxByCore(array, filter, new[] { predicate1, predicate2 }, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int> predicate1, Func<T, int> predicate2,
                Func<T, int> predicate3, T def) {
            return MaxByCore(array, filter, new[] { predicate1, predicate2, predicate3 }, def);
        }

        public static T MaxBy<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int>[] predicates, T def) {
            return MaxByCore(array, filter, predicates, def);
        }

        /// <summary>
        /// Compares elements by their scores lexicographically: predicate 0 decides, and later
        /// predicates only break ties. Returns def when the sequence is null, empty, or has no
        /// element that passes the filter. When two elements tie on every score, the earlier one is
        /// kept.
        /// </summary>
        static T MaxByCore<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int>[] predicates, T def) {
            if (array == null) return def;

            // reset stays true until the first element passes the filter, so that element is taken
            // whatever its scores are.
            bool reset = true;
            T obj = def;
            int numPredicates = predicates == null ? 0 : predicates.Length;
            int[] scores = null;

            if (numPredicates > 0) {
                // scores holds the current winner's score for each predicate, in the same order as
                // predicates.
                scores = new int[numPredicates];
            }

            foreach (T element in array) {
                if (filter != null && !filter(element)) continue;

                if (numPredicates > 0) {
                    if (reset) {
                        for (int i = 0; i<numPredicates; i++) {
                            int s = predicates[i](element);
                            scores[i] = s;
                        }
                        obj = element;
                        reset = false;
                    } else {
                        // Walks the predicates in order until one differs. Example with two
                        // predicates and a winner scoring (3,1): an element scoring (3,5) ties on
                        // predicate 0 and wins on predicate 1. Then (4,0) wins on predicate 0.
                        // Then (2,9) loses on predicate 0, and the loop stops without calling
                        // predicate 1.
                        for (int i = 0; i<numPredicates; i++) {
                            int s = predicates[i](element);
                            int prevScore = scores[i];
                            if (s>prevScore) {
                                scores[i] = s;
                                obj = element;
                                // remaining items reevaluate
                                for (int k = i+1; k<numPredicates; k++) {
                                    // Scores after index i were not yet computed for this element,
                                    // so they are filled in now; otherwise the old winner's scores
                                    // would judge later ties. For example, after (4,0) replaces
                                    // (3,5), scores[1] becomes 0, not 5.
                                    scores[k] = predicates[k](element);
                                }
                                break;
                            } else if (s<prevScore) {
                                // A lower score on an earlier predicate settles the comparison,
                                // and later predicates are not called.
                                break;
                            }
                        }
                    }
                } else {
                    // Without predicates, the first element that passes the filter is the result
                    // and the loop ends.
                    obj = element;
                    reset = false;
                    break;
                }
            }

            return obj;
        }

        // min-max nullable Int

        public static T? MaxByOrNull<T>(IEnumerable<T> array, Func<T, int> predicate1)
            where T : struct {
            // Packs the predicates the same way MaxBy does; T must be a value type so the result
            // can be a nullable.
            return MaxByOrNullCore(array, null, new[] { predicate1 });
        }

        public static T? MaxByOrNull<T>(IEnumerable<T> array, Func<T, int> predicate1, Func<T, int> predicate2)
            where T : struct {
            return MaxByOrNullCore(array, null, new[] { predicate1, predicate2 });
        }

        public static T? MaxByOrNull<T>(IEnumerable<T> array, Predicate<T> filter)
            where T : struct {
            return MaxByOrNullCore(array, filter, null);
        }

        public static T? MaxByOrNull<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int> predicate1)
            where T : struct {
            return MaxByOrNullCore(array, filter, new[] { predicate1 });
        }

        public static T? MaxByOrNull<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int> predicate1, Func<T, int> predicate2)
            where T : struct {
            return MaxByOrNullCore(array, filter, new[] { predicate1, predicate2 });
        }

        public static T? MaxByOrNull<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int>[] predicates)
            where T : struct {
            return MaxByOrNullCore(array, filter, predicates);
        }

        /// <summary>
        /// Same selection as MaxByCore, but returns null when the collection is null or nothing passes
        /// the filter.
        /// </summary>
        static T? MaxByOrNullCore<T>(IEnumerable<T> array, Predicate<T> filter, Func<T, int>[] predicates)
            where T : struct {
            if (array == null) return null;

            bool reset = true;
            T? obj = null;
            int numPredicates = predicates == null ? 0 : predicates.Length;
            int[] scores = null;

            if (numPredicates > 0) {
                scores = new int[numPredicates];
            }

            foreach (T element in array) {
                if (filter != null && !filter(element)) continue;

                if (numPredicates > 0) {
                    if (reset) {
                        for (int i = 0; i<numPredicates; i++) {
                            int s = predicates[i](element);
                            scores[i] = s;
                        }
                        obj = element;
                        reset = false;
                    } else {
                        for (int i = 0; i<numPredicates; i++) {
                            int s = predicates[i](element);
                            int prevScore = scores[i];
                            if (s>prevScore) {
                                scores[i] = s;
                                obj = element;
                                // remaining items reevaluate
                                for (int k = i+1; k<numPredicates; k++) {
                                    scores[k] = predicates[k](element);
                                }
                                break;
                            } else if (s<prevScore) {
                                break;
                            }
                        }
                    }
                } else {
                    obj = element;
                    reset = false;
                    break;
                }
            }

            return obj;
        }

        // min-max Float

        public static T MaxByScore<T>(Func<T, float> predicate, T def, IEnumerable<T> array) {
            // The first element is always taken, so def is returned only for a null or empty
            // sequence. Later elements replace it only on a strictly greater value, so ties keep
            // the earliest. The starting 0 in lowerBound is never compared, because reset
            // short-circuits the first test.
            if (array == null) return def;

            float lowerBound = 0;
            T obj = def;
            bool reset = true;

            foreach (var element in array) {
                var value = predicate(element);
                if (reset || value > lowerBound) {
                    lowerBound = value;
                    obj = element;
                }
                reset = false;
            }

            return obj;
        }

        /// <summary>
        /// Applies the same rule to an array, reading it by index instead of enumerating it.
        /// </summary>
        public static T MaxByScore<T>(Func<T, float> predicate, T def, T[] array) {
            if (array == null) return def;

            float lowerBound = 0;
            T obj = def;
            bool reset = true;

            int n = array.Length;
            for (int i = 0; i<n; i++) {
                var value = predicate(array[i]);
                if (reset || value > lowerBound) {
                    lowerBound = value;
                    obj = array[i];
                }
                reset = false;
            }

            return obj;
        }

        public static T MaxByScore<T>(Func<T, float> predicate, IEnumerable<T> array) {
            // The sequence is enumerated twice: once here to take its first element as the
            // fallback, and again by the scan. Empty input throws ArgumentException instead of
            // returning a default.
            var enumerator = array.GetEnumerator();

            if (!enumerator.MoveNext()) {
                throw new ArgumentException("Items is empty");
            }
            return MaxByScore(predicate, enumerator.Current, array);
        }

        public static T MaxByScore<T>(Func<T, float> predicate, T[] array) {
            if (array.Length == 0) {
                throw new ArgumentException("Items is empty");
            }
            return MaxByScore(predicate, array[0], array);
        }

        // min-max Float value

        public static float MaxScore<T>(Func<T, float> predicate, IEnumerable<T> array) {
            // The 0 is returned only for a null or empty sequence. For scores [-5, -2] the result
            // is -2, because the first estimate always replaces the default.
            return MaxScore(predicate, 0, array);
        }

        public static float MaxScore<T>(Func<T, float> predicate, float def, IEnumerable<T> array) {
            if (array == null) return def;

            var value = def;
            bool reset = true;

            foreach (var element in array) {
                var estimate = predicate(element);
                if (reset || estimate > value)
                    value = estimate;
                reset = false;
            }

            return value;
        }

        // min-max Int value

        public static int MaxOf<T>(Func<T, int> predicate, IEnumerable<T> array) {
            // As in MaxScore, the 0 default matters only when there is nothing to scan.
            return MaxOf(predicate, 0, array);
        }

        public static int MaxOf<T>(Func<T, int> predicate, int def, IEnumerable<T> array) {
            if (array == null) return def;

            var value = def;
            bool reset = true;

            foreach (var element in array) {
                var estimate = predicate(element);
                if (reset || estimate > value)
                    value = estimate;
                reset = false;
            }

            return value;
        }

        // Fold

        public static T1 Fold<T, T1>(Func<T1, T, T1> f, T1 z, IEnumerable<T> array) {
            // Left fold: Fold((acc, x) => acc + x, 0, [1, 2, 3]) computes ((0 + 1) + 2) + 3 = 6.
            // An empty sequence returns z.
            T1 acc = z;

            foreach (var element in array) {
                acc = f(acc, element);
            }

            return acc;
        }

        // First

        public static T FirstOrNull<T>(List<T> list)
            where T : class {
            // A null first element also gives null, so the result alone cannot tell it from an
            // empty list.
            if (list == null || list.Count <= 0)
                return null;

            return list[0];
        }

        public static T FirstOrNull<T>(T[] array)
            where T : class {
            if (array == null || array.Length <= 0)
                return null;

            return array[0];
        }

        /// <summary>
        /// Returns on the first step of the enumeration, so only one element is read.
        /// </summary>
        public static T FirstOrNull<T>(IEnumerable<T> array)
            where T : class {
            if (array != null) {
                foreach (T element in array) {
                    return element;
                }
            }
            return null;
        }

        // Contains

        public static bool Contains<T>(IEnumerable<T> array, T match) {
            // A non-null match is compared with its own Equals override. A null match instead
            // looks for a null element, so Equals is never called on null.
            if (array != null) {
                if (match != null) {
                    foreach (T element in array) {
                        if (match.Equals(element))
                            return true;
                    }
                } else {
                    foreach (T element in array) {
                        if (element == null) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // Empty

        public static bool IsEmpty<T>(IEnumerable<T> array) {
            // Starts a fresh enumerator and takes a single step, so only the first element is
            // read.
            return array == null || !array.GetEnumerator().MoveNext();
        }

        public static bool IsEmpty<T>(T[] array) {
            return array == null || array.Length == 0;
        }

        // Count

        public static int Count<T>(T[] array, Predicate<T> filter = null) {
            // Null input counts 0, and a null filter counts every element; the overloads differ
            // only in indexing versus enumeration.
            int count = 0;
            if (array != null) {
                for (int i = 0; i<array.Length; i++) {
                    if (filter == null || filter(array[i]))
                        count++;
                }
            }
            return count;
        }

        public static int Count<T>(IFriendsView<T> array, Predicate<T> filter = null) {
            int count = 0;
            if (array != null) {
                for (int i = 0; i<array.Count; i++) {
                    if (filter == null || filter(array[i]))
                        count++;
                }
            }
            return count;
        }

        public static int Count<T>(List<T> array, Predicate<T> filter = null) {
            int count = 0;
            if (array != null) {
                for (int i = 0; i<array.Count; i++) {
                    if (filter == null || filter(array[i]))
                        count++;
                }
            }
            return count;
        }

        public static int Count<T>(IEnumerable<T> array, Predicate<T> filter = null) {
            int count = 0;
            if (array != null) {
                foreach (var element in array) {
                    if (filter == null || filter(element))
                        count++;
                }
            }
            return count;
        }

        // Sort

        public static void InsertionSort<T>(List<T> array, Comparison<T> comparer) {
            var len = array.Count;

            // In-place insertion sort. An element moves left only while the comparer says its left
            // neighbour is strictly greater, so equal elements keep their order. The number of
            // swaps grows quadratically in the worst case.
            for (int i = 1; i<len; i++) {
                for (int j = i; j>0 && comparer(array[j-1], array[j])>0; j--) {
                    T swap = array[j-1];
                    array[j-1] = array[j];
                    array[j] = swap;
                }
            }
        }

        public static void InsertionSort<T>(T[] array, Comparison<T> comparer) {
            var len = array.Length;

            for (int i = 1; i<len; i++) {
                for (int j = i; j>0 && comparer(array[j-1], array[j])>0; j--) {
                    T swap = array[j-1];
                    array[j-1] = array[j];
                    array[j] = swap;
                }
            }

        }

        // Merge Sort

        public static void MergeSort<T>(T[] array, Comparison<T> comparer) {
            // One working array of full length is allocated up front and shared by all recursion
            // levels. An empty array gives high = -1, so the call returns at once.
            MergeSortRange(array, new T[array.Length], comparer, 0, array.Length - 1);
        }

        static void MergeSortRange<T>(T[] array, T[] workingArray, Comparison<T> comparer, int low, int high) {
            if (low >= high) {
                return;
            }
            int middle = (low + high)/2;
            MergeSortRange(array, workingArray, comparer, low, middle);
            MergeSortRange(array, workingArray, comparer, middle + 1, high);
            // Both halves are sorted at this point. Copying the range lets the merge write back
            // into array while it reads the halves from workingArray.
            for (int i = low; i <= high; i++) {
                workingArray[i] = array[i];
            }
            int left = low;
            int right = middle + 1;
            int current = low;
            while (left <= middle && right <= high) {
                // Taking the left element on ties keeps equal elements in their original order.
                if (comparer(workingArray[left], workingArray[right]) <= 0) {
                    array[current] = workingArray[left];
                    left += 1;
                } else {
                    array[current] = workingArray[right];
                    right += 1;
                }
                current++;
            }

            // Only leftovers from the left half need copying. If the left half runs out first,
            // current equals right, so the remaining right elements already sit in their final
            // slots in array.
            while (left <= middle) {
                array[current] = workingArray[left];
                left++;
                current++;
            }
        }

        // Join

        public static string Join<T>(IEnumerable<T> array, Func<T, string> transformer = null) {
            // Example: [1, 2] gives "[1, 2]", an empty sequence gives "[]", and a null sequence
            // gives the text "null". Without a transformer, each element goes through string
            // concatenation, so a null element prints as nothing.
            if (array == null) {
                return "null";
            }

            string res = "[";
            bool first = true;

            foreach (var element in array) {
                if (!first)
                    res += ", ";
                res += transformer == null ? element + "" : transformer(element);
                first = false;
            }

            return res + "]";
        }

        // Sort

        public static void InsertionSortByDistance(UnityEngine.RaycastHit[] array) {
            int i, j, len = array.Length;
            UnityEngine.RaycastHit tmp;

            for (i = 1; i<len; i++) {
                // Uses the same insertion sort as above, ordering the hits by ascending distance.
                for (j = i; j>0 && (array[j-1].distance-array[j].distance)>0; j--) {
                    tmp = array[j-1];
                    array[j-1] = array[j];
                    array[j] = tmp;
                }
            }
        }

        public static T GetOrDefault<K, T>(this Dictionary<K, T> dict, K key) {
            // A null key returns default(T) without a lookup, because Dictionary.TryGetValue
            // throws on a null key. A missing key also gives default(T), which TryGetValue writes
            // to the out value.
            if (key == null) return default(T);
            T res;
            dict.TryGetValue(key, out res);
            return res;
        }

    }

}
