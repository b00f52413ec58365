/*
 * Writes the round number, after a fixed label, into the linked UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DatePanelController : MonoBehaviour
{
	public Text _text;

	public void SetRound(int round)
	{
		_text.text = "天数 " + round;
	}
}
