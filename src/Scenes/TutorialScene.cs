using UnityEngine;
using static SceneKit;

/// <summary>
/// The how-to-play page that the start screen's tutorial button opens while the high score is low: the picture fitted
/// to the width of the camera's screen, the moves, and the way back to the start screen.
/// </summary>
[SceneAsset(10, "Tutorial")]
static class TutorialScene
{
	static void Build()
	{
		Transform ui = Go("UI Root", null, typeof(UIRoot), typeof(UIPanel)).transform;
		Camera camera = Go("UICamera", ui, typeof(UICamera)).GetComponent<Camera>();
		UITexture picture = Add<UITexture>("Picture", ui);
		picture.mainTexture = new Texture2D(1, 1);
		picture.height = 480;
		picture.width = 240;
		Set(picture.gameObject.AddComponent<TutorialTexture>(), "m_popupCamera", camera);
		foreach (string key in new[] { "TUTORIAL_SWIPE", "TUTORIAL_JUMP", "TUTORIAL_ROLL", "TUTORIAL_ITEM" })
			Label(key, ui, "", key);
		Set(ButtonOf<LoadLevelButton>("BackButton", ui, "OnButtonPressed", "UI_CLOSE"), "m_levelName", "StartScreen");
	}
}
