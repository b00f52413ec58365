/*
 * Builds a hint popup for a battle unit that shows lives as text and as a bar, placed half a unit
 * above it on screen. Ordinary units also show their level, an attack type icon, action point
 * slots, and spell or mod enchantments. Fortifications show a fixed icon and their capitalized
 * object name, and the level text is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

using Modal;

public class UnitHintModal : HintModal {
    public Image _bar;
    public Text _levelText;
    public Transform _actions;
    public Transform _enchantments;

    public static UnitHintModal Create(BattleUnitController unit)
    {
        UnitStats stats = unit.GetUnitStats();
        UnitHintModal modal = ModalWindow.CreateModal<UnitHintModal>("unitHintModalPrefab");
        int lives = unit.GetLives();
        int maxLives = unit.GetMaxLives();

        modal._mainText.text = lives.ToString() + "/" + maxLives.ToString();
        modal._bar.fillAmount = (float)lives / maxLives;
        if (stats.GetUnitType() != UnitStats.Type.FORTIFICATION) {
            modal._infoText.text = unit.GetUnitStats().Level.ToString();
            modal._icon.sprite = UnityHelper.LoadSprite("icons/other/attack_" + stats.GetAttackType().ToString());
            modal.SetActions(unit);
            modal.SetEnchantments(stats);
        } else {
            modal._icon.sprite = UnityHelper.LoadSprite("icons/other/icon_fortification");
            modal._infoText.text = UnityHelper.MakeUpperFirstChar(unit.name);
            modal._levelText.gameObject.SetActive(false);
        }

        modal._anchoredPosition = GetAnchoredPosition(unit.transform.position + new Vector3(0.0f, 0.5f, 0.0f), new Vector2(0.5f, 0.5f));

        return modal;
    }

    private void SetEnchantments(UnitStats stats)
    {
        foreach (PassiveAbility passive in stats.Passives) {
            PassiveAbility.Priority priority = passive._source.GetPriority();
            // Only passives from spell or mod sources count as enchantments.
            if (priority == PassiveAbility.Priority.Spell || priority == PassiveAbility.Priority.Mod) {
                UnitEnchantmentItem.Create(passive, _enchantments);
            }
        }
    }

    private void SetActions(BattleUnitController unit)
    {
        int i = 0;
        int countRemained = unit.GetActionPoints(0);
        int countMax = unit.GetMaxActionPoints();

        foreach (Transform child in _actions) {
            // Slots past the maximum are hidden and remaining points are turned white; for
            // example, 3 maximum and 1 remaining shows three slots with only the first white, and
            // the others keep their prefab color.
            child.gameObject.SetActive(i < countMax);
            Image icon = child.GetChild(0).GetComponent<Image>();
            if (i < countRemained) {
                icon.color = Color.white;
            }
            i++;
        }
    }

    private static Vector2 GetAnchoredPosition(Vector3 worldPosition, Vector2 anchor)
    {
        Canvas canvas = Modals.GetCanvas();
        CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
        Vector2 uiPosition = CameraController.GetCamera()._mainCamera.WorldToScreenPoint(worldPosition);
        // The screen point is normalized to the canvas pixel size, offset from the anchor, and
        // scaled to the reference resolution. With 1920x1080 for both, the point (1440, 540) gives
        // (0.75, 0.5); minus the center (0.5, 0.5) that is (0.25, 0), which becomes (480, 0).
        Vector2 normalizedPosition = new Vector2(uiPosition.x / canvas.pixelRect.width, uiPosition.y / canvas.pixelRect.height);
        Vector2 offset = normalizedPosition - anchor;
        offset = new Vector2(offset.x * scaler.referenceResolution.x, offset.y * scaler.referenceResolution.y);
        return offset;
    }
}
