/*
 * Provides the buttons in a town's construction panel: the base class shows a hint centred on its
 * button, and UpgradeButton sets its label, colour, price and days from the town's current
 * construction and upgrade status each time Refresh is called.
 */
using SkyEngine;

using UnityEngine;
using UnityEngine.UI;

namespace TownPanel {
	public class ConstructionButton : MonoBehaviour {
		public Button _button;
		public Text _text;
		public Text _price;
		public Text _days;

		public virtual void Refresh(TownController town) {
		}

		public void ShowHint(string text) {
			Vector2 position = Modal.HintableItem.GetPositionOnCanvas(_button.transform, new Vector2(0.5f, 0.5f));
			Modals.Open(Modal.SimpleHint.Create(text, position, 0f));
		}
	}

	public class UpgradeButton : ConstructionButton {
		public override void Refresh(TownController town) {
			Town.Upgrade upgrade = town.GetConstruction() as Town.Upgrade;
			bool is_under_construction = town.IsUnderConstruction();

			bool is_upgrade = upgrade != null;
			bool has_upgrade = town.GetStatus().HasNext();

			Town.Construction next = TownStatsProvider.GetStatus((int)town.GetStatus().Next());

			// Labels read "upgrade to" plus the next level's title, or "already at maximum level".
			_text.text = has_upgrade ? ("升级到 " + next._title) : "已经满级";
			// Greyed out when no higher level exists or something is already being built.
			_button.image.color = has_upgrade && !is_under_construction ? Color.white : Color.gray;
			// The price shows while an upgrade is available and not already in progress; the days
			// left show only while an upgrade is being built.
			_price.gameObject.SetActive(has_upgrade && !is_upgrade);
			_days.gameObject.SetActive(is_upgrade);

			int days = town.GetConstructionDaysLeft();
			_days.text = days + (days == 1 ? " 天" : " 天");
			_price.text = next._gold + "";
		}
	}

}
