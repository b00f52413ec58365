/*
 * Editor-set title, text and sprite for a place; the chapel reads the title for its message.
 */
using UnityEngine;

public class PlaceInfo : MonoBehaviour
{
    public string _title;
    public string _info;
    public Sprite _sprite;
}
