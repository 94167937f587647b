/*
 * Tests the menu's spell tab (level labels, spell points, sub-spell locks, the confirm button,
 * dragging spells into slots) and the boost shop. Tab can edit and save the hero and reload the
 * menu, then opens the spell panel by command. Up and Down press a spell's level buttons, Drop
 * drags an icon onto a named surface, Locked reads a sub-spell's lock sprite and Slotted returns
 * the spell name a slot holds. SpellController.slotSpell maps each slotted spell name to its slot
 * number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpellTests : GameTest
{
	/// <summary>Opens the menu with a saved hero changed by set, then the spell tab.</summary>
	void Tab(Action<HeroProfile> set = null)
	{
		Load("Menu Scene");
		// The second load is what makes the edited and saved values appear in the tab.
		if (set != null) { set(DataManager.hero); DataManager.SaveProfile(); Load("Menu Scene"); }
		Program.Command(new[] { "open", "Spell Panel" });
	}

	static void Up(int spell, int times = 1) { for (var i = 0; i < times; i++) Press("LvSpell" + spell + "Label/ButtonUp"); }
	static void Down(int spell) => Press("LvSpell" + spell + "Label/ButtonDown");
	static bool Locked(string group, int i = 0) => Find(group).transform.GetChild(i).GetComponent<SpellBTInfo>().lockSprite.enabled;
	static string Icon(int group) => "SubSpell" + group + "/SpellBT(Clone)/Home/Icon";
	static void Drop(string icon, string surface) => Program.Command(new[] { "drop", icon, surface });
	static void Unlocked(HeroProfile h) => h.Spell1 = h.Spell2 = h.Spell3 = h.Spell4 = 1;
	/// <summary>
	/// A slot's first child links back, through mainSpellBTInfo, to the spell it was dragged from.
	/// </summary>
	static string Slotted(string slot) => Find(slot).transform.GetChild(0).GetComponent<SpellBTInfo>().mainSpellBTInfo.spellInfo.Name;

	[Fact]
	public void TheTabShowsTheSavedLevelsAndPoints()
	{
		Tab(h => { h.Spell1 = 3; h.Spell4 = 1; h.SpellPoint = 1; });
		Assert.Equal(new[] { "3", "0", "0", "1" }, new[] { Text("LvSpell1Label"), Text("LvSpell2Label"), Text("LvSpell3Label"), Text("LvSpell4Label") });
		Assert.Equal("SpellPoint: 1", Text("Spell Panel/SpellPoint"));
		// At level 3, the first two sub-spells of spell 1 are open and the third stays locked.
		Assert.Equal(new[] { false, false, true }, new[] { Locked("SubSpell1"), Locked("SubSpell1", 1), Locked("SubSpell1", 2) });
		Assert.False(Locked("SubSpell4"));
		// At level 0 the down button is off.
		Assert.False(Get<UIButton>("LvSpell2Label/ButtonDown").isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UpAndDownMovePointsWithinTheLevelBounds()
	{
		Tab(h => h.SpellPoint = 8);
		// With 8 points, six presses stop at level 5, spending 5 and leaving 3. One Down gives a
		// point back, leaving 4, which the four presses on spell 3 spend.
		Up(2, 6);
		Assert.Equal("5", Text("LvSpell2Label"));
		Assert.Equal("SpellPoint: 3", Text("Spell Panel/SpellPoint"));
		Down(2);
		Up(3, 4);
		Assert.Equal(("4", "4", "SpellPoint: 0"), (Text("LvSpell2Label"), Text("LvSpell3Label"), Text("Spell Panel/SpellPoint")));
		// With no points left, up is off even for spell 1 at level 0.
		Assert.False(Get<UIButton>("LvSpell1Label/ButtonUp").isEnabled);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void ReachingASubSpellsLevelUnlocksItAndGoingBelowLocksIt(int spell)
	{
		Tab();
		// One level unlocks only the first sub-spell, and going back to 0 locks it again.
		Up(spell);
		Assert.False(Locked("SubSpell" + spell));
		Assert.True(Locked("SubSpell" + spell, 1));
		Down(spell);
		Assert.True(Locked("SubSpell" + spell));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ConfirmIsOnWhileThePointsOrLevelsDifferAndSavesThem()
	{
		Tab();
		// Confirm is on only while levels or points differ from the saved ones, so up then down
		// turns it off again.
		Up(1);
		Assert.True(Get<UIButton>("Spell Panel/ButtonConfirm").isEnabled);
		Down(1);
		Assert.False(Get<UIButton>("Spell Panel/ButtonConfirm").isEnabled);
		Up(2);
		Press("Spell Panel/ButtonConfirm");
		Assert.False(Get<UIButton>("Spell Panel/ButtonConfirm").isEnabled);
		DataManager.LoadProfile();
		// Confirming one point on spell 2 saved level 1 with 4 points left, so the hero started
		// with 5.
		Assert.Equal((0, 1, 4), (DataManager.hero.Spell1, DataManager.hero.Spell2, DataManager.hero.SpellPoint));
		// After the save, one down and one up on another spell keep the same point total but
		// change the levels, which turns confirm on again.
		Down(2);
		Up(3);
		Assert.True(Get<UIButton>("Spell Panel/ButtonConfirm").isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DroppingOnAnEmptySlotFillsIt()
	{
		Tab(Unlocked);
		Drop(Icon(1), "Slot3");
		Assert.Equal(3, SpellController.slotSpell["Fire1"]);
		Assert.Equal("Fire1", Slotted("Slot3"));
		// The source keeps its icon and shows its select sprite while its spell sits in a slot.
		Assert.True(Find("SubSpell1/SpellBT(Clone)/Spell Select").GetComponent<UISprite>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DroppingOnAFilledSlotSendsTheOtherHome()
	{
		Tab(Unlocked);
		Drop(Icon(1), "Slot1");
		// Dropping Ice1 on the filled slot removes Fire1 from the map, and Fire1's icon is still
		// at home.
		Drop(Icon(2), "Slot1");
		Assert.Equal(new Dictionary<string, int> { ["Ice1"] = 1 }, SpellController.slotSpell);
		Assert.Equal("Ice1", Slotted("Slot1"));
		Assert.NotNull(Find(Icon(1)));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DroppingOnASlottedSpellTakesItsSlot()
	{
		Tab(Unlocked);
		Drop(Icon(1), "Slot2");
		// Dropping on Slot2/Icon, the icon of a slotted spell, counts as dropping on Slot2.
		Drop(Icon(4), "Slot2/Icon");
		Assert.Equal(new Dictionary<string, int> { ["Heal1"] = 2 }, SpellController.slotSpell);
		Assert.Equal("Heal1", Slotted("Slot2"));
		Assert.NotNull(Find(Icon(1)));
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("SubSpell3/SpellBT(Clone)/Home")]
	[InlineData("none")]
	public void DroppingASlottedSpellHomeOrOnNothingEmptiesTheSlot(string surface)
	{
		Tab(Unlocked);
		Drop(Icon(3), "Slot4");
		// Dragging a slotted icon onto its home or onto nothing empties the slot and clears the
		// select sprite.
		Drop("Slot4/Icon", surface);
		Assert.Empty(SpellController.slotSpell);
		Assert.Equal(0, Find("Slot4").transform.childCount);
		Assert.NotNull(Find(Icon(3)));
		Assert.False(Find("SubSpell3/SpellBT(Clone)/Spell Select").GetComponent<UISprite>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AReopenedMenuStartsWithEmptySlots()
	{
		Tab(Unlocked);
		Drop(Icon(2), "Slot2");
		// Reloading the menu clears the map, so Slot2 takes Fire1 with no trace of Ice1.
		Load("Menu Scene");
		Program.Command(new[] { "open", "Spell Panel" });
		Drop(Icon(1), "Slot2");
		Assert.Equal(new Dictionary<string, int> { ["Fire1"] = 2 }, SpellController.slotSpell);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALockedSubSpellDoesNotDragUntilUnlocked()
	{
		Tab();
		// At level 0, sub-spell 3 is locked and the drag does nothing; after one level up,
		// Thunder1 goes into Slot4.
		Drop(Icon(3), "Slot4");
		Assert.Empty(SpellController.slotSpell);
		Assert.Equal(0, Find("Slot4").transform.childCount);
		Up(3);
		Drop(Icon(3), "Slot4");
		Assert.Equal("Thunder1", Slotted("Slot4"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheBoostShopListsEachBoost()
	{
		Load("Menu Scene");
		var grid = Find("Boost Grid").transform;
		// The shop has one row per boost; the third is Mana Up, priced at 8.
		Assert.Equal(3, grid.childCount);
		Assert.Equal("Mana Up", grid.GetChild(2).Find("Name").GetComponent<UILabel>().text);
		Assert.Equal("8", grid.GetChild(2).Find("Price").GetComponent<UILabel>().text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheBoostShopOpensAndClosesWithTheDimming()
	{
		Load("Menu Scene");
		Press("ButtonBoost");
		Assert.True(Get<Animation>("Boost Panel").IsPlaying("UI - Move Down To Center"));
		// Opening dims the background above half alpha, and closing sets the alpha back to 0.
		Assert.True(Get<UISprite>("BlackAlpha").color.a > 0.5f);
		Run(1);
		Press("ButtonCloseBoost");
		Assert.True(Get<Animation>("Boost Panel").IsPlaying("UI - Move Up To Hide"));
		Assert.Equal(0, Get<UISprite>("BlackAlpha").color.a);
		Assert.Empty(Host.errors);
	}
}
