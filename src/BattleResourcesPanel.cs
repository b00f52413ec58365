/*
 * Shows the current human player's mana and maximum mana each frame; with no current player or a
 * non-human one, the texts keep their last values.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleResourcesPanel : PanelController {
    public Text _mana;
    public Text _manaMax;

    public void Update()
    {
        PlayerController player = _gui.CurrentPlayer();
        if (player == null || !player.IsHuman()) {
            return;
        }
        _mana.text = player.GetMana().ToString();
        _manaMax.text = " / " + player.GetManaMax().ToString();
    }
}
