/*
 * Defines unit stats whose unit type is always FORTIFICATION; cloning keeps that type.
 */
using System.Xml;

public class FortificationStats : UnitStats {
	protected FortificationStats() : base() { }	

	protected FortificationStats(FortificationStats stats) : base(stats) {}

	public FortificationStats(Faction faction, XmlNode node) : base(faction, node) {}


	override public UnitStats Clone() {
		return new FortificationStats(this);
	}

	override public Type GetUnitType() {
		return Type.FORTIFICATION;
	}
}
