// The host's part: the menu scene, with the city, the spell tab, the boost shop, the social tab and the popups.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Menu builds the menu scene. The managers come first, then the cameras and the UI root that
	/// every later widget hangs under, then each panel. The order among panels matters where a
	/// later step uses an earlier result: the boost button needs the shop object that BoostShop
	/// returns.
	/// </summary>
	static void Menu()
	{
		Managers();
		Obj("Screen").AddComponent<ScreenController>();
		var ui = Cameras(100);
		var cam = Camera.main.gameObject;
		// All ten clips are added to the main camera's Animation, each with length 1.
		Clips(cam, 1, "citytobase_n", "citytomap_n", "herotocity_n", "citytococial_n", "basttosocial_n",
			"maptosocial_n", "herotosocial_n", "basetomap_n", "basetohero_n", "maptohero_n");
		var menu = Obj("Menu", ui);
		menu.AddComponent<MenuController>();
		// One button per entry of Spots is created, for example "ButtonBASE" and "ButtonSOCIAL".
		// Each sends MoveToSpot to the menu object, which carries the MenuController.
		foreach (var spot in Spots) Button("Button" + spot, menu, menu, "MoveToSpot");
		var money = Obj("MoneyAndGem", ui);
		// The two labels hang under Display rather than directly under MoneyAndGem, so the display
		// object the script holds contains them both.
		Add<MoneyAndGemScript>(money, m => { m.display = Obj("Display", money); m.moneyLabel = Label("Money", m.display); m.gemLabel = Label("Gem", m.display); });
		var achievement = Obj("Achievement", ui);
		Add<AchievementController>(achievement, a =>
		{
			// The panel starts inactive. AchievementController.StartShowSelected fills these three
			// labels and activates it, and Claim deactivates it again.
			a.achievementPanel = Obj("Achievement Panel", achievement, active: false);
			a.titleLabel = Label("Title", a.achievementPanel);
			a.conditionLabel = Label("Condition", a.achievementPanel);
			a.rewardLabel = Label("Rewards", a.achievementPanel);
			// Claim is sent to the achievement object, which carries the AchievementController,
			// not to the panel the button sits in.
			Button("ButtonClaim", a.achievementPanel, achievement, "Claim");
		});
		City(ui);
		SpellTab(ui);
		// A null close target makes the shop's close button send CloseBoostPopup to the shop
		// object itself.
		var shop = BoostShop(ui, null, "CloseBoostPopup");
		// The open button sits directly on the UI root and targets the shop returned above, so it
		// has to be created after BoostShop.
		Button("ButtonBoost", ui, shop, "OpenBoostPopup");
		Social(ui);
		Popups(ui);
	}

	static void City(GameObject ui)
	{
		// City has no parent and lives in world space, while each barrack's popup goes under the
		// UI root.
		var city = Obj("City");
		var cc = city.AddComponent<CityController>();
		var names = new[] { "Farm", "Warrior", "Archer", "Heavy", "Ranger", "Knight" };
		// Barracks are spaced 2.5 apart at y -2. Index 0 (Farm) lands at x -6.25 and index 5
		// (Knight) at -6.25 + 5 × 2.5 = 6.25, so the row is centred on zero.
		var barracks = names.Select((n, i) => Barrack(n, city, ui, -6.25f + i * 2.5f, -2)).ToArray();
		// The fields are assigned by index, so the order of the names array must match these
		// assignments.
		cc.farm = barracks[0]; cc.barrackWarrior = barracks[1]; cc.barrackArcher = barracks[2];
		cc.barrackHeavy = barracks[3]; cc.barrackRanger = barracks[4]; cc.barrackKnight = barracks[5];
	}

	/// <summary>
	/// Barrack builds one building with a 2 by 2 collider at (x, y) under the city, and its popup
	/// under the UI root. It wires both into the BarrackController it returns.
	/// </summary>
	static BarrackController Barrack(string name, GameObject city, GameObject ui, float x, float y)
	{
		var go = Solid("Barrack " + name, city, x, y, 0, 2, 2);
		go.AddComponent<PopupAnimationScript>().duration = 1;
		var popup = Obj("Popup " + name, ui);
		return Add<BarrackController>(go, b =>
		{
			b.barrackName = name;
			b.oldBarrack = Obj("Ruin", go);
			b.newBarrack = Obj("Built", go, active: false);
			b.selecter = Obj("Selecter", go);
			b.particleBuildObj1 = Obj("Build Dust", go, active: false);
			b.particleBuildObj2 = Obj("Build Sparkle", go, active: false);
			b.particle1Duration = b.particle2Duration = 0.5f;
			// The two stand points sit half a unit left and right of the building's centre, 1.5
			// below it.
			b.standingPosition = new[] { Obj("Stand 1", go, -0.5f, -1.5f), Obj("Stand 2", go, 0.5f, -1.5f) };
			b.panelPopup = popup;
			// Both upgrade buttons send the same Upgrade message to the building. Since a press
			// also passes the button along, the controller can tell the gem and money buttons
			// apart.
			b.upgradeGBT = Button("ButtonG", popup, go, "Upgrade").GetComponent<UIImageButton>();
			b.upgradeMBT = Button("ButtonM", popup, go, "Upgrade").GetComponent<UIImageButton>();
			Button("ButtonClose", popup, go, "ClosePopup");
			b.lvLabel = Label("Level", popup);
			b.descLabel = Label("Description", popup);
			b.cheerLabel = Label("Cheer", popup);
		});
	}

	/// <summary>
	/// SpellTab builds a panel with four spell rows under the tab. Every button on the tab sends
	/// its message to the tab object, where SpellTabController lives.
	/// </summary>
	static void SpellTab(GameObject ui)
	{
		var tab = Obj("SpellTab", ui);
		var panel = Obj("Spell Panel", tab);
		Add<SpellTabController>(tab, s =>
		{
			s.spellTapPanelObj = panel;
			// "UI/SpellBT" is one of the prefabs registered in Prefabs, which Register runs before
			// any scene is built.
			s.spellBTPF = Resources.Load("UI/SpellBT") as GameObject;
			s.maxLvSpell = 5;
			var labels = new UILabel[4];
			var ups = new UIButton[4];
			var downs = new UIButton[4];
			var subs = new GameObject[4];
			// Each of the four spells gets a level label with up and down buttons as its children,
			// all sending UpDownSpell. It also gets a grid for its sub-spells and a slot tagged
			// SlotSpell, placed 2 apart: slot 1 at x 0, slot 4 at x 6.
			for (var i = 0; i < 4; i++)
			{
				labels[i] = Label("LvSpell" + (i + 1) + "Label", panel);
				ups[i] = Button("ButtonUp", labels[i].gameObject, tab, "UpDownSpell").GetComponent<UIButton>();
				downs[i] = Button("ButtonDown", labels[i].gameObject, tab, "UpDownSpell").GetComponent<UIButton>();
				subs[i] = Obj("SubSpell" + (i + 1), panel);
				subs[i].AddComponent<UIGrid>();
				Solid("Slot" + (i + 1), panel, i * 2, 0, 0, 1, 1, "SlotSpell");
			}
			(s.LvSpell1Label, s.LvSpell2Label, s.LvSpell3Label, s.LvSpell4Label) = (labels[0], labels[1], labels[2], labels[3]);
			(s.levelSpell1UpBT, s.levelSpell2UpBT, s.levelSpell3UpBT, s.levelSpell4UpBT) = (ups[0], ups[1], ups[2], ups[3]);
			(s.levelSpell1DownBT, s.levelSpell2DownBT, s.levelSpell3DownBT, s.levelSpell4DownBT) = (downs[0], downs[1], downs[2], downs[3]);
			(s.panelSubSpell1Obj, s.panelSubSpell2Obj, s.panelSubSpell3Obj, s.panelSubSpell4Obj) = (subs[0], subs[1], subs[2], subs[3]);
			s.spellpointLabel = Label("SpellPoint", panel);
			// Confirm sends SaveProfile to the tab object, not to the panel.
			s.confirmBT = Button("ButtonConfirm", panel, tab, "SaveProfile").GetComponent<UIButton>();
		});
	}

	/// <summary>The boost shop; closing it sends closeFn to closeTarget (the shop itself when null).</summary>
	static GameObject BoostShop(GameObject ui, GameObject closeTarget, string closeFn)
	{
		// The shop object carries the controller and the dimming sprite. The panel below it
		// carries the move-in and move-out clips, 0.5 each.
		var shop = Obj("BoostShop", ui);
		var panel = Obj("Boost Panel", shop);
		Clips(panel, 0.5f, "UI - Move Down To Center", "UI - Move Up To Hide");
		var view = Obj("Boost View", panel);
		Add<BoostShopController>(shop, b =>
		{
			b.boostShopPanel = panel;
			b.mainScrollView = view.AddComponent<UIScrollView>();
			b.grid = Obj("Boost Grid", view).AddComponent<UIGrid>();
			// The blackAlpha sprite is added to the shop object itself, not to the panel.
			b.blackAlpha = shop.AddComponent<UISprite>();
		});
		// The close button lives inside the panel. With a null closeTarget it messages the shop,
		// otherwise the object the caller gave.
		Button("ButtonCloseBoost", panel, closeTarget ?? shop, closeFn);
		return shop;
	}

	static void Social(GameObject ui)
	{
		// Social sets up a left panel with three tab buttons and a right panel holding three
		// scrolling lists, action buttons and status labels. It loads the row prefabs for sent and
		// received gifts.
		var social = Obj("Social", ui);
		var sc = social.AddComponent<SocialController>();
		sc.sendGiftPF = Resources.Load("UI/FriendRow") as GameObject;
		sc.acceptGiftPF = Resources.Load("UI/InboxRow") as GameObject;
		sc.leftSocialPanel = Obj("Left Social Panel", social);
		sc.rightSocialPanel = Obj("Right Social Panel", social);
		sc.panelLoading = Obj("Loading Panel", social, 0, 10000);
		// Tab builds View, then Panel, then Grid under the right panel. The scroll view sits on
		// Panel, the grid goes out through the out parameter, and Panel is returned.
		GameObject Tab(string name, out GameObject grid)
		{
			var panel = Obj(name + " Panel", Obj(name + " View", sc.rightSocialPanel));
			panel.AddComponent<UIScrollView>();
			grid = Obj(name + " Grid", panel);
			grid.AddComponent<UIGrid>();
			return panel;
		}
		sc.friendPanel = Tab("Friend", out sc.friendGrid);
		sc.worldPanel = Tab("World", out sc.worldGrid);
		sc.inboxPanel = Tab("Inbox", out sc.inboxGrid);
		// Bt records every button it makes in btImageInSocialList. After the calls below, the list
		// holds seven buttons in creation order: the three tabs, then the four actions.
		UIImageButton Bt(string name, string fn, GameObject parent)
		{
			var bt = Button(name, parent, social, fn).GetComponent<UIImageButton>();
			sc.btImageInSocialList.Add(bt);
			return bt;
		}
		// All three tab buttons send ChangeSocialTab, so the controller tells them apart by the
		// button passed with the message.
		sc.friendBT = Bt("ButtonFriend", "ChangeSocialTab", sc.leftSocialPanel);
		sc.worldBT = Bt("ButtonWorld", "ChangeSocialTab", sc.leftSocialPanel);
		sc.inboxBT = Bt("ButtonInbox", "ChangeSocialTab", sc.leftSocialPanel);
		Bt("ButtonInvite", "InviteFriend", sc.rightSocialPanel);
		Bt("ButtonPost", "PostOnWall", sc.rightSocialPanel);
		Bt("ButtonPage", "OpenFacebook", sc.rightSocialPanel);
		Bt("ButtonLoadData", "LoadMyData", sc.rightSocialPanel);
		sc.showTabLB = Label("Tab", sc.rightSocialPanel);
		sc.emptyInboxLB = Label("Empty Inbox", sc.rightSocialPanel);
		sc.emptyFriendLB = Label("Empty Friends", sc.rightSocialPanel);
	}

	static void Popups(GameObject ui)
	{
		var black = Obj("BlackAlpha", ui);
		// The dimming sprite starts with alpha 0. BlackAlphaController later changes only its
		// alpha, so the colour stays black.
		Add<BlackAlphaController>(black, b => b.blackAlpha = Add<UISprite>(black, s => s.color = new Color(0, 0, 0, 0)));
		var ss = Obj("PopupSS", ui);
		Add<PopupSSController>(ss, p =>
		{
			p.popupPanel = Obj("SS Panel", ss);
			p.messageLabel = Label("Message", p.popupPanel);
			p.okButton = Button("ButtonOk", p.popupPanel, ss, "PressOk");
			Button("ButtonClose", p.popupPanel, ss, "ClosePopup");
		});
		var cheer = Obj("Cheer", ui);
		Add<CheerController>(cheer, c =>
		{
			c.cheerPanel = Obj("Cheer Panel", cheer);
			c.messageLabel = Label("Message", c.cheerPanel);
			Button("ButtonOk", c.cheerPanel, cheer, "PressOk");
			Button("ButtonCancel", c.cheerPanel, cheer, "PressCancel");
		});
		var daily = Obj("DailyReward", ui);
		Add<DailyRewardController>(daily, d =>
		{
			d.rewardPanel = Obj("Reward Panel", daily);
			d.dayLabel = Label("Day", d.rewardPanel);
			Button("ButtonClose", d.rewardPanel, daily, "ClosePopup");
		});
	}
}
