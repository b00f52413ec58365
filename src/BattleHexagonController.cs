using System.Collections.Generic;
using System.Xml;

using UnityEngine;

/// <summary>
/// One battle map tile: keeps the corpses of units that died on it, gives ranged attackers the
/// bonus of a tower built on it, and shows the highlight.
/// </summary>
public class BattleHexagonController : HexagonController {
	public GameObject _highlight;

	/// <summary>
	/// In order of death, so the last one is on top.
	/// </summary>
	private List<BattleUnitController> _corpses = new List<BattleUnitController>();

	public int GetRangeBonus() {
		TowerController tower = BasedBy ? BasedBy.GetComponent<TowerController>() : null;
		return tower ? tower._rangeBonus : 0;
	}

	public void AddCorpse(BattleUnitController unit) {
		_corpses.Remove(unit);
		_corpses.Add(unit);
	}

	public void RemoveCorpse(BattleUnitController unit) {
		_corpses.Remove(unit);
	}

	/// <summary>
	/// Corpses that came back to life or were destroyed are passed over.
	/// </summary>
	public BattleUnitController GetTopCorpse() {
		for (int i = _corpses.Count - 1; i >= 0; --i) {
			if (_corpses[i] && _corpses[i].IsDead()) {
				return _corpses[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Lights this hex and every hex up to distance - 1 away: 1 is this hex alone.
	/// </summary>
	public override void Highlight(int distance) {
		_map.ForHexesAround<BattleHexagonController>(this, distance - 1, (hex) => {
			hex._highlight.SetActive(true);
			return false;
		});
	}

	public override void ResetHighlight() {
		_highlight.SetActive(false);
	}

	public override void Serialize(XmlWriter writer) {
		writer.WriteStartElement("hexagon");
		base.Serialize(writer);
		writer.WriteEndElement();
	}

	protected override string GetBaseFolder() {
		return "battleMap";
	}
}
