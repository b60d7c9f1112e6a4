/*
 * Checks the Parse-style query API against PlayerInfo records saved in the test store, and drives
 * an NGUI button click into a popup's close handler. Saved writes each record and waits for the
 * save, so the queries that follow see it. The queries combine a hide filter, two-key ordering,
 * paging, counting and lookup by fbid. TestWorld holds shared scene helpers: Service returns an
 * existing MonoBehaviour or builds one that is wired while inactive, and Popup builds a popup on
 * its own panel, adding a UI camera when none covers layer 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>Issue 3: the Parse replacement's queries as PlayerInfo runs them, and an NGUI button press reaching a popup.</summary>
public class ParseAndUiTests : GameTest
{
	/// <summary>
	/// The constructor runs before every test, so each starts on a booted engine with an
	/// ExtraParseInitialization object named Parse.
	/// </summary>
	public ParseAndUiTests() { Boot(); SceneKit.Add<ExtraParseInitialization>("Parse"); }

	static PlayerInfo Saved(string fbid, string name, int score, bool hidden = false)
	{
		var player = new PlayerInfo { FBID = fbid, Name = name, Score = score, HideFromGlobal = hidden };
		player.SaveAsync().Wait();
		return player;
	}

	[Fact]
	public void QueriesFilterOrderAndLimitPlayers()
	{
		// Di has the top score but is hidden, so shown leaves her out. Ana and Cy tie at 300, and
		// ThenBy(name) puts Ana first, giving Bo, Ana, Cy.
		Saved("a", "Ana", 300); Saved("b", "Bo", 500); Saved("c", "Cy", 300); Saved("d", "Di", 900, true);
		ParseQuery<PlayerInfo> shown = new ParseQuery<PlayerInfo>().WhereNotEqualTo("hide_opt", true);
		ParseQuery<PlayerInfo> ranked = shown.OrderByDescending("score").ThenBy("name");

		Assert.Equal(new[] { "Bo", "Ana" }, ranked.Limit(2).FindAsync().Result.Select(p => p.Name));
		Assert.Equal(new[] { "Cy" }, ranked.Skip(2).FindAsync().Result.Select(p => p.Name));
		// Among shown players only Bo's 500 is strictly above 300, since Ana and Cy equal it and
		// Di is hidden, so the count is 1.
		Assert.Equal(1, shown.WhereGreaterThan("score", 300).CountAsync().Result);
		// With no hide filter, Di is returned beside Cy, and the unmatched id z adds nothing.
		Assert.Equal(new[] { "Cy", "Di" },
			new ParseQuery<PlayerInfo>().WhereContainedIn("fbid", new[] { "c", "d", "z" }).FindAsync().Result.Select(p => p.Name));
	}

	[Fact]
	public void SavedPlayerIsFirstFoundAndUpdatedAfterARestart()
	{
		string id = Saved("fb1", "Ana", 300).ObjectId;
		// The restart shows that the record outlives the engine and can be found again by fbid
		// with the same ObjectId.
		EngineHost.Restart();

		ParseQuery<PlayerInfo> byFbid = new ParseQuery<PlayerInfo>().WhereEqualTo("fbid", "fb1");
		PlayerInfo found = byFbid.FirstAsync().Result;
		Assert.Equal((id, "Ana", 300), (found.ObjectId, found.Name, found.Score));
		found.Score = 800;
		found.SaveAsync().Wait();
		Assert.Equal(800, byFbid.FindAsync().Result.Single().Score);
		// FirstAsync with no match faults its task, and Task.Exception wraps the ParseException in
		// an AggregateException, hence InnerException.
		Assert.IsType<ParseException>(new ParseQuery<PlayerInfo>().WhereEqualTo("fbid", "nobody").FirstAsync().Exception.InnerException);
	}

	[Fact]
	public void ButtonPressRunsThePopupsHandler()
	{
		Popup popup = TestWorld.Popup<Popup>("Quit?", 10);
		var results = new List<Popup.Result>();
		popup.onCloseCallback += (p, r) => results.Add(r);
		UIButton yes = SceneKit.Button("Yes", popup.transform, popup, "OnConfirmButtonPressed");

		UICamera.Click(yes.gameObject);
		Assert.Equal(new[] { Popup.Result.CONFIRMED }, results);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Empty(EngineHost.errors);
	}
}

/// <summary>What the tests lay out in place of scene objects: services as scene 0 makes them, popups on panels under a UI camera.</summary>
static class TestWorld
{
	/// <summary>The service scene 0 made, else a new one that `wire` sets up before it wakes.</summary>
	public static T Service<T>(Action<T> wire = null) where T : MonoBehaviour
	{
		T found = UnityEngine.Object.FindObjectOfType<T>();
		if (found != null) return found;
		GameObject go = SceneKit.Go(typeof(T).Name);
		// A component added to an inactive GameObject does not get Awake until the object is
		// activated, so wire can set fields before the service wakes.
		go.SetActive(false);
		T service = go.AddComponent<T>();
		if (wire != null) wire(service);
		go.SetActive(true);
		return service;
	}

	public static T Popup<T>(string name, int panelDepth) where T : Popup
	{
		// A UI camera is made only when none covers layer 0, so repeated calls in one test share
		// it.
		if (UICamera.FindCameraForLayer(0) == null) SceneKit.Go("UI Camera", null, typeof(Camera), typeof(UICamera));
		UIPanel panel = SceneKit.Add<UIPanel>(name);
		// Depth orders the popups, and the back-button test relies on 11 sitting above 10.
		panel.depth = panelDepth;
		return panel.gameObject.AddComponent<T>();
	}
}
