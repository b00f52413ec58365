/*
 * Paged spell book panel for battle. Awake creates one hidden item for each spell in the magic
 * circle list, and Show opens the book only when the battle UI allows the current player to cast.
 * ShowSpells reveals the items for the player's spells on the requested page, eight per page.
 * Choosing a spell passes it to the UI controller and closes the book.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpellBookController : PanelController {
    private Transform _spells;
    private GameObject _nextPage;
    private GameObject _prevPage;
    private int _currentPage;
    private const int SpellsPerPage = 8;
    
    public override void Awake()
    {
        base.Awake();
        Transform book = transform.Find("book");
        _spells = book.Find("items");
        _prevPage = book.Find("prevPage").gameObject;
        _nextPage = book.Find("nextPage").gameObject;

        List<MagicAbility> abilities = ConfigStatsProvider.GetSpellList(MagicAbility.Circle.Magic, 0);
        foreach (MagicAbility ability in abilities) {
            SpellBook.SpellItem item = SpellBook.SpellItem.Create(ability, _spells, SelectSpell);
            item.gameObject.SetActive(false);
        }
    }

    public override void Show()
    {
        PlayerController player = _gui.CurrentPlayer();
        BattleUIController gui = _gui as BattleUIController;
        if (!gui.CanCast(player)) {
            return;
        }

        base.Show();

        _gui.SelectUnit(null, false);
        _gui.SelectAbilityTarget(null);

        ShowSpells(0);
    }

    public void SelectSpell(MagicAbility spell)
    {
        _gui.OnSelectAbility(spell, null);

        Hide();
    }

    public void ShowNextPage()
    {
        // There is no bound check here; the page buttons are hidden when there is no page to go
        // to.
        ShowSpells(_currentPage + 1);
    }
    
    public void ShowPrevPage()
    {
        ShowSpells(_currentPage - 1);
    }

    private void ShowSpells(int page)
    {
        PlayerController player = _gui.CurrentPlayer();
        List<MagicAbility> spells = player.GetSpells();
        foreach (Transform child in _spells) {
            child.gameObject.SetActive(false);
        }

        int i1 = page * SpellsPerPage;
        int i2 = i1 + SpellsPerPage;
        // Page 1 covers indexes 8 to 15; with 10 spells it shows spells 8 and 9, hides the next
        // button because 16 is not below 10, and shows the previous button.
        for (int i = i1; i < i2; i++) {
            if (i >= spells.Count) {
                break;
            }
            MagicAbility ability = spells[i];
            // Items are matched by name, so they appear in their creation order in the container
            // rather than in the player's spell order.
            foreach (Transform child in _spells) {
                SpellBook.SpellItem spell = child.GetComponent<SpellBook.SpellItem>();
                if (spell._spell.Name != ability.Name) {
                    continue;
                }
                spell.gameObject.SetActive(true);
                spell.Activate(spell._spell.CanCast(player, null));
            }
        }
        _spells.gameObject.SetActive(false);
        _spells.gameObject.SetActive(true);

        _prevPage.SetActive(page > 0);
        _nextPage.SetActive(i2 < spells.Count);
        _currentPage = page;
    }
}
