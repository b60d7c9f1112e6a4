using UnityEngine;

// The test scenes: one a Test*.cs script, each holding the script and what it references, and one for the debug tools
// that no game screen implies.

[SceneAsset(3, "TestMessenger")]
static class TestMessengerScene
{
	static void Build() { SceneKit.Add<TestMessenger>("TestMessenger"); }
}

[SceneAsset(4, "TestParse")]
static class TestParseScene
{
	static void Build() { SceneKit.Add<TestParse>("TestParse").fbId = "test-fbid"; }
}

[SceneAsset(5, "TestFader")]
static class TestFaderScene
{
	static void Build()
	{
		SceneKit.Add<ScreenFader>("ScreenFader");
		SceneKit.Add<TestFader>("TestFader");
	}
}

[SceneAsset(6, "TestTouchInput")]
static class TestTouchInputScene
{
	static void Build()
	{
		// Swipe thresholds are in screen widths.
		TouchInputHandler input = SceneKit.Add<TouchInputHandler>("TestTouchInput");
		SceneKit.Set(input, "m_swipeDistance", 0.05f);
		SceneKit.Set(input, "m_maxSwipeDistance", 0.1f);
		input.gameObject.AddComponent<TestTouchInput>();
	}
}

[SceneAsset(7, "TestAssetBundles")]
static class TestAssetBundlesScene
{
	static void Build() { SceneKit.Add<TestAssetBundles>("TestAssetBundles").bundles = new[] { "TestBundle" }; }
}

[SceneAsset(8, "TestNotification")]
static class TestNotificationScene
{
	static void Build() { SceneKit.Add<TestNotification>("TestNotification"); }
}

[SceneAsset(9, "TestDebugTools")]
static class TestDebugToolsScene
{
	static void Build()
	{
		Transform ui = SceneKit.Go("UI Root", null, typeof(UIRoot), typeof(UIPanel)).transform;
		SceneKit.Go("FPS", ui, typeof(FPSCounter));
		SceneKit.Go("Version", ui, typeof(VersionLabel));
		SceneKit.Add<GCManager>("GCManager");
		SceneKit.Add<ClickToLoad>("ClickToLoad").scene = "StartScreen";
	}
}
