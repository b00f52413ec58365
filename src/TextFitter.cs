using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the text of the child label and widens or narrows this object to fit it.
/// </summary>
public class TextFitter : MonoBehaviour
{
    public float _margin = 10f;

    public void ChangeText(string text)
    {
        Text label = GetComponentInChildren<Text>();
        label.text = text;

        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(label.preferredWidth + 2f * _margin, rect.sizeDelta.y);
    }
}
