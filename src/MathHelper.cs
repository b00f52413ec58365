/*
 * Clamps any IComparable value into the range min to max; for example, Clamp(12, 0, 10) returns
 * 10.
 */
using System;
using UnityEngine;

public static class MathHelper
{
	public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
	{
		if (value.CompareTo(max) > 0)
			return max;

		if (value.CompareTo(min) < 0)
			return min;

		return value;
	}
}
