using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scenario row: the map's name, size class and number of players, read from its XML.
/// </summary>
public class MapTableItem : TableItemController
{
    public Text _textName;
    public Text _textSize;
    public Text _textPlayers;

    private string _file;
    private int _players;
    private int _dimension;

    /// <summary>
    /// The name and size come from the map node; independents do not count as players.
    /// </summary>
    public void LoadFromXml(string xml)
    {
        _file = xml;

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        XmlNode mapNode = doc.DocumentElement.SelectSingleNode("map");
        int width = XmlHelper.GetAttrInt(mapNode, "width");
        int height = XmlHelper.GetAttrInt(mapNode, "height");
        _dimension = Mathf.Max(width, height);

        _players = 0;
        foreach (XmlNode player in doc.DocumentElement.SelectSingleNode("players"))
        {
            if (XmlHelper.GetAttr(player, "name") != "Independents")
            {
                _players++;
            }
        }

        _textName.text = XmlHelper.GetAttr(mapNode, "name", string.Empty);
        _textSize.text = new WorldMapSize(width, height).getSize();
        _textPlayers.text = _players.ToString();
    }

    public string GetTextFile()
    {
        return _file;
    }

    public virtual void Disable()
    {
        _textName.color = _textSize.color = _textPlayers.color = Color.gray;
    }

    /// <summary>
    /// Rows equal in the column keep name order.
    /// </summary>
    public override int Compare(TableItemController item, Type type)
    {
        MapTableItem other = (MapTableItem)item;
        int result = 0;

        if (type == Type.PLAYERS)
        {
            result = _players.CompareTo(other._players);
        }
        else if (type == Type.SIZE)
        {
            result = _dimension.CompareTo(other._dimension);
        }

        return result != 0 ? result : string.Compare(_textName.text, other._textName.text, StringComparison.Ordinal);
    }
}
