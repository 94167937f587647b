/*
 * One boost shop row is filled from a BoostObject. SetupInfo stores the boost, links the row's
 * drag to the shop's scroll view and sets the price, then UpdateTextLanguage looks up the
 * localized name and description.
 */
using UnityEngine;

/// <summary>One entry of the boost shop: a boost's name, description and price.</summary>
public class BoostInfoScript : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel priceLabel;

	private BoostObject boost;

	public virtual void SetupInfo (BoostObject boostObject, UIScrollView scrollView) {
		boost = boostObject;
		(GetComponent(typeof(UIDragScrollView)) as UIDragScrollView).scrollView = scrollView;
		priceLabel.text = boost.Price + string.Empty;
		UpdateTextLanguage();
	}

	public virtual void UpdateTextLanguage () {
		nameLabel.text = TextManager.GetText(boost.Name);
		descLabel.text = TextManager.GetText(boost.Description);
	}
}
