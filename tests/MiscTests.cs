/*
 * Exercises platform-facing services by reading what they write to the log or how they change
 * shared state. It covers notification scheduling from the options popup, analytics and ad calls
 * around launch, pause and resume, a masked gameplay value watched for tampering, a test scene's
 * message bus, the WeChat share callback and a transform helper. Most tests boot first and then
 * point Debug.log at the shared StringWriter, so assertions see only later text. The analytics
 * test sets the log before EngineHost.Boot so that launch-time calls are captured too.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Match notifications (job 23), ads and analytics (27), anti-tamper (28), the test scenes (29) and WeChat (30).</summary>
public class MiscTests : GameTest
{
	/// <summary>
	/// xUnit makes a new class instance for every test, so each test starts with an empty log.
	/// </summary>
	readonly StringWriter m_log = new StringWriter();

	[Fact]
	public void MatchNotificationsAreRegisteredAndCancelledThroughThePhone()
	{
		Boot();
		Debug.log = m_log;
		Press("OptionButton");
		Press("NotificationOnButton");
		Press("NotificationPopup(Clone)/OkButton");
		int upcoming = MatchScheduleDb.instance.schedules.Count(s => s.dateTime > System.DateTime.UtcNow);
		// Splitting on the call text gives one more piece than there are calls, so Length - 1
		// counts createNotification calls. Three upcoming matches give four pieces, and the count
		// must equal the number of schedules still in the future.
		Assert.Equal(upcoming, m_log.ToString().Split("currentActivity.createNotification(").Length - 1);
		Press("NotificationOffButton");
		Assert.Contains("currentActivity.cancelNotification()", m_log.ToString());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AdsAndAnalyticsAreAskedAtLaunchPauseAndResume()
	{
		Debug.log = m_log;
		EngineHost.Boot(dataDir);
		EngineHost.Step(3);
		Assert.Contains("GoogleAnalytics: StartSession", m_log.ToString());
		Assert.Contains("Chartboost: init", m_log.ToString());
		PlayerPersistantData.instance.data.totalScore = 1000;
		// Clearing here means the StartSession checked after resuming must come from the resume,
		// not from launch.
		m_log.GetStringBuilder().Clear();
		EngineHost.SendApplicationPause(true);
		Assert.Contains("GoogleAnalytics: EndSession", m_log.ToString());
		EngineHost.SendApplicationPause(false);
		Assert.Contains("GoogleAnalytics: StartSession", m_log.ToString());
		Assert.Contains("Chartboost: cacheInterstitial", m_log.ToString());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void MaskedValuesReadBackAndATamperedValueQuits()
	{
		Boot();
		GamePlayAttribute data = GamePlayAttribute.instance;
		data.mango = 42;
		Assert.Equal(42, data.mango);
		// Reflection reads the private m_data of the DataValidation component, a second copy of
		// the values, whose mango field is expected to hold something other than the plain 42.
		object watched = typeof(DataValidation).GetField("m_data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(data.GetComponent<DataValidation>());
		FieldInfo mango = watched.GetType().GetField("mango");
		Assert.NotEqual(42, mango.GetValue(watched));
		EngineHost.Step(5);
		Assert.False(Application.isQuitting);
		// Writing 9999 straight into the watched copy makes it disagree with the game's value, and
		// within three steps the application is expected to be quitting.
		mango.SetValue(watched, 9999);
		EngineHost.Step(3);
		Assert.True(Application.isQuitting);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TestMessengerSceneRegistersAndInvokes()
	{
		Boot();
		Debug.log = m_log;
		Application.LoadLevel("TestMessenger");
		EngineHost.Step(2);
		GUILayout.Press("Add 1");
		EngineHost.Step();
		GUILayout.Press("Invoke");
		EngineHost.Step();
		Assert.Contains("1 message = Hello Messenger!, duration = 0.75", m_log.ToString());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void WechatShareAnswerReachesItsListeners()
	{
		Boot();
		WechatManager wechat = WechatManager.instance;
		Assert.False(wechat.Share("hello"));
		bool? answer = null;
		wechat.OnShareCallback += result => answer = result;
		// SendMessage delivers the string the way the plugin does, and the listener added just
		// before receives it as true.
		wechat.gameObject.SendMessage("OnCallbackFromPlugin", "True");
		Assert.True(answer);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FindAncestorFindsTheRootByName()
	{
		Boot();
		GameObject root = new GameObject("Root"), child = new GameObject("Child");
		child.transform.parent = root.transform;
		// Assert.Same checks that it is the very Transform instance of the root, not merely one
		// with an equal name.
		Assert.Same(root.transform, child.transform.FindAncestor("Root"));
	}
}
