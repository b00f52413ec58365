/*
 * Shows the current human player's gold, mana, maximum mana and spell power, refreshed every
 * frame, and spawns income message prefabs on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPanel : PanelController {
    public Text _gold;
    public Text _mana;
    public Text _manaMax;
    public Text _spellPower;
    public Transform _goldMessages;
    public Transform _manaMessages;

    public GameObject CreateIncomeMessage(ResourceType type, int value, bool isDaily)
    {
        GameObject message = UnityHelper.CreatePrefab("gui/resources/messagePrefab", _goldMessages);
        // Non-daily messages hide their textAday child, and only gold messages play the coin
        // sound.
        if (!isDaily) {
            message.transform.Find("textAday").gameObject.SetActive(false);
        }

        if (type == ResourceType.GOLD) {
            AudioManager.Play(AudioManager.Track.GoldCoins, null);
        }

        return message;
    }

    public virtual void Update()
    {
        PlayerController player = _gui.CurrentPlayer();
        if (!player || !player.IsHuman()) {
            return;
        }

        _gold.text = player.GetGold().ToString();
        _mana.text = player.GetMana().ToString();
        _manaMax.text = " / " + player.GetManaMax().ToString();
        // Spell power is written as a Roman numeral followed by a period.
        _spellPower.text = UnityHelper.ToRoman(player.GetSpellPower()) + ".";
    }
}
