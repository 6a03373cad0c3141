/*
 * Debug-only assertion helpers written as extension methods, so a check reads like
 * value.IsInRange(0, 9). Each failed check throws a UnityException whose message starts with a
 * bracketed tag and ends with the caller's message in parentheses. Because every method is marked
 * Conditional("DEBUG"), calls to them are removed entirely when DEBUG is not defined, and their
 * argument expressions are not evaluated either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;


public static class AssertExtensions
{
	// Null
	[Conditional("DEBUG")]
	public static void IsNull( this System.Object obj, string message = "" )
	{
		// For a UnityEngine.Object, Equals(null) is also true once the object is destroyed, so a
		// destroyed object counts as null here, not only a real null reference.
		if ( obj != null && !obj.Equals(null) )
			throw new UnityException(string.Format("[Null] {0} Should be null ({1})", obj, message));
	}

	[Conditional("DEBUG")]
	public static void IsNullOrEmpty( this string obj, string message = "" )
	{
		if ( !string.IsNullOrEmpty(obj) )
			throw new UnityException(string.Format("[Null] {0} Should be null or empty ({1})", obj, message));
	}

	// NotNull
	[Conditional("DEBUG")]
	public static void IsNotNull( this System.Object obj, string message = "" )
	{
		if ( obj == null || obj.Equals(null) )
			throw new UnityException(string.Format("[NotNull] {0} Should not be null ({1})", obj, message));
	}

	[Conditional("DEBUG")]
	public static void IsNotNullOrEmpty( this string obj, string message = "" )
	{
		if ( string.IsNullOrEmpty(obj) )
			throw new UnityException(string.Format("[NotNullOrEmpty] {0} Should not be null or empty ({1})", obj, message));
	}

	// Equal
	[Conditional("DEBUG")]
	public static void IsEqual( this float value, float expected, float epsilon, string message = "" )
	{
		// The comparison is strict, so a difference exactly equal to epsilon fails, and an epsilon
		// of 0 makes IsEqual throw for every input.
		if ( Mathf.Abs(value - expected) >= epsilon )
			throw new UnityException(string.Format("[Equal] Expected: {0}, received: {1} ({2})", expected, value, message));
	}

	// NotEqual
	[Conditional("DEBUG")]
	public static void IsNotEqual( this float value, float expected, float epsilon, string message = "" )
	{
		// Mirrors IsEqual: with an epsilon of 0 no difference is below it, so this check never
		// throws.
		if ( Mathf.Abs(value - expected) < epsilon )
			throw new UnityException(string.Format("[NotEqual] Expected: {0}, received: {1} ({2})", expected, value, message));
	}

	// Equal
	[Conditional("DEBUG")]
	public static void IsEqual<T>( this T value, T expected, string message = "" )
	{
		// The default comparer uses IEquatable<T> or Equals when available, and it treats two
		// nulls as equal without throwing.
		if ( !EqualityComparer<T>.Default.Equals(value, expected) )
			throw new UnityException(string.Format("[Equal] Expected: {0}, received: {1} ({2})", expected, value, message));
	}

	// NotEqual
	[Conditional("DEBUG")]
	public static void IsNotEqual<T>( this T value, T expected, string message = "" )
	{
		if ( EqualityComparer<T>.Default.Equals(value, expected) )
			throw new UnityException(string.Format("[NotEqual] Expected: {0}, received: {1} ({2})", expected, value, message));
	}


	// InRange
	[Conditional("DEBUG")]
	public static void IsInRange( this int value, int min, int max, string message = "" )
	{
		// Both bounds are inclusive, so IsInRange(5, 0, 5) passes and IsInRange(6, 0, 5) throws.
		if ( value < min || value > max )
			throw new UnityException(string.Format("[NotInRange] Expected: {0} <= {1} <= {2} ({3})", min, value, max, message));
	}

	// NotInRange
	[Conditional("DEBUG")]
	public static void IsNotInRange( this int value, int min, int max, string message = "" )
	{
		// Throws when min <= value <= max, for example value 3 with range 0..5; 6 passes.
		if ( value >= min && value <= max )
			throw new UnityException(string.Format("[InRange] Expected: {1} < {0} || {2} > {1} ({3})", min, value, max, message));
	}
}
