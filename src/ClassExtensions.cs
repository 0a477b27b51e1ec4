/*
 * Extension helpers: in-place sorting and bulk adding for ObservableCollection, plus flattening an
 * exception chain into numbered message lines. The sort methods build a sorted array, then clear
 * and refill the same collection instance, so anything bound to it stays attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MiningTimer
{
  internal static class ClassExtensions
  {
    public static void Sort<TSource, TKey>(
      this ObservableCollection<TSource> source,
      Func<TSource, TKey> keySelector,
      IComparer<TKey> comparer)
    {
      // ToArray must run before Clear, or the lazy OrderBy would read the emptied source. A null
      // comparer falls back to the key's default ordering.
      TSource[] sortedSet = comparer == null ? source.OrderBy(keySelector).ToArray() :
        source.OrderBy(keySelector, comparer).ToArray();
      source.Clear();
      foreach (var item in sortedSet)
        source.Add(item);
    }

    public static void SortDescending<TSource, TKey>(
      this ObservableCollection<TSource> source,
      Func<TSource, TKey> keySelector,
      IComparer<TKey> comparer)
    {
      TSource[] sortedSet = comparer == null ? source.OrderByDescending(keySelector).ToArray() :
        source.OrderByDescending(keySelector, comparer).ToArray();
      source.Clear();
      foreach (var item in sortedSet)
        source.Add(item);
    }

    public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
      if (collection == null || items == null)
        return;
      foreach (T item in items)
        collection.Add(item);
    }

    /// <summary>
    /// This is an iterator, so the null check runs only when enumeration starts. It yields the
    /// outer exception first, then each InnerException in turn.
    /// </summary>
    public static IEnumerable<Exception> GetInnerExceptions(this Exception ex)
    {
      if (ex == null)
        throw new ArgumentNullException("ex");
      Exception innerException = ex;
      do
      {
        yield return innerException;
        innerException = innerException.InnerException;
      }
      while (innerException != null);
    }

    public static string StringifyMessages(this IEnumerable<Exception> exceptions)
    {
      // Numbering starts at 1, so an outer and an inner exception give "1: outer message" and "2:
      // inner message" on separate lines.
      var messages = exceptions.Select((e, i) => $"{i + 1}: {e.Message}");
      return string.Join(Environment.NewLine, messages);
    }
  } // class ClassExtensions
} // namespace MiningTimer
