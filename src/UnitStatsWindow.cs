/*
 * Modal window showing a unit's full stats. Create gives each progress bar its own material copy.
 * SetUnit then fills the portrait, lives, moves, combat values, type icons, faction or hero label
 * and abilities, and for heroes also the level, experience and artifacts. The bar list is indexed
 * by position: 0 is lives, 1 is moves, 2 is experience. Destroy closes the window only when it was
 * created breakable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Modal;

public class UnitStatsWindow : CallbackWindow {
    [System.Serializable]
    public struct UIStats {
        public Text _value;
        public Text _valueMax;
        public Image _bar;
    }

    public Image _image;
    public Text _lives;
    public Text _attack;
    public Text _defense;
    public Text _magicResist;
    public Image _moveTypeIcon;
    public Image _attackTypeIcon;
    public Image _label;
    public Transform _abilities;
    public Transform _artifacts;
    public GameObject _experience;
    public GameObject _level;
    public Text _levelText;
    public List<UIStats> _bars;
    public Text _raycastBlocker;

    private UnitStats _unit;

    public static UnitStatsWindow Create(UnitStats unit, CallbackWindow.Callback callback = null, bool breakable = true)
    {
        UnitStatsWindow ui = CreateModal<UnitStatsWindow>("unitStatsWindowPrefab");
        foreach (UIStats bar in ui._bars) {
			Image barImage = bar._bar;
			// With a copy for each window, setting _progress below changes only this window's bar
			// and leaves the shared material alone.
			barImage.material = new Material(barImage.material);
            barImage.material.SetFloat("_withAlpha", 1f);
        }

        ui.SetUnit(unit);
        ui._callback.Add(callback);
        ui._breakable = breakable;
        
        return ui;
    }

    void OnDestroy()
    {
        // The bars' own material copies go with the window.
        foreach (UIStats bar in _bars) {
            Destroy(bar._bar.material);
        }
    }

    private void SetAbilities(UnitStats unit)
    {
        int i = 0;
        Transform slots = _abilities.Find("slots");

        // Slots are emptied before refilling so that abilities from an earlier SetUnit call do not
        // remain.
        foreach (Transform child in slots) {
            UnityHelper.DestroyChildren(child);
        }
        List<PassiveAbility> abilities = unit.Passives;
        // Only GUI-visible passives of base priority fill slots, in list order, stopping when the
        // slots run out.
        foreach (PassiveAbility ability in abilities) {
            if (!ability.VisibleInGui()) {
                continue;
            } else if (ability._source.GetPriority() != PassiveAbility.Priority.Base) {
                continue;
            }
            if (i >= slots.childCount) {
                break;
            }
            AbilityItem.Create(slots.GetChild(i), ability, 0);
            i++;
        }

        HeroStats hero = unit as HeroStats;
        if (hero == null) {
            return;
        }

        // For heroes, locked passives fill the remaining slots; the pair's first value is passed
        // to AbilityItem, where unlocked passives pass 0.
        List<Tuple<int, PassiveAbility>> locked = hero.GetLockedPassives();
        foreach (var pair in locked) {
            if (i >= slots.childCount) {
                break;
            }
            AbilityItem.Create(slots.GetChild(i), pair.Second, pair.First);
            i++;
        }
    }

    void SetArtifacts(HeroStats hero)
    {
        Transform slots = _artifacts.Find("slots");
        // Cleared first, as in SetAbilities.
        foreach (Transform child in slots) {
            UnityHelper.DestroyChildren(child);
        }
        var artifacts = hero.GetArtifacts();
        // At most four artifacts are shown, one per slot, stopping at the first null entry or at
        // the end of the list.
        for (int i = 0; i < 4; i++) {
            Artifact artifact = (artifacts.Count > i) ? artifacts[i] : null;
            if (artifact == null) {
                break;
            }
            ArtifactItem.Create(slots.GetChild(i), artifact, 0, null);
        }
    }

    public void SetUnit(UnitStats unit)
    {
        if (unit == null) {
            return;
        }

        _unit = unit;
        _mainText.text = unit.Title;
        _image.sprite = Resources.Load("images/units/" + unit.Name, typeof(Sprite)) as Sprite;
        // The image is sized to the sprite's own rect so the portrait keeps its pixel size; if no
        // sprite loads, the size is left alone.
        if (_image.sprite) {
            _image.transform.GetComponent<RectTransform>().sizeDelta = _image.sprite.rect.size;
        }

        _bars[0]._value.text = unit.GetLives().ToString();
        _bars[0]._valueMax.text = "/" + unit.GetMaxLives().ToString();
        _bars[0]._bar.material.SetFloat("_progress", (float)unit.GetLives() / unit.GetMaxLives());

        _bars[1]._value.text = unit.GetMoves().ToString();
        _bars[1]._valueMax.text = "/" + unit.GetMaxMoves().ToString();
        _bars[1]._bar.material.SetFloat("_progress", (float)unit.GetMoves() / unit.GetMaxMoves());

        AttackAbility attack = unit.MainAttackAbility;
        _lives.text = unit.GetMaxLives().ToString();
        _attack.text = attack.GetAttack(unit, null, false).ToString();
        _defense.text = unit.Defense().ToString();
        _magicResist.text = unit.Resistence().ToString();

        HeroStats hero = unit as HeroStats;
        _attackTypeIcon.sprite = Resources.Load("icons/other/attack_" + unit.GetAttackType(), typeof(Sprite)) as Sprite;
        _moveTypeIcon.sprite = Resources.Load("icons/other/move_" + unit.GetMovementType(), typeof(Sprite)) as Sprite;
        // Heroes get the hero label, and other units get the label named by their faction.
        _label.sprite = UnityHelper.LoadSprite("gui/labels/" + (hero != null ? "hero" : _unit.UnitFaction));

        SetAbilities(unit);
        _experience.SetActive(hero != null);
        _artifacts.gameObject.SetActive(hero != null);
        _level.gameObject.SetActive(hero != null);
        
        if (hero != null) {
            _levelText.text = hero.Level.ToString();
            // The experience bar measures progress within the current level; for example, with 300
            // needed for this level, 600 for the next and 450 earned, it shows 450/600 and fills
            // to (450 - 300) / 300 = 0.5.
            int xp1 = Config.ExperienceForLevel(hero.Level);
            int xp2 = Config.ExperienceForLevel(hero.Level + 1);
            int xpd = xp2 - xp1;
            _bars[2]._value.text = hero.GetExperience().ToString();
            _bars[2]._valueMax.text = "/" + xp2.ToString();
            _bars[2]._bar.material.SetFloat("_progress", (float)(hero.GetExperience() - xp1) / xpd);
            SetArtifacts(hero);
        }
    }

    protected override void Destroy()
    {
        // A window created with breakable false is not destroyed through this override.
        if (_breakable) {
            base.Destroy();
        }
    }
}
