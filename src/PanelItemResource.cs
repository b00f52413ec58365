/*
 * Spawns a resource icon with its amount under a parent, and remembers the resource name and
 * amount so that InsufficientResource can flash the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelItemResource : MonoBehaviour {
    public Text _text;
    public Image _image;

    private string _name;
    private int _value;

    public static void Create(Transform parent, string name, int value, string color)
    {
        GameObject obj = UnityHelper.CreatePrefab("gui/resourcePrefab", parent);
        PanelItemResource item = obj.GetComponent<PanelItemResource>();

        item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        item._image.sprite = Resources.Load("gui/resources/" + name + "_small", typeof(Sprite)) as Sprite;
        item._text.text = value.ToString();
        if (color != null) {
            Color color2;
            ColorUtility.TryParseHtmlString(color, out color2);
            item._text.color = color2;
        }
        item._name = name;
        item._value = value;
    }

    public void InsufficientResource(string name, int value)
    {
        // The effect plays only for the same resource name and only when the shown amount is above
        // value; with 100 shown, value 60 plays it and value 100 does not.
        if (_name != name || _value <= value) {
            return;
        }
        FX.IntervalEffect.Create<FX.InsufficientResourcesEffect>(gameObject);
    }
}
