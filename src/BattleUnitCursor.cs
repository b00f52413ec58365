using UnityEngine;

/// <summary>
/// Marker under a battle unit in its side's colour, dimmed while its side waits for its turn.
/// </summary>
public class BattleUnitCursor : MonoBehaviour {
	private SpriteRenderer _renderer;
	private Color _color;

	public static BattleUnitCursor Create(BattleUnitController unit, Color color) {
		BattleUnitCursor cursor = UnityHelper.CreateObject<BattleUnitCursor>(unit.transform, "cursor");
		cursor._renderer = cursor.gameObject.AddComponent<SpriteRenderer>();
		cursor.SetColor(color, false);
		return cursor;
	}

	public void SetColor(Color color, bool dimmed) {
		_color = color;
		_renderer.color = dimmed ? Color.Lerp(color, Color.black, 0.5f) : color;
	}

	public void NewTurn() {
		SetColor(_color, false);
	}

	public void EndTurn() {
		SetColor(_color, true);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
