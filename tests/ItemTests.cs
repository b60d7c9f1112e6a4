using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenvaVio;
using State = GamePlayAttribute.GameState;

/// <summary>Power-ups, boosters and kick-off balls, in a run started from the start screen.</summary>
public class ItemTests : GameTest
{
	static PlayerData saved { get { return PlayerPersistantData.instance.data; } }

	/// <summary>Launches again on changed saved data, presses play and runs until the runner takes the keys.</summary>
	void StartRun(Action<PlayerData> data)
	{
		Boot();
		data(saved);
		PlayerPersistantData.instance.Save();
		EngineHost.Restart();
		EngineHost.Step(5);
		PressPlay();
	}

	/// <summary>Dodges into the lane of x.</summary>
	static void Steer(float x)
	{
		while (Lane.GetLane(x) != player.lane)
		{
			KeyCode key = x < player.transform.position.x ? KeyCode.A : KeyCode.D;
			Input.SetKey(key, true);
			EngineHost.Step();
			Input.SetKey(key, false);
			EngineHost.Step(8);
		}
	}

	[Fact]
	public void AGliderPickedUpFliesForTheUpgradedDurationDodgingAndStops()
	{
		StartRun(data => data.itemUpgrades = new[] { 3, 3, 3, 3, 3, 3, 3, 3 });
		player.isInvincible = true;
		// Only gliders are laid, to dodge between lanes while gliding.
		foreach (ItemData data in ItemManager.instance.itemData) data.canGenerate = data.itemType == ItemData.ItemType.GLIDER;
		Assert.True(EngineHost.StepUntil(() => ItemManager.instance.currentItem != null, 2000));
		ItemData item = ItemManager.instance.currentItem.data;
		Steer(ItemManager.instance.currentItem.transform.position.x);
		Assert.True(EngineHost.StepUntil(() => GameObject.Find("PowerMeter") != null, 300));
		float start = Time.realtimeSinceStartup;
		ItemBehaviour effect = ItemManager.instance.GetComponents<ItemBehaviour>().Single(b => b.enabled);
		Steer(player.lane == Lane.Index.CENTER ? Lane.WIDTH : 0f);
		Assert.Equal(CharacterData.State.FLY, player.characterData.state);
		// Up at its height, the flyer collects the flying mangoes laid ahead of it.
		Assert.True(EngineHost.StepUntil(() => player.transform.position.y >= game.ascendHeight, 300));
		int mangoes = game.mango;
		Assert.True(EngineHost.StepUntil(() => GameObject.Find("PowerCount") != null, 600));
		Assert.True(game.mango > mangoes);
		Assert.Equal("3", Text("PowerCount"));
		Assert.True(EngineHost.StepUntil(() => GameObject.Find("PowerMeter") == null, 300));
		float duration = Singleton<UpgradeDb>.instance.GetUpgradeInfo(item.itemType).durations[2];
		Assert.InRange(Time.realtimeSinceStartup - start, duration, duration + 0.2f);
		Assert.False(effect.enabled);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ABoosterIsRefusedWithoutEnoughMangoes()
	{
		StartRun(data => data.currency = 0);
		Press(UnityEngine.Object.FindObjectsOfType<BoosterWidget>().First().name);
		Assert.Equal("Not enough mangoes!", Text("Message"));
		Assert.Equal(0, saved.currency);
		Assert.False(saved.hasExtraTime);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ABoosterBoughtClosesTheOfferAndItsExtraTimeFollowsAFall()
	{
		StartRun(data => data.currency = 0);
		// With no mangoes the offer is the cheap tiers, always with an extra time among them.
		BoosterWidget[] offers = UnityEngine.Object.FindObjectsOfType<BoosterWidget>();
		BoosterWidget extraTime = offers.First(w => w.type == ItemData.ItemType.EXTRA_TIME), other = offers.First(w => w != extraTime);
		saved.currency = 1000;
		int cost = Singleton<BoosterDb>.instance.GetBoosterInfo(ItemData.ItemType.EXTRA_TIME).costs[extraTime.m_tier - 1];
		Press(extraTime.name);
		Assert.Equal(1000 - cost, PlayerPrefs.GetInt("player_data.currency"));
		Assert.True(saved.hasExtraTime);
		// One purchase closes the whole offer.
		Assert.False(other.gameObject.activeInHierarchy);

		// Giving up after a fall starts the extra time after a count of three, then the final whistle ends the run.
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		Press("GiveUpButton");
		Assert.Equal(State.PLAY, game.gameState);
		Assert.Equal("Extra time!", Text("Message"));
		player.isInvincible = true;
		Assert.True(EngineHost.StepUntil(() => GameObject.Find("PowerMeter") != null, 120));
		Assert.False(saved.hasExtraTime);
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.NONE, 20 * 30));
		Assert.Equal("Full time!", Text("Message"));
		Assert.True(EngineHost.StepUntil(() => UnityEngine.Object.FindObjectOfType<ResultPopup>() != null, 100));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PassingTheRivalPutsABallOnTheTrackAndKickingItAddsTheBonus()
	{
		// No friends signed in: the rival is the player's own high score.
		StartRun(data => data.highScore = 40);
		player.isInvincible = true;
		EngineHost.Step();
		Assert.Equal((40 - PlayerScore.instance.currentScore).ToString(), Text("RivalGap"));
		Assert.True(EngineHost.StepUntil(() => UnityEngine.Object.FindObjectOfType<KickOffBall>() != null, 600));
		KickOffBall ball = UnityEngine.Object.FindObjectOfType<KickOffBall>();
		Steer(ball.transform.position.x);
		Assert.True(EngineHost.StepUntil(() => PlayerScore.instance.kickOffBonus == 20, 300));
		Assert.Equal(CharacterData.State.KICK, player.characterData.state);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AVestShieldLaidOutWithoutAShrinkClipComesAndGoesWithTheVest()
	{
		StartRun(data => { });
		// The vest's shield as the inspector allows it: an enlarge clip and no shrink clip.
		ShieldEffect shield = SceneKit.Prefab(new GameObject("Shield")).AddComponent<ShieldEffect>();
		SceneKit.Set(shield, "m_enlargeAnim", new AnimationClip("enlarge", 0.5f));
		SceneKit.Set(ItemManager.instance.GetComponent<VestItemBehaviour>(), "m_shieldEffectPrefab", shield);
		player.isInvincible = true;
		foreach (ItemData data in ItemManager.instance.itemData) data.canGenerate = data.itemType == ItemData.ItemType.VEST;
		Assert.True(EngineHost.StepUntil(() => ItemManager.instance.currentItem != null, 2000));
		Steer(ItemManager.instance.currentItem.transform.position.x);
		Assert.True(EngineHost.StepUntil(() => UnityEngine.Object.FindObjectOfType<ShieldEffect>() != null, 300));
		Assert.True(EngineHost.StepUntil(() => UnityEngine.Object.FindObjectOfType<ShieldEffect>() == null, 900));
		Assert.Empty(EngineHost.errors);
	}
}
