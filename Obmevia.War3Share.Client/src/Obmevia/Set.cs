/*
 * A generic set that keeps its elements as the keys of a dictionary whose values are always null.
 * Every entry point (constructor, implicit conversions, union) goes through Add, which flattens
 * nested enumerables into single elements. The set, difference, intersection and
 * symmetric-difference operators each build a new set. Equality and the subset comparisons are
 * built from Cardinality and Contains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Obmevia
{
	public class Set<T> : IEnumerable
	{
		/// <summary>
		/// Only the keys matter; the key comparer decides which items count as duplicates.
		/// </summary>
		private Dictionary<T, object> elements = new Dictionary<T, object>();
		public Set(params object[] items)
		{
			this.Add(items);
		}
		public virtual int Cardinality
		{
			get
			{
				return this.elements.Count;
			}
		}
		public int Count
		{
			get
			{
				return this.Cardinality;
			}
		}
		public virtual IEqualityComparer<T> EqualityComparer
		{
			get
			{
				return this.elements.Comparer;
			}
			set
			{
				// The old Keys collection still reads from the old dictionary after the field is
				// replaced, so the items can be re-added under the new comparer. Items that the
				// new comparer treats as equal collapse into one.
				if (value != this.EqualityComparer)
				{
					IEnumerable items = this.elements.Keys;
					this.elements = new Dictionary<T, object>(value);
					this.Add(items);
				}
			}
		}
		/// <summary>
		/// Each conversion wraps its argument in an object array so that Add either stores it as a
		/// T or walks it as an enumerable.
		/// </summary>
		public static implicit operator Obmevia.Set<T>(T Item)
		{
			return new Obmevia.Set<T>(new object[] { Item });
		}
		public static implicit operator Obmevia.Set<T>(T[] items)
		{
			return new Obmevia.Set<T>(new object[] { items });
		}
		public static implicit operator Obmevia.Set<T>(Array items)
		{
			return new Obmevia.Set<T>(new object[] { items });
		}
		public static implicit operator Obmevia.Set<T>(CollectionBase items)
		{
			return new Obmevia.Set<T>(new object[] { items });
		}
		public static implicit operator Obmevia.Set<T>(ArrayList items)
		{
			return new Obmevia.Set<T>(new object[] { items });
		}
		public static Obmevia.Set<T> operator +(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			// Both sets are enumerable, so Add copies their elements into the result, which uses
			// the default comparer.
			return new Obmevia.Set<T>(new object[] { lhs, rhs });
		}
		public static Obmevia.Set<T> operator -(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			Obmevia.Set<T> R = new Obmevia.Set<T>();
			foreach (T Item in lhs)
				if (!rhs.Contains(Item))
					R.Add(Item);
			return R;
		}
		public static Obmevia.Set<T> operator |(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			return lhs + rhs;
		}
		public static Obmevia.Set<T> operator &(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			Obmevia.Set<T> R = new Obmevia.Set<T>();
			foreach (T Item in lhs)
				if (rhs.Contains(Item))
					R.Add(Item);
			return R;
		}
		public static Obmevia.Set<T> operator ^(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			Obmevia.Set<T> R = new Obmevia.Set<T>();
			// Walks the union and keeps items missing from either side. For {1,2} ^ {2,3}, that
			// gives {1,3}.
			foreach (T Item in lhs + rhs)
				if (!lhs.Contains(Item) || !rhs.Contains(Item))
					R.Add(Item);
			return R;
		}
		public static bool operator ==(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			if (object.ReferenceEquals(lhs, null) &&
				object.ReferenceEquals(rhs, null))
				return true;
			if (object.ReferenceEquals(lhs, null) ||
				object.ReferenceEquals(rhs, null))
				return false;
			// Equal counts plus containment mean the sets are equal. For example, {1,2} and {2,1}
			// both have 2 elements and each holds the other's.
			if (lhs.Cardinality != rhs.Cardinality)
				return false;
			return lhs.Contains(rhs);
		}
		public static bool operator !=(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			return !(lhs == rhs);
		}
		public static bool operator <(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			// A strict subset needs fewer elements, all of them held by rhs.
			if (lhs.Cardinality >= rhs.Cardinality)
				return false;
			return rhs.Contains(lhs);
		}
		public static bool operator >(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			return rhs < lhs;
		}
		public static bool operator <=(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			if (lhs.Cardinality > rhs.Cardinality)
				return false;
			return rhs.Contains(lhs);
		}
		public static bool operator >=(Obmevia.Set<T> lhs, Obmevia.Set<T> rhs)
		{
			return rhs <= lhs;
		}
		#region IEnumerable Members

		public virtual IEnumerator GetEnumerator()
		{
			return (IEnumerator)this.elements.Keys.GetEnumerator();
		}

		#endregion
		public override bool Equals(object rhs)
		{
			// Needs the exact type, so an instance of a derived class never equals a Set<T>.
			return rhs != null && rhs.GetType() == typeof(Obmevia.Set<T>) && this == (Obmevia.Set<T>)rhs;
		}
		public override int GetHashCode()
		{
			// Combined without order, so equal sets give equal codes.
			int hash = 0;
			foreach (T item in this.elements.Keys)
				hash ^= item.GetHashCode();
			return hash;
		}
		public override string ToString()
		{
			return ToString(SortMode.None);
		}
		public virtual string ToString(SortMode SortMode, params object[] FormatInfo)
		{
			StringBuilder R = new StringBuilder();
			// Looks up the ToString overload of T whose parameters match the types that
			// LibSys.GetTypes returns for FormatInfo. Each element is then formatted by invoking
			// it.
			MethodInfo MI = typeof(T).GetMethod("ToString", LibSys.GetTypes(FormatInfo));
			if (this.elements.Count > 0)
			{
				string Prefix = "{ ";
				switch (SortMode)
				{
					// Lists elements in the dictionary's enumeration order.
					case SortMode.None:
						foreach (T Item in this)
						{
							R.Append(Prefix);
							R.Append((string)MI.Invoke(Item, FormatInfo));
							Prefix = " , ";
						}
						break;
					case SortMode.Native:
						List<T> L = new List<T>(this.elements.Keys);
						// Sorts by the default ordering of T before formatting.
						L.Sort();
						foreach (T Item in L)
						{
							R.Append(Prefix);
							R.Append((string)MI.Invoke(Item, FormatInfo));
							Prefix = " , ";
						}
						break;
					case SortMode.String:
						List<string> T = new List<string>(this.Cardinality);
						foreach (T Item in this)
							T.Add((string)MI.Invoke(Item, FormatInfo));
						// Sorts the formatted strings, so 10 comes before 9.
						T.Sort();
						foreach (string S in T)
						{
							R.Append(Prefix);
							R.Append(S);
							Prefix = " , ";
						}
						break;
				}
				// A set of 1 and 2 prints as "{ 1 , 2 }".
				R.Append(" }");
			}
			else
				R.Append("{}");
			return R.ToString();
		}
		public virtual Obmevia.Set<T> Add(params object[] items)
		{
			foreach (object item in items)
				if (item is T)
				{
					if (!this.elements.ContainsKey((T)item))
						this.elements.Add((T)item, null);
				}
				else
				{
					IEnumerable _l = item as IEnumerable;
					if (_l != null)
						foreach (object subitem in _l)
							Add(subitem);
					else if (item != null)
						throw new InvalidOperationException(item.ToString() + " is not a " + typeof(T).ToString());
				}
			return this;
		}
		public virtual Obmevia.Set<T> Remove(params object[] items)
		{
			foreach (object item in items)
				if (item is T)
				{
					this.elements.Remove((T)item);
				}
				else
				{
					// Unlike Add, Remove ignores items that are neither a T nor an enumerable.
					IEnumerable _l = item as IEnumerable;
					if (_l != null)
						foreach (object subitem in _l)
							Remove(subitem);
				}
			return this;
		}
		public virtual bool Contains(params object[] items)
		{
			// Returns true when every item, or every item nested in an enumerable, is present, and
			// true for an empty argument list. Items that are neither are ignored.
			bool R = true;
			foreach (object item in items)
				if (item is T)
				{
					if (!this.elements.ContainsKey((T)item))
					{
						R = false;
						break;
					}
				}
				else
				{
					IEnumerable _l = item as IEnumerable;
					if (_l != null)
						foreach (object subitem in _l)
							if (!Contains(subitem))
							{
								R = false;
								break;
							}
				}
			return R;
		}
		public virtual Obmevia.Set<T> Clear()
		{
			this.elements.Clear();
			// Returns this so that calls can be chained, as Add and Remove also allow.
			return this;
		}
	}
}
