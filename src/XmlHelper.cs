/*
 * Loads XML text assets from Resources into an XmlDocument and reads or writes typed values on its
 * nodes. The bool, int, float and string attribute getters fall back to a default when the node,
 * the attribute or the parse is missing. The Vector3, Color, HasAttr, InnerText and SetAttr
 * helpers need a non-null node.
 */
using System;
using System.Xml;
using UnityEngine;

public class XmlHelper
{
	// Загружает файл в pathToFile и возвращает ноду по пути pathToNode (если этого пути нет, то вернет корневую ноду). если файл не найден, то вернет нул
	public static XmlNode LoadXml (string pathToFile, string pathToNode = "")
	{
		// Resources.Load takes a path under a Resources folder without an extension. A missing or
		// non-text asset gives null, which leaves the document empty, so LoadXml returns null.
		TextAsset myTextAsset = Resources.Load (pathToFile) as TextAsset;
		return LoadXml (myTextAsset, pathToNode);
	}

	public static XmlNode LoadXml (TextAsset config, string pathToNode = "")
	{
		// A non-empty pathToNode is an XPath evaluated from the root element, and one that matches
		// nothing gives null.
		XmlDocument document = new XmlDocument ();
		// With no resolver set, external resources referenced by the text are not fetched while
		// parsing.
		document.XmlResolver = null;
		if (config != null) {
			document.LoadXml (config.text);
		}
		
		//First node is always the Document Element
		XmlNode docNode = document.DocumentElement;
		
		//Одна нода проппускает себя и ищет дальше. (ищет звезду и возлда все ноды с ее тегом).
		return (pathToNode != string.Empty && docNode != null) ? docNode.SelectSingleNode (pathToNode) : docNode;
	}

	/// <summary>
	/// Returns null when the node is null or x or y is not an integer. Both attributes must exist,
	/// because reading Value on a missing one throws.
	/// </summary>
	public static int2? GetCoordinates (XmlNode node)
	{
		int x;
		int y;
		if (node != null &&
		    int.TryParse (node.Attributes ["x"].Value, out x) &&
		    int.TryParse (node.Attributes ["y"].Value, out y)) {
			return new int2 (x, y);
		}
		return null;
	}

	/// <summary>
	/// Returns defValue for a null node, a missing attribute or text that TryParse rejects, such as
	/// "yes" here; the float variant parses with the current culture.
	/// </summary>
	public static bool GetAttrBool (XmlNode node, string attrName, bool defValue = false)
	{
		bool returnValue;
		XmlAttribute attr = (node != null ? node.Attributes [attrName] : null);
		if (attr != null && bool.TryParse (attr.Value, out returnValue)) {
			return returnValue;
		}
		return defValue;
	}

	public static int GetAttrInt (XmlNode node, string attrName, int defValue = 0)
	{
		int returnValue;
		XmlAttribute attr = (node != null ? node.Attributes [attrName] : null);
		if (attr != null && int.TryParse (attr.Value, out returnValue)) {
			return returnValue;
		}
		return defValue;
	}

	public static float GetAttrFloat (XmlNode node, string attrName, float defValue = 0f)
	{
		float returnValue;
		XmlAttribute attr = (node != null ? node.Attributes [attrName] : null);
		if (attr != null && float.TryParse (attr.Value, out returnValue)) {
			return returnValue;
		}
		return defValue;
	}

	public static Vector3 GetAttrVector3 (XmlNode node, string attrName)
	{
		string xmlVector = node.Attributes [attrName] != null ? node.Attributes [attrName].Value : null;
		if (xmlVector != null) {
			// Drops the first and last characters, so "(1.5, 2, 3)" becomes the floats 1.5, 2 and
			// 3. A missing attribute gives Vector3.zero.
			xmlVector = xmlVector.Substring (1, xmlVector.Length - 2);
			string[] components = xmlVector.Split (',');

			return new Vector3 (
				float.Parse (components [0]), // x
				float.Parse (components [1]), // y
				float.Parse (components [2]) // z
			);
		}
		return Vector3.zero;
	}

	public static Color GetAttrColor (XmlNode node, string attrName)
	{
		string xmlColor = node.Attributes [attrName] != null ? node.Attributes [attrName].Value : null;
		if (xmlColor != null) {
			// Skips five leading characters and the last one, so "RGBA(1, 0, 0, 1)" gives red at
			// full alpha.
			xmlColor = xmlColor.Substring (5, xmlColor.Length - 6);
			string[] components = xmlColor.Split (',');
			
			return new Color (
				float.Parse (components [0]), // x
				float.Parse (components [1]), // y
				float.Parse (components [2]), // z
				float.Parse (components [3]) // w
			);
		}
		
		return Color.black;
		
	}

	public static string GetAttr (XmlNode node, string attrName, string defValue = null)
	{
		// Коменты внутри DOM тоже считаются нодами, поэтому их нельзя загружать, тип этого элемента Comment = 8
		if (node == null ||
		    node.NodeType == XmlNodeType.Comment)
			return defValue;
        
        XmlAttribute att = (node != null ? node.Attributes[attrName] : null);
		string returnValue = att != null ? att.Value : defValue;
		return returnValue != null ? returnValue : defValue;
	}

	public static bool HasAttr (XmlNode node, string attrName)
	{
		return node.Attributes [attrName] != null;
	}

	public static bool GetBool (XmlNode node, bool defaultVal = false)
	{
		// Parses the node's whole InnerText, so the text of child nodes is included.
		bool returnValue;
		return bool.TryParse (node.InnerText, out returnValue) ? returnValue : defaultVal;
	}

	public static int GetInt (XmlNode node, int defaultVal = 0)
	{
		int returnValue;
		return int.TryParse (node.InnerText, out returnValue) ? returnValue : defaultVal;
	}

	public static float GetFloat (XmlNode node, float defaultVal = 0f)
	{
		float returnValue;
		return float.TryParse (node.InnerText, out returnValue) ? returnValue : defaultVal;
	}

	public static void SetAttr (XmlNode node, string attrName, string value)
	{
		// A missing attribute is added first.
		if (node.Attributes[attrName] == null) {
			// An attribute must be created by the node's own document before it can be appended.
			node.Attributes.Append (node.OwnerDocument.CreateAttribute (attrName));
		}
        ((node.Attributes[attrName])).Value = value;
    }
}
