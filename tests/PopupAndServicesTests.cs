/*
 * Covers popup closing rules, shop purchases and timed notices on an engine that the constructor
 * boots before each test. Popups come from TestWorld.Popup on panels whose depth orders them.
 * ParentPopup exposes the protected child-opening call and records what OnChildClose receives.
 * Player data and the magnet shop item are looked up afresh on each use, so after a restart the
 * tests read the reloaded values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenvaVio;

/// <summary>Issue 5: popups closing, the shop's purchases, timed notices.</summary>
public class PopupAndServicesTests : GameTest
{
	/// <summary>A popup that opens a child, as ContinuePopup does, and notes what its children tell it.</summary>
	public class ParentPopup : Popup
	{
		public List<string> told = new List<string>();
		public void Open(Popup child) { ShowChildPopup(child); }
		/// <summary>
		/// Each entry is the child's name and result, e.g. "Child OK" after the child's OK button.
		/// </summary>
		protected override void OnChildClose(Popup child, Result result) { told.Add(child.name + " " + result); }
	}

	public PopupAndServicesTests() { Boot(); }

	[Fact]
	public void ClosingAChildTellsItsParent()
	{
		ParentPopup parent = TestWorld.Popup<ParentPopup>("Parent", 10);
		Popup child = TestWorld.Popup<Popup>("Child", 11);
		// The child is hidden first, so the activeSelf check after Open shows that opening
		// activates it again.
		child.Hide();
		parent.Open(child);
		Assert.True(child.gameObject.activeSelf);

		child.OnOkButtonPressed();
		Assert.Equal(new[] { "Child OK" }, parent.told);
		Assert.False(child.gameObject.activeSelf);
		Assert.True(parent.gameObject.activeSelf);
	}

	/// <summary>
	/// Escape is down for one step and released on the next, giving a single press and release.
	/// </summary>
	static void PressBack()
	{
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
		EngineHost.Step();
	}

	[Fact]
	public void BackButtonCancelsTheTopmostPopupFirst()
	{
		var closed = new List<string>();
		Popup upper = TestWorld.Popup<Popup>("Upper", 11), lower = TestWorld.Popup<Popup>("Lower", 10);
		upper.onCloseCallback += (p, r) => closed.Add(p.name + " " + r);
		lower.onCloseCallback += (p, r) => closed.Add(p.name + " " + r);

		// The first press cancels only the depth-11 popup, and the second then reaches the
		// depth-10 one.
		PressBack();
		Assert.Equal(new[] { "Upper CANCELED" }, closed);
		PressBack();
		Assert.Equal(new[] { "Upper CANCELED", "Lower CANCELED" }, closed);
		Assert.Empty(EngineHost.errors);
	}

	static PlayerData Player() { return PlayerPersistantData.GetInstanceOrCreate("PlayerInfo").data; }

	static ShopItem Magnet() { return ShopItemManager.instance.items.Single(i => i.itemType == ItemData.ItemType.MAGNET); }

	[Fact]
	public void PurchaseWithoutEnoughMangoesChangesNothing()
	{
		ShopItem magnet = Magnet();
		// Currency one below the price, e.g. 199 against 200, must leave currency, both tier reads
		// and the upgrade event unchanged.
		Player().currency = magnet.price - 1;
		bool upgraded = false;
		magnet.onItemUpgrade += i => upgraded = true;

		ShopItemManager.instance.MakePurchase(magnet);
		Assert.Equal((magnet.price - 1, 1, 1, false), (Player().currency, magnet.tier, Magnet().tier, upgraded));
	}

	[Fact]
	public void PurchaseSpendsThePriceAndRaisesTheTierForGood()
	{
		ShopItem magnet = Magnet();
		// The tier 1 magnet costs 200 and lasts 6 seconds. With 250 mangoes one purchase leaves 50
		// and moves it to tier 2, priced 400 and lasting 7.
		Assert.Equal((1, 200, 6f), (magnet.tier, magnet.price, magnet.duration));
		Player().currency = 250;
		ShopItem upgraded = null;
		magnet.onItemUpgrade += i => upgraded = i;

		ShopItemManager.instance.MakePurchase(magnet);
		Assert.Same(magnet, upgraded);
		// Reading after a restart proves that currency and tier were saved, not only changed in
		// memory.
		EngineHost.Restart();
		Assert.Equal(50, Player().currency);
		Assert.Equal((2, 400, 7f), (Magnet().tier, Magnet().price, Magnet().duration));
	}

	[Fact]
	public void NoticeShowsForItsSeconds()
	{
		// The label is set before the service wakes, in case it has to be created here.
		TestWorld.Service<NotificationMessage>(n => SceneKit.Set(n, "m_label", SceneKit.Label("Notice", n.transform)));
		Messenger<string, float>.Invoke("notif_display", "Kick-off!", 2f);
		UILabel notice = Object.FindObjectsOfType<UILabel>().Single(l => l.text == "Kick-off!");

		// The notice is still visible after 55 steps and hidden by 65, which brackets its 2-second
		// duration.
		EngineHost.Step(55);
		Assert.True(notice.isVisible);
		EngineHost.Step(10);
		Assert.False(notice.isVisible);
		Assert.Empty(EngineHost.errors);
	}
}
