using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts: prefabs, sprites, children, flags and strings.
/// </summary>
public static class UnityHelper
{
	/// <summary>
	/// Instantiates the prefab at a Resources path under parent; the copy is named name, or after
	/// the prefab. A missing prefab gives null.
	/// </summary>
	public static GameObject CreatePrefab(string path, Transform parent = null, string name = null)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null) {
			Debug.LogError("No prefab at Resources/" + path);
			return null;
		}
		return CreatePrefab(prefab, parent, name);
	}

	public static GameObject CreatePrefab(GameObject prefab, Transform parent, string name = null)
	{
		GameObject obj = Object.Instantiate(prefab, parent);
		obj.name = name ?? prefab.name;
		return obj;
	}

	public static GameObject CreateObject(Transform parent, string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent, false);
		return obj;
	}

	public static T CreateObject<T>(Transform parent, string name) where T : Component
	{
		return CreateObject(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// Children are detached at once and destroyed at the end of the frame, so the parent can be
	/// refilled straight away.
	/// </summary>
	public static void DestroyChildren(Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--) {
			Transform child = parent.GetChild(i);
			child.SetParent(null, false);
			Object.Destroy(child.gameObject);
		}
	}

	public static Sprite LoadSprite(string path)
	{
		return Resources.Load(path, typeof(Sprite)) as Sprite;
	}

	public static void PrepareFolder(string path)
	{
		Directory.CreateDirectory(path);
	}

	public static string MakeUpperFirstChar(string text)
	{
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		return char.ToUpper(text[0]) + text.Substring(1);
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T tmp = a;
		a = b;
		b = tmp;
	}

	/// <summary>
	/// Flags are bit masks: SetFlag and ClearFlag set and clear the mask's bits, HasFlag tells
	/// whether any of them is set.
	/// </summary>
	public static void SetFlag(ref int flags, byte mask)
	{
		flags |= mask;
	}

	public static void ClearFlag(ref int flags, byte mask)
	{
		flags &= ~mask;
	}

	public static bool HasFlag(int flags, byte mask)
	{
		return (flags & mask) != 0;
	}

	public static string ToRoman(int number)
	{
		int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < values.Length; i++) {
			while (number >= values[i]) {
				result.Append(numerals[i]);
				number -= values[i];
			}
		}
		return result.ToString();
	}
}
