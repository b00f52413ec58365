using System.Xml;

/// <summary>
/// Hero item: a passive with its own stats and child passives, at artifact priority and its own
/// source.
/// </summary>
public class Artifact : MultiPassiveAbility {
	private int _price;

	public Artifact() {
		_source = this;
	}

	public override Priority GetPriority() {
		return Priority.Artifact;
	}

	public int GetPrice() {
		return _price;
	}

	public override void Load(XmlNode node) {
		base.Load(node);
		_price = XmlHelper.GetAttrInt(node, "price", 0);
	}
}
