using UnityEngine;

/// <summary>
/// The social screens as the editor lays them out: the leaderboard (in the shop), the sign-in panel (in the options
/// popup) and the share popup with its invite button. The scene builders call these where the screens belong.
/// </summary>
public static class SocialScreens
{
	const int ROW_HEIGHT = 100;

	/// <summary>
	/// The friends and world tabs over one scrolled list, with the Facebook connect panel under the friends, and the
	/// invite button.
	/// </summary>
	public static LeaderboardView Leaderboard(Transform parent)
	{
		LeaderboardView view = SceneKit.Add<LeaderboardView>("Leaderboard", parent);
		Transform root = view.transform;
		SceneKit.Label("Title", root, "", "UI_LEADERBOARD");
		UIButton friendTab = SceneKit.Button("FriendsTab", root, view, "OnFriendTabSelected", "UI_FRIENDS");
		UIButton globalTab = SceneKit.Button("WorldTab", root, view, "OnGlobalTabSelected", "UI_WORLD");
		UIScrollView scrollView = SceneKit.Add<UIScrollView>("ScrollView", root);
		scrollView.panel.baseClipRegion = new Vector4(0f, 0f, 600f, 5 * ROW_HEIGHT);
		UIGrid grid = SceneKit.Add<UIGrid>("Grid", scrollView.transform);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = ROW_HEIGHT;
		UIWidget connectPanel = SceneKit.Add<UIWidget>("ConnectPanel", scrollView.transform);
		connectPanel.height = 2 * ROW_HEIGHT;
		UILabel offline = SceneKit.Label("Offline", root, "", "UI_OFFLINE");
		offline.gameObject.SetActive(false);

		SceneKit.Set(view, "m_friendTab", friendTab.GetComponent<UISprite>());
		SceneKit.Set(view, "m_globalTab", globalTab.GetComponent<UISprite>());
		SceneKit.Set(view, "m_friendTabButton", friendTab);
		SceneKit.Set(view, "m_globalTabButton", globalTab);
		SceneKit.Set(view, "m_itemPrefab", Row());
		SceneKit.Set(view, "m_itemRoot", grid);
		SceneKit.Set(view, "m_scrollViewPanel", scrollView);
		SceneKit.Set(view, "m_connectPanel", connectPanel);
		SceneKit.Set(view, "m_connectButton", SceneKit.Button("ConnectFacebook", connectPanel.transform, view, "OnFBConnectButton", "UI_FACEBOOK"));
		SceneKit.Set(view, "m_offlineMessage", offline);
		SceneKit.Set(view, "m_separatorPrefab", SceneKit.Prefab(SceneKit.Go("Separator", null, typeof(UISprite), typeof(AutoResizeWidget))).transform);
		ShareSNS(root);
		return view;
	}

	/// <summary>
	/// A row: rank, medal, picture, name and score over a background tinted by rank or for the player, and the label
	/// that a player hidden from the world ranking shows.
	/// </summary>
	static LeaderboardItem Row()
	{
		GameObject row = SceneKit.Go("Row", null, typeof(UISprite), typeof(LeaderboardItem));
		LeaderboardItem item = row.GetComponent<LeaderboardItem>();
		SceneKit.Set(item, "m_widget", row.GetComponent<UISprite>());
		SceneKit.Set(item, "m_colorBg", SceneKit.Add<UISprite>("Background", row.transform));
		SceneKit.Set(item, "m_index", SceneKit.Label("RowRank", row.transform));
		SceneKit.Set(item, "m_medal", SceneKit.Add<UISprite>("Medal", row.transform));
		SceneKit.Set(item, "m_picture", SceneKit.Add<UITexture>("Picture", row.transform));
		SceneKit.Set(item, "m_name", SceneKit.Label("RowName", row.transform));
		SceneKit.Set(item, "m_score", SceneKit.Label("RowScore", row.transform));
		SceneKit.Set(item, "m_hiddenLabel", SceneKit.Label("RowHidden", row.transform, "", "UI_HIDDEN")).IsHidden = false;
		SceneKit.Set(item, "m_normalColor", Color.white);
		SceneKit.Set(item, "m_playerColor", new Color(0.5f, 1f, 0.5f, 1f));
		SceneKit.Set(item, "m_rankColors", new[] { new Color(1f, 0.85f, 0.3f, 1f), new Color(0.8f, 0.8f, 0.8f, 1f), new Color(0.8f, 0.55f, 0.3f, 1f) });
		return SceneKit.Prefab(item);
	}

	/// <summary>The options popup's sign-in panel: the Facebook button, whose first child shows the link.</summary>
	public static SNSSettings SNSSettings(Transform parent)
	{
		SNSSettings settings = SceneKit.Add<SNSSettings>("SNSSettings", parent);
		UIButton facebook = SceneKit.Button("Facebook", settings.transform, settings, "OnFacebookButtonPressed");
		SceneKit.Add<UISprite>("Linked", facebook.transform);
		SceneKit.Label("Label", facebook.transform, "", "UI_FACEBOOK");
		SceneKit.Set(settings, "m_facebookButton", facebook);
		return settings;
	}

	/// <summary>
	/// The invite button and the share popup it opens anew on each press, as the daily button does: the popup asks the
	/// phone to share at once (its own panel stays hidden), closes itself on the phone's answer and is then destroyed.
	/// </summary>
	public static ShareSNS ShareSNS(Transform parent)
	{
		GameObject popup = SceneKit.Go("SharePopup", null, typeof(UIPanel), typeof(Popup), typeof(ShareSNS));
		SceneKit.Set(SceneKit.ButtonOf<DailyButton>("Invite", parent, "OnButtonPressed", "UI_INVITE"), "m_popupPrefab", SceneKit.Prefab(popup.GetComponent<Popup>()));
		return SceneKit.Set(popup.GetComponent<ShareSNS>(), "m_rewardPopupPrefab", RewardPopup());
	}

	/// <summary>The popup that tells the invite reward was paid; OK closes it.</summary>
	public static Popup RewardPopup()
	{
		Popup popup = SceneKit.Go("ShareRewardPopup", null, typeof(UIPanel), typeof(Popup)).GetComponent<Popup>();
		SceneKit.Label("Message", popup.transform, "", "MSG_SHARE_REWARD");
		SceneKit.Button("OK", popup.transform, popup, "OnOkButtonPressed", "UI_OK");
		return SceneKit.Prefab(popup);
	}
}
