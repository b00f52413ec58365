/*
 * While shown, points the direction cursor each frame at the current human player's hero army, and
 * hiding clears the target. Awake needs a GameUIController on the parent.
 */
using UnityEngine;

public class DirectionsController : MonoBehaviour
{
	private GameUIController _ui;
	private bool _isVisible;

	public DirectionCursor _cursor;

	public void Awake()
	{
		_ui = transform.parent.GetComponent<GameUIController>();
	}

	public void Show()
	{
		_isVisible = true;
	}

	public void Hide()
	{
		_isVisible = false;
		_cursor.SetTarget( null );
	}

	public void Update()
	{
		if( !_isVisible )
			return;

		PlayerController player = _ui.CurrentPlayer();
		// On computer turns the cursor keeps its last target.
		if( !player.IsHuman() )
			return;

		ArmyController army = player.GetHeroArmy();
		if( army == null )
			return;

		_cursor.SetTarget( army!=null ? army.transform : null );
	}
}
