using UnityEngine;

/// <summary>
/// A row of the social tab: a player's name, score or saved level and stars, picture, and the
/// gift button (send on friend rows, accept on inbox rows) that sends its message to the social tab.
/// </summary>
public class FriendInfo : MonoBehaviour {
	public string id;
	public string reqId;
	public UIImageButton sendGiftButton;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UILabel detailLabel;
	public Texture2D picture;

	public virtual void SetInfo (UserInfo userInfo, GameObject target, bool canGift) {
		id = userInfo.id;
		SetName(userInfo.first_name, userInfo.last_name);
		scoreLabel.text = userInfo.score + string.Empty;
		sendGiftButton.gameObject.SetActive(canGift);
		SetButton(target, "SendGift");
	}

	public virtual void SetInfo (RequestInfo reqInfo, GameObject target) {
		id = reqInfo.sender;
		reqId = reqInfo.id;
		SetButton(target, "AcceptGift");
	}

	void SetButton (GameObject target, string functionName) {
		UIButtonMessage message = sendGiftButton.GetComponent(typeof(UIButtonMessage)) as UIButtonMessage;
		message.target = target;
		message.functionName = functionName;
	}

	/// <summary>The player's saved level and stars; a player with nothing saved shows none.</summary>
	public virtual void SetupDetail (HeroProfile profile, LevelProfile levelProfile) {
		if (profile == null) detailLabel.text = "-";
		else detailLabel.text = TextManager.GetText("Level") + " " + profile.Level + "  * " + ExpCalculator.GetAllStarFromLevelProfile(levelProfile);
	}

	public virtual void SetTexture (Texture2D texture) {
		picture = texture;
	}

	public virtual void SetName (string firstName, string lastName) {
		nameLabel.text = firstName + " " + lastName;
	}

	/// <summary>A sent gift disables the button; a refused one shows the seconds left of the cool-down.</summary>
	public virtual void SetBT (bool succeeded, int delay) {
		sendGiftButton.isEnabled = false;
		if (!succeeded) ((UILabel)sendGiftButton.transform.Find("Label").GetComponent(typeof(UILabel))).text = delay + "s";
	}
}
