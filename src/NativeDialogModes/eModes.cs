using UnityEngine;

namespace NativeDialogModes
{
	/// <summary>
	/// Both modes apply only on iOS.
	/// </summary>
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE = 0,				// this mode uses facebooks webview dialog. - for ios only
		FAST_APP_SWITCH_SHARE_DIALOG			// this mode uses iOS share dialog - for ios only
	}
}
