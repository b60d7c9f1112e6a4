/*
 * Drives the shop's leaderboard, Facebook sign-in from the options and the invite share. Data
 * comes from PlayerInfo records saved in the test store and a Facebook profile file written into
 * the data directory. Rows reads the leaderboard grid as text lines. OpenShop loads CharacterInfo
 * and waits until the grid holds the expected number of rows, so the assertions after it see a
 * filled list. With no profile file a Facebook press leaves the player signed out, and once the
 * file exists a press signs in as the profile it holds.
 */
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18-20: the shop's leaderboard, signing in to Facebook from the options, and the invite share.</summary>
public class SocialTests : GameTest
{
	PlayerData saved { get { return PlayerPersistantData.instance.data; } }

	static void Saved(string fbid, string name, int score)
	{
		new PlayerInfo { FBID = fbid, Name = name, Score = score }.SaveAsync().Wait();
	}

	/// <summary>Each row of the leaderboard as "rank name score".</summary>
	static string[] Rows()
	{
		// Each grid child becomes its rank, name and score labels joined by spaces, e.g. "01. P1
		// 1200".
		return Object.FindObjectOfType<LeaderboardView>().GetComponentInChildren<UIGrid>().children
			.Select(r => string.Join(" ", new[] { "RowRank", "RowName", "RowScore" }.Select(l => r.Find(l).GetComponent<UILabel>().text))).ToArray();
	}

	void OpenShop(int rows)
	{
		Application.LoadLevel("CharacterInfo");
		// The view and its rows can arrive on later frames, so the wait checks both, for up to 100
		// steps.
		Assert.True(EngineHost.StepUntil(() => Object.FindObjectOfType<LeaderboardView>() != null && Rows().Length == rows, 100));
	}

	[Fact]
	public void GlobalListRanksThePlayerAmongNeighboursAfterTheUpload()
	{
		Boot();
		// Twelve players with scores from 1200 down to 100: P1 gets 100 × 12 and P12 gets 100 × 1.
		for (int i = 1; i <= 12; ++i) Saved("", "P" + i, 100 * (13 - i));
		saved.highScore = saved.lastHighScore = 250;

		// 15 rows are the top ten plus a five-row window around the player, who ranks 11th with
		// 250 between P10's 300 and P11's 200. The window therefore shows ranks 9 to 13.
		OpenShop(15);
		string[] rows = Rows();
		Assert.Equal("01. P1 1200", rows[0]);
		Assert.Equal("10. P10 300", rows[9]);
		Assert.Equal(new[] { "09. P9 400", "10. P10 300", "11. " + saved.name + " 250", "12. P11 200", "13. P12 100" }, rows.Skip(10));
		Assert.Equal(250, PlayerPersistantData.instance.socialData.lastHighscoreUploaded);

		// Hidden from the world ranking in the options: the row is sent without a new high score and labelled.
		Application.LoadLevel("StartScreen");
		EngineHost.Step(3);
		Press("OptionButton");
		Press("RankingOffButton");
		Press("CloseButton");
		OpenShop(15);
		// The one stored record with hide_opt true must be the player's own, compared by id.
		Assert.True(new ParseQuery<PlayerInfo>().WhereEqualTo("hide_opt", true).FirstAsync().Result.HasSameId(PlayerPersistantData.instance.socialData.player));
		// Only enabled RowHidden labels are taken, so exactly one row may carry the notice.
		Assert.Equal(new[] { "Hidden from world ranking" }, Object.FindObjectsOfType<UILabel>().Where(l => l.name == "RowHidden" && l.enabled).Select(l => l.text));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FriendsListComesFromTheSignedInProfileAfterARefusal()
	{
		Boot();
		Saved("f1", "Ana", 500);
		Saved("", "Cy", 900);
		saved.highScore = saved.lastHighScore = 200;
		Press("OptionButton", 2);
		Press("Facebook", 2);
		// With no profile file yet, the press leaves the player signed out and name editing stays
		// enabled.
		Assert.False(SocialManager.instance.IsConnectedToFB());
		Assert.True(GameObject.Find("EditNameButton").GetComponent<UIButton>().isEnabled);

		// The profile lists two friends: f1 matches Ana's saved record, and f3 has no record.
		File.WriteAllText(Path.Combine(dataDir, "facebook_profile.json"),
			"{\"id\":\"me\",\"name\":\"Mia\",\"friends\":[{\"id\":\"f1\",\"name\":\"Ana\"},{\"id\":\"f3\",\"name\":\"Dee\"}]}");
		Press("Facebook", 2);
		Assert.Equal("Mia", saved.name);
		Assert.False(GameObject.Find("EditNameButton").GetComponent<UIButton>().isEnabled);

		OpenShop(3);
		// Cy, who has no fbid, is left out, Dee appears with score 0, and the player shows under
		// the profile name with the high score of 200.
		Assert.Equal(new[] { "01. Ana 500", "02. Mia 200", "03. Dee 0" }, Rows());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void InviteRewardIsPaidOncePerPeriod()
	{
		Boot();
		var log = new StringWriter();
		Debug.log = log;
		saved.highScore = 321;
		OpenShop(1);
		Press("Invite", 2);
		Assert.Contains("currentActivity.Share(", log.ToString());
		// The text of the first Share call, up to its line end, must contain the high score of
		// 321.
		Assert.Contains("321", log.ToString().Split("currentActivity.Share(")[1].Split('\n')[0]);
		// Reporting a successful share directly pays the reward of 100.
		SocialManager.instance.OnAndroidShareResult("true");
		Assert.Equal(100, saved.currency);
		Press("Invite", 2);
		// Three pieces mean two Share calls, so the second press still opens a share.
		Assert.Equal(3, log.ToString().Split("currentActivity.Share(").Length);

		// After a restart the currency stays at 100, and another successful share adds nothing, so
		// the once-per-period limit is kept in saved data.
		EngineHost.Restart();
		EngineHost.Step(5);
		Assert.Equal(100, saved.currency);
		OpenShop(1);
		Press("Invite", 2);
		SocialManager.instance.OnAndroidShareResult("true");
		Assert.Equal(100, saved.currency);
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>Ana (500) and Bo (400) in the store, the player signed in from the options as Mia, their friend.</summary>
	void SignInWithTwoFriends()
	{
		Saved("f1", "Ana", 500);
		Saved("f2", "Bo", 400);
		File.WriteAllText(Path.Combine(dataDir, "facebook_profile.json"),
			"{\"id\":\"me\",\"name\":\"Mia\",\"friends\":[{\"id\":\"f1\",\"name\":\"Ana\"},{\"id\":\"f2\",\"name\":\"Bo\"}]}");
		Press("OptionButton", 2);
		Press("Facebook", 2);
	}

	[Fact]
	public void AHighScoreThatTiesAFriendOvertakesThemAndLaterScoresStillShow()
	{
		Boot();
		// A high score of 500 ties Ana's, with 300 as the previous high score.
		saved.lastHighScore = 300;
		saved.highScore = 500;
		SignInWithTwoFriends();
		OpenShop(3);
		EngineHost.Step(150); // the overtake plays out

		saved.highScore = 700;
		// Raising the high score after the overtake and uploading directly must still move Mia to
		// the top within 30 steps.
		SocialManager.instance.TryUploadPlayerInfo();
		Assert.True(EngineHost.StepUntil(() => Rows()[0] == "01. Mia 700", 30));
		Assert.Equal(new[] { "01. Mia 700", "02. Ana 500", "03. Bo 400" }, Rows());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AFriendsListShorterThanAPageStaysAtTheTop()
	{
		Boot();
		saved.highScore = saved.lastHighScore = 200;
		SignInWithTwoFriends();
		OpenShop(3);
		// The scroll position is read before and after 30 steps and must not move while the three
		// rows are listed.
		Vector3 top = GameObject.Find("ScrollView").transform.localPosition;
		EngineHost.Step(30);
		Assert.Equal(new[] { "01. Ana 500", "02. Bo 400", "03. Mia 200" }, Rows());
		Assert.Equal(top, GameObject.Find("ScrollView").transform.localPosition);
		Assert.Empty(EngineHost.errors);
	}
}
