/*
 * Models one cell of a hex-grid map, holding its grid coordinates, an optional occupant, an
 * optional base object and an "environment" child that holds scenery objects. The movement and
 * line-of-fire queries ask the base object first when there is one, otherwise scan the scenery
 * children for obstacles, and only then consult the occupant. Neighbour lookup turns a direction
 * index into offset coordinates and fetches the cell from the map, so SetMap must be called before
 * FindNeighbour or MoveCost. Serialize and Deserialize write the scenery children to XML and
 * rebuild them from prefabs.
 */
using SkyEngine;

using UnityEngine;

using System;
using System.Xml;

public class HexagonController : MonoBehaviour {
	protected MapController _map;

	/// <summary>
	/// Only this cell's own level; GetAltitudeLevel adds the base object's level on top.
	/// </summary>
	protected int _altitudeLevel;
	public int _gridPositionX, _gridPositionY;
	public Transform _environment;
	public GameObjectController _occupiedBy;
	protected GameObjectController _basedBy;

	public virtual bool IsWater() {
		return false;
	}

	public GameObjectController OccupiedBy {
		get { return _occupiedBy; }
		set { _occupiedBy = value; }
	}

	/// <summary>
	/// A GameObjectProxy is unwrapped to its _master, so every query that goes through BasedBy
	/// talks to the master object rather than the proxy.
	/// </summary>
	public GameObjectController BasedBy {
		get {
			var proxy = _basedBy as GameObjectProxy;
			return proxy != null ? proxy._master : _basedBy;
		}
		set { _basedBy = value; }
	}

	/// <summary>
	/// Example: own level 1 on a base reporting 2 gives 3; without a base it is just 1.
	/// </summary>
	public int GetAltitudeLevel() {
		return _altitudeLevel + (BasedBy != null ? BasedBy.GetAltitudeLevel() : 0) ;
	}

	public void SetAltitudeLevel(int val) {
		_altitudeLevel = val;
	}

	/// <summary>
	/// Height comes only from the base object; _altitudeLevel plays no part, so a bare cell sits at
	/// 0.
	/// </summary>
	public float GetAltitude() {
		return BasedBy != null ? BasedBy.GetAltitude() : 0;
	}

	/// <summary>
	/// The "environment" child must exist; IsBlocked, BlocksRangedAttacks and Serialize iterate it
	/// directly.
	/// </summary>
	public virtual void Awake() {
		_environment = transform.Find("environment");
	}

	public virtual Vector3 GetPosition() {
		return new Vector3(transform.position.x, GetAltitude(), transform.position.z);
	}

	public virtual int MoveCost(UnitStats unit = null) {
		return _map.HexMoveCost();
	}

	 /// <summary>
	 /// When a base object is present it alone decides and the scenery children are not checked;
	 /// otherwise any child whose EnvironmentController reports an obstacle blocks the cell.
	 /// </summary>
	 public virtual bool IsBlocked(GameObjectController unit = null) {
		if (BasedBy != null) {
			return BasedBy.Blocks(this);
		}

		foreach (Transform environment in _environment) {
			var comp = environment.GetComponent<EnvironmentController>();
			if (comp && comp.IsObstacle()) {
				return true;
			}
		}
		return false;
	}

	public virtual bool BlocksRangedAttacks() {
		if (BasedBy != null) {
			return BasedBy.BlocksRanged(this);
		}

		foreach (Transform environment in _environment) {
			var comp = environment.GetComponent<EnvironmentController>();
			if (comp && comp.BlocksRangedAttacks()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A blocked cell always refuses. Otherwise passage is allowed when combat is allowed or the
	/// cell is empty, and only then does the occupant decide.
	/// </summary>
	public virtual bool CanPassThrough(MovingUnitController unit = null, bool allowCombat = false) {
		if (IsBlocked(unit)) {
			return false;
		}

		return allowCombat || !_occupiedBy ? true : _occupiedBy.CanPassThrough(unit);
	}

	/// <summary>
	/// Same blocking rule as CanPassThrough, but an occupant is asked whether the unit may join it
	/// rather than pass.
	/// </summary>
	public virtual bool CanEndOn(GameObjectController unit = null) {
		if (IsBlocked())
			return false;

		return _occupiedBy == null ? true : _occupiedBy.CanBeJoinedBy(unit);
	}

	public void SetGridPosition(int x, int y) {
		_gridPositionX = x;
		_gridPositionY = y;
	}

	public int GetX() {
		return _gridPositionX;
	}

	public int GetY() {
		return _gridPositionY;
	}

	public int2 GetCoords() {
		return new int2(_gridPositionX, _gridPositionY);
	}

	public MapController GetMap() {
		return _map;
	}

	public void SetMap(MapController map) {
		_map = map;
	}

	public Transform GetEnvironment() {
		return _environment;
	}

	/// <summary>
	/// SetField links any GameObjectController on the scenery object back to this cell after it is
	/// reparented.
	/// </summary>
	public void AddEnvironment(GameObject environment, bool keepWorldPosition = true) {
		environment.transform.SetParent(_environment, keepWorldPosition);

		var script = environment.GetComponent<GameObjectController>();
		if (script != null) {
			script.SetField(gameObject);
		}
	}

	public virtual void Highlight(int distance) {}
	public virtual void ResetHighlight() {}

	public void SetVisible(bool visible) {
		gameObject.SetActive(visible);
		if (_occupiedBy) {
			_occupiedBy.SetVisible(visible);
		}

		// HACK: Environment objects are already counted in hex visibility
		var envObject = _basedBy && _basedBy.GetComponent<EnvironmentController>() != null;
		if (_basedBy && !envObject) {
			_basedBy.SetVisible(visible);
		}
	}

	/// <summary>
	/// Returns null for coordinates off the map, including negative ones at the edges.
	/// </summary>
	public virtual HexagonController FindNeighbour(int i, bool ignoreProxy = true) {
		var point = FindNeighbour(_gridPositionX, _gridPositionY, i);
		if (point.x < 0 || point.y < 0 || point.x >= _map.GetWidth() || point.y >= _map.GetHeight()) {
			return null;
		}
		return _map.GetHex(point.x, point.y);
	}

	/// <summary>
	/// Offset coordinates where odd rows sit half a cell to the right: 0 and 5 go up a row, 2 and 3
	/// down a row, 1 east and 4 west. Example: from (2,3), an odd row, direction 0 gives (3,4);
	/// from (2,2), an even row, it gives (2,3). An index outside 0 to 5 returns the starting point.
	/// </summary>
	public static int2 FindNeighbour(int x, int y, int i) {
		var oddRow = ((y % 2) == 1);
		if (i == 0) {
			x += oddRow ? 1 : 0;
			y += 1;
		} else if (i == 1) {
			x += 1;
		} else if (i == 2) {
			x += oddRow ? 1 : 0;
			y -= 1;
		} else if (i == 3) {
			x += oddRow ? 0 : -1;
			y -= 1;
		} else if (i == 4) {
			x += -1;
		} else if (i == 5) {
			x += oddRow ? 0 : -1;
			y += 1;
		}
		return new int2(x, y);
	}

	/// <summary>
	/// Writes x and y as attributes of the element the caller has already opened, then one child
	/// element per scenery object.
	/// </summary>
	public virtual void Serialize(XmlWriter writer) {
		writer.WriteAttributeString("x", _gridPositionX + "");
		writer.WriteAttributeString("y", _gridPositionY + "");

		foreach (Transform child in _environment) {
			writer.WriteStartElement("environment");
			writer.WriteAttributeString("name", child.name);
			// Vectors are written in full ("R") precision and read back with
			// XmlHelper.GetAttrVector3.
			writer.WriteAttributeString("position", child.transform.localPosition.ToString("R"));
			// Only the yaw angle is stored; Deserialize rebuilds the rotation around the up axis
			// from it.
			writer.WriteAttributeString("rotation", child.localRotation.eulerAngles.y + "");
			writer.WriteAttributeString("scale", child.localScale.ToString("R"));
			writer.WriteEndElement();
		}
	}

	protected virtual string GetBaseFolder() {
		return string.Empty;
	}

	/// <summary>
	/// Nothing is written as a type attribute, so elements from Serialize fall back to the
	/// "environment" subfolder.
	/// </summary>
	public virtual void Deserialize(XmlNode node) {
		foreach (XmlNode child in node.ChildNodes) {
			if (child.Name == "environment") {
				var name = XmlHelper.GetAttr(child, "name");
				var type = XmlHelper.GetAttr(child, "type", "environment");
				// A prefab that cannot be created is skipped and its transform data is ignored.
				var envobj = UnityHelper.CreatePrefab(GetBaseFolder() + "/" + type + "/" + name, null, name);
				if (envobj == null) {
					continue;
				}
				var rot = XmlHelper.GetAttrFloat(child, "rotation", 0);
				// Rotation and position are set before parenting; AddEnvironment with
				// keepWorldPosition false then keeps them as the local values under the scenery
				// child.
				envobj.transform.rotation = Quaternion.AngleAxis(rot, Vector3.up);
				envobj.transform.localPosition = XmlHelper.GetAttrVector3(child, "position");
				AddEnvironment(envobj, false);

				var scale = XmlHelper.GetAttrVector3(child, "scale");
				// A zero scale is not applied, which leaves the prefab's own scale.
				if (scale != Vector3.zero) {
					envobj.transform.localScale = scale;
				}
			}
		}
	}
}
