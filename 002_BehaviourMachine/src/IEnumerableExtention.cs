/*
 * Foreach-style and sorting helpers over IEnumerable: indexed and plain iteration, ascending and
 * descending numeric sorts, and a membership test.
 */
using System.Collections.Generic;
using System.Linq;

using System;

internal static class IEnumerableExtention
{

	// foreach(value => x, index => i);
	public static void Each<T>(this IEnumerable<T> ie, Action<T, int> action) {
		// The index starts at 0 and counts items in enumeration order.
		var i = 0;
		foreach (var item in ie) action(item, i++);
	}

	// foreach
	public static void Each<T>(this IEnumerable<T> ie, Action<T> action) {
		foreach (var item in ie) action(item);
	}

	// Sort
	public static IEnumerable<T> OrderByNum<T>(this IEnumerable<T> ie, Func<T, object> func) {
		List<T> list = ie.ToList ();
		list.Sort (new Comparison<T> ((obj1, obj2) => {
			double point1 = Convert.ToDouble (func (obj1));
			double point2 = Convert.ToDouble (func (obj2));
			return point1.CompareTo (point2);
		}));
		return list;
	}

	/// <summary>
	/// Orders the by number descending.
	/// Sort a Descending List with Numeric Value
	/// </summary>
	/// <returns>List Sorted</returns>
	/// <param name="ie">List</param>
	/// <param name="func">Func</param>
	/// <typeparam name="T">T</typeparam>
	public static IEnumerable<T> OrderByNumDescending <T> (this IEnumerable<T> ie, Func<T, object> func) { 
		List<T> list = ie.ToList ();	
		list.Sort (new Comparison<T> ((obj1, obj2) => { 
			double point1 = Convert.ToDouble (func (obj1)); 
			double point2 = Convert.ToDouble (func (obj2)); 
			// Swapping the operands gives descending order.
			return point2.CompareTo (point1); 
		})); 
		return list; 
	}
	// ターゲットが含まれるか
	public static bool ContainsTarget<T>(this IEnumerable<T> ie, object target) {
		bool hasTarget = false;
		foreach (var item in ie) {
			// Stops at the first item whose Equals reports a match with target.
			if (item.Equals (target)) {
				hasTarget = true;
				break;
			}
		}
		return hasTarget;
	}

}
