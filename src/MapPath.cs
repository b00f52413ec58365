using System.Collections.Generic;
using System.Xml;

using UnityEngine;

/// <summary>
/// A path on the map through control points, each on a hex. Subclasses build the geometry between
/// the points; saved as a "path" element with one "point" per control point.
/// </summary>
public class MapPath : MonoBehaviour {
	protected List<PathControlPoint> _points = new List<PathControlPoint>();

	protected virtual void Awake() {
		// Control points placed as children, as the editor does, are taken in child order.
		_points = new List<PathControlPoint>(GetComponentsInChildren<PathControlPoint>(true));
	}

	protected virtual void UpdateGeometry() {}

	public virtual void DestroyGeometry() {}

	public void Serialize(XmlWriter writer) {
		writer.WriteStartElement("path");
		foreach (PathControlPoint point in _points) {
			writer.WriteStartElement("point");
			writer.WriteAttributeString("x", point._hexagon.GetX().ToString());
			writer.WriteAttributeString("y", point._hexagon.GetY().ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Points off the map are skipped. A point prefab must carry a PathControlPoint; without one each
	/// point is a plain object.
	/// </summary>
	public void Deserialize(XmlNode node, WorldMapController map, GameObject pointPrefab) {
		foreach (XmlNode child in node.ChildNodes) {
			HexagonController hex = map.GetHex(XmlHelper.GetAttrInt(child, "x", -1), XmlHelper.GetAttrInt(child, "y", -1));
			if (hex == null) {
				continue;
			}
			PathControlPoint point = pointPrefab
				? UnityHelper.CreatePrefab(pointPrefab, transform, "point").GetComponent<PathControlPoint>()
				: UnityHelper.CreateObject<PathControlPoint>(transform, "point");
			point._hexagon = hex;
			point.transform.position = hex.transform.position;
			_points.Add(point);
		}
		UpdateGeometry();
	}
}
