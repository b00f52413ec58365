/*
 * Shows a waiting panel while a non-human player takes its turn, animating trailing dots after the
 * player's name; human players hide it.
 */
using SkyEngine;


using UnityEngine;
using UnityEngine.UI;

public class TurnPanelController : PanelController {
	public Text _text;
	private PlayerController _currentPlayer;
	private float _startTime;

	public void SetPlayer(PlayerController player) {
		if (player.IsHuman()) {
			Hide();
		} else {
			Show();
			_currentPlayer = player;
			_startTime = Time.time;
		}
	}

	public void Update() {
		if (_currentPlayer && IsVisible()) {
			float dt = (Time.time - _startTime) * 1.5f;
			// Example: after one second dt is 1.5, n is 1 and two dots are appended; the cycle
			// repeats every two seconds.
			int n = (int)dt % 3;
			_text.text = _currentPlayer.name + " 正在移动.";
			for (int i = 0; i <= n; i++) {
				_text.text = _text.text + ".";
			}
		}
	}

}
