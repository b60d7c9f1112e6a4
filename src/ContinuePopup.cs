/*
 * Offers a paid retry while the game is in the RETRY state. On entering RETRY it shows the retry
 * cost and starts a wait timer, and Update feeds the timer's remaining fraction into a progress
 * bar. When the timer reaches zero the popup closes as canceled. Confirming pauses the timer and
 * tries a retry: success fades the screen in and starts the replay countdown, while failure opens
 * a child popup that resumes and closes this one when dismissed.
 */
using UnityEngine;

using ZenvaVio;

[RequireComponent(typeof(ZenvaVio.Timer))]
public class ContinuePopup : GamePlayPopup {

    [SerializeField]
    private float		   m_screenFadeTime   = .5f;

    #region Widgets
    [SerializeField]
    private UILabel        m_buttonLabel      = null;

    [SerializeField]
    private UILocalize     m_messages         = null;

    [SerializeField]
    private UIProgressBar  m_progressBar      = null;
    #endregion Widgets

    [SerializeField]
    private Popup          m_notEnoughMangoPopup = null;

    [SerializeField]
    private ReplayCountDown m_replayCountDown = null;

    Timer m_waitTimer = null;

    GameController         m_gameController   = null;
    PlayerPersistantData   m_playerInfo       = null;


    /// <summary>
    /// Caches both singletons and the sibling Timer, hides the child popup until it is needed, and
    /// hooks localization so the message can receive the currency value.
    /// </summary>
    protected override void Awake() {

        base.Awake();

        m_gameController  = SingletonBehaviour<GameController>.instance;
        m_playerInfo      = SingletonBehaviour<PlayerPersistantData>.instance;
        m_waitTimer       = gameObject.GetComponent<Timer>();

        if(null != m_notEnoughMangoPopup) {

            m_notEnoughMangoPopup.gameObject.SetActive(false);
        }

        if(null != m_messages) {
            m_messages.onFinishLocalize += OnFinishLocalized;
        }
    }


    void Start() {

        // Hides this popup when this script starts.
        gameObject.SetActive(false);
    }


    protected override void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next) {

        switch(_next) {
            case GamePlayAttribute.GameState.RETRY: {

                // If either cached singleton is missing, the retry offer is skipped and the game
                // state moves straight to RESULT.
                if(null == m_playerInfo || null == m_gameController) {

                    SingletonBehaviour<GamePlayAttribute>.instance.gameState = GamePlayAttribute.GameState.RESULT;
                }
                else {

                    gameObject.SetActive(true);

                    if(null != m_gameController) {

                        m_buttonLabel.text = SingletonBehaviour<GameController>.instance.retryCost.ToString();
                    }

                    // Update polls this timer every frame to fill the bar and detect the timeout.
                    m_waitTimer.CountDown(m_gameController.retryWaitTime);
                }

                break;
            }

            // Any state other than RETRY hides the popup.
            default: {
                gameObject.SetActive(false);
                break;
            }
        }
    }


    /// <summary>
    /// Calls Pause(false) to undo the pause set when confirming, then closes with the child's
    /// result.
    /// </summary>
    protected override void OnChildClose(Popup _child, Popup.Result _result) {

        // The child popup finished, get back.
        m_waitTimer.Pause(false);

        OnClose(_result);
    }


    protected override void OnClose(Popup.Result _result) {

        base.OnClose(_result);

        if(null == gameData) {
            return;
        }

        if (gameData.gameState == GamePlayAttribute.GameState.NONE) {
            return;
        }
        
        // End is called only for a non-default result, and not at all when gameData is null or the
        // state is NONE.
        if(default(Popup.Result) != _result && null != SingletonBehaviour<GameController>.instance) {
            SingletonBehaviour<GameController>.instance.End();
        }
    }


    public override void OnConfirmButtonPressed() {

        // The retry path runs only when this popup has children; otherwise the base confirm
        // handling applies.
        if(children.Length > 0) {

            m_waitTimer.Pause(true);

            if(m_gameController.Retry()) {
                Continue();
            }
            else {
                ShowChildPopup(m_notEnoughMangoPopup);
            }
        }
        else {
            base.OnConfirmButtonPressed();
        }
    }


    private void OnFinishLocalized(UILocalize _uiLocalize) {

        // The localized text is used as a format string, so "Mango: {0}" with currency 30 becomes
        // "Mango: 30".
        var label = _uiLocalize.gameObject.GetComponent<UILabel>();
        label.text = string.Format(label.text, m_playerInfo.data.currency.ToString());
    }


    private void Continue() {

        if(null != SingletonBehaviour<ScreenFader>.instance) {

            // Fades from white to fully transparent over m_screenFadeTime.
            SingletonBehaviour<ScreenFader>.instance.Fade(Color.white, new Color(0f, 0f, 0f, 0f), m_screenFadeTime);
            SingletonBehaviour<ScreenFader>.instance.onFinishFading += OnFadeInEnd;
        }
        else {
            // With no fader, OnFadeInEnd returns at once.
            OnFadeInEnd();
        }

        if(null != m_replayCountDown) {
            m_replayCountDown.CountDown(m_replayCountDown.countDownTime);
        }
    }


    private void OnFadeInEnd() {

        if(null == SingletonBehaviour<ScreenFader>.instance) {
            return;
        }

        // Unsubscribing keeps repeated Continue calls from stacking handlers.
        SingletonBehaviour<ScreenFader>.instance.onFinishFading -= OnFadeInEnd;
        SingletonBehaviour<ScreenFader>.instance.enabled         = false;
    }


    private void Update() {

        if(null != m_progressBar) {

            m_progressBar.value = m_waitTimer.reverseNormalizedTime;

            // The timeout check runs only when a progress bar is assigned, and it requires the
            // counter to be exactly zero.
            if(0f == m_waitTimer.counter) {
                OnClose(Popup.Result.CANCELED);
            }
        }
    }
}
