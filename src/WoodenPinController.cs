/*
 * Spawns a pin prefab under a parent, 0.1 above the given position, and shows the number as a
 * sprite loaded from the Roman numeral icons by its value.
 */
using UnityEngine;

public class WoodenPinController : MonoBehaviour {
    public SpriteRenderer _sprite;

    public static WoodenPinController Create(Transform parent, Vector3 position, int value)
    {
        GameObject obj = UnityHelper.CreatePrefab("path/woodenPinPrefab", parent);
        obj.transform.position = position + new Vector3(0.0f, 0.1f, 0.0f);
        WoodenPinController pin = obj.GetComponent<WoodenPinController>();
        pin._sprite.sprite = Resources.Load("icons/numbers_roman/" + value.ToString(), typeof(Sprite)) as Sprite;

        return pin;
    }
}
