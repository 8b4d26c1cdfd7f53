// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Spc.Foundations.Portability.Collections
{
   public interface SpcfCollection<T> : IEnumerable<T>
   {
      int Size { get; }

      /// <summary>Walks a copy of the elements taken now, so the collection may change meanwhile.</summary>
      ISpcfIterator<T> Iterator { get; }

      /// <summary>True when the element was added (a set refuses an element it holds).</summary>
      bool Add(T item);

      bool Remove(T item);

      bool Contains(T item);

      void Clear();

      bool AddAll(SpcfCollection<T> items);
   }

   public interface SpcfList<T> : SpcfCollection<T>
   {
      T GetItem(int index);
   }

   public interface SpcfSet<T> : SpcfCollection<T>
   {
   }

   public interface SpcfMap<K, V>
   {
      /// <summary>The value for the key, or default when there is none.</summary>
      V GetItem(K key);

      /// <summary>Adds the pair, replacing any value the key already has.</summary>
      void Add(K key, V value);

      void Remove(K key);

      /// <summary>A new collection of the keys.</summary>
      SpcfCollection<K> KeyList { get; }

      /// <summary>A new collection of the values.</summary>
      SpcfCollection<V> ValueList { get; }
   }

   public interface ISpcfIterator<T>
   {
      bool HasNext();

      T Next();

      /// <summary>The element Next returned last.</summary>
      T Current { get; }
   }

   public interface ISpcfComparator<T>
   {
      int Compare(T arg0, T arg1);
   }

   /// <summary>Common part of the collections, over a .NET collection.</summary>
   [Serializable]
   public abstract class SpcfAbstractCollection<T> : SpcfCollection<T>
   {
      protected ICollection<T> mItems;

      protected SpcfAbstractCollection(ICollection<T> items)
      {
         mItems = items;
      }

      public virtual int Size
      {
         get { return mItems.Count; }
      }

      public virtual ISpcfIterator<T> Iterator
      {
         get { return new SpcfIterator<T>(new List<T>(mItems)); }
      }

      public virtual bool Add(T item)
      {
         ISet<T> set = mItems as ISet<T>;
         if (set != null)
         {
            return set.Add(item);
         }
         mItems.Add(item);
         return true;
      }

      public virtual bool Remove(T item)
      {
         return mItems.Remove(item);
      }

      public virtual bool Contains(T item)
      {
         return mItems.Contains(item);
      }

      public virtual void Clear()
      {
         mItems.Clear();
      }

      public virtual bool AddAll(SpcfCollection<T> items)
      {
         bool changed = false;
         foreach (T item in new List<T>(items))
         {
            changed |= Add(item);
         }
         return changed;
      }

      public virtual IEnumerator<T> GetEnumerator()
      {
         return mItems.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }
   }

   /// <summary>A list over List&lt;T&gt;.</summary>
   [Serializable]
   public class SpcfArrayList<T> : SpcfAbstractCollection<T>, SpcfList<T>
   {
      internal SpcfArrayList() : base(new List<T>())
      {
      }

      internal SpcfArrayList(IEnumerable<T> items) : base(new List<T>(items))
      {
      }

      public static SpcfArrayList<T> CreateInstance()
      {
         return new SpcfArrayList<T>();
      }

      public static SpcfArrayList<U> CreateInstance<U>()
      {
         return new SpcfArrayList<U>();
      }

      public virtual T GetItem(int index)
      {
         return ((List<T>)mItems)[index];
      }

      public virtual void RemoveAt(int index)
      {
         ((List<T>)mItems).RemoveAt(index);
      }
   }

   /// <summary>A sorted set over SortedSet&lt;T&gt;.</summary>
   [Serializable]
   public class SpcfTreeSet<T> : SpcfAbstractCollection<T>, SpcfSet<T>
   {
      internal SpcfTreeSet(IComparer<T> comparer) : base(new SortedSet<T>(comparer))
      {
      }

      /// <summary>A set sorted by the given comparator.</summary>
      public static SpcfTreeSet<T> CreateInstance(ISpcfComparator<T> comparator)
      {
         return new SpcfTreeSet<T>(new SpcfComparatorAdapter<T>(comparator));
      }
   }

   /// <summary>A set over HashSet&lt;T&gt;; made only by SpcfFactory.CreateHashSet.</summary>
   [Serializable]
   internal class SpcfHashSet<T> : SpcfAbstractCollection<T>, SpcfSet<T>
   {
      internal SpcfHashSet() : base(new HashSet<T>())
      {
      }
   }

   /// <summary>A map over Dictionary&lt;K,V&gt;.</summary>
   [Serializable]
   public class SpcfHashMap<K, V> : SpcfMap<K, V>
   {
      private Dictionary<K, V> mMap = new Dictionary<K, V>();

      internal SpcfHashMap()
      {
      }

      public static SpcfHashMap<K, V> CreateInstance()
      {
         return new SpcfHashMap<K, V>();
      }

      public static SpcfHashMap<K2, V2> CreateInstance<K2, V2>()
      {
         return new SpcfHashMap<K2, V2>();
      }

      public virtual V GetItem(K key)
      {
         V value;
         if (key != null && mMap.TryGetValue(key, out value))
         {
            return value;
         }
         return default(V);
      }

      public virtual void Add(K key, V value)
      {
         mMap[key] = value;
      }

      public virtual void Remove(K key)
      {
         mMap.Remove(key);
      }

      public virtual SpcfCollection<K> KeyList
      {
         get { return new SpcfArrayList<K>(mMap.Keys); }
      }

      public virtual SpcfCollection<V> ValueList
      {
         get { return new SpcfArrayList<V>(mMap.Values); }
      }
   }

   /// <summary>Walks a fixed list of elements.</summary>
   internal class SpcfIterator<T> : ISpcfIterator<T>
   {
      private List<T> mElements;
      private int mNext;
      private T mCurrent;

      internal SpcfIterator(List<T> elements)
      {
         mElements = elements;
      }

      public virtual bool HasNext()
      {
         return mNext < mElements.Count;
      }

      public virtual T Next()
      {
         if (!HasNext())
         {
            throw new InvalidOperationException("No more elements.");
         }
         mCurrent = mElements[mNext++];
         return mCurrent;
      }

      public virtual T Current
      {
         get { return mCurrent; }
      }
   }

   /// <summary>Lets a SortedSet sort with an ISpcfComparator.</summary>
   [Serializable]
   internal class SpcfComparatorAdapter<T> : IComparer<T>
   {
      private ISpcfComparator<T> mComparator;

      internal SpcfComparatorAdapter(ISpcfComparator<T> comparator)
      {
         mComparator = comparator;
      }

      public virtual int Compare(T x, T y)
      {
         return mComparator.Compare(x, y);
      }
   }
}
