/*
 * Displays one leaderboard row by pushing values into NGUI widgets through write-only properties,
 * each guarded against an unassigned widget. Callers set rank, name, score, picture and flags.
 * IsPlayer and Index both write the background color, so whichever is set last decides it. Setting
 * scrollRoot re-anchors the row's width to a scroll panel.
 */
using UnityEngine;

[RequireComponent(typeof(AutoResizeWidget))]
public class LeaderboardItem : ZenvaVio.CustomBehaviour {
    [SerializeField]
    private UISprite m_widget;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_index;
    [SerializeField]
    private UISprite m_medal;
    [SerializeField]
    private UILabel m_score;
    [SerializeField]
    private UITexture m_picture;
    [SerializeField]
    private UISprite m_colorBg;
    [SerializeField]
    private Color m_normalColor;
    [SerializeField]
    private Color m_playerColor;
    [SerializeField]
    private UILabel m_hiddenLabel;
    [SerializeField]
    private Color[] m_rankColors = new Color[3];
    [SerializeField]
    private int m_anchorWidthOffset;

    /// <summary>
    /// Medal sprite for each zero-based rank. Ranks past the end of this array get no medal.
    /// </summary>
    private static string[] s_medalSpriteNames = new string[] {
        "icon_leaderboard_gold",
        "icon_leaderboard_silver",
        "icon_leaderboard_bronze"
    };

    public string Name {
        set {
            if (null != m_name) {
                m_name.text = value;
                if (null != Localization.instance) {
                    // The font is switched to the current language's font only when a Localization
                    // instance exists.
                    m_name.trueTypeFont = Localization.instance.currentLanguageFont;
                }
            }
        }
    }

    public bool IsPlayer {
        set {
            if (null != m_colorBg) {
                m_colorBg.color = value ? m_playerColor : m_normalColor;
            }
        }
    }

    public bool IsHidden {
        set {
            if (null != m_widget) {
                // Hidden rows are drawn at half opacity and show the hidden label.
                m_widget.alpha = value ? 0.5f : 1f;
            }
            if (null != m_hiddenLabel) {
                m_hiddenLabel.enabled = value;
            }
        }
    }

    public int Index {
        set {
            if (null != m_index) {
                // Index is zero-based and shown one-based with two digits: 0 becomes "01." and 11
                // becomes "12.".
                m_index.text = (value + 1).ToString("D2") + ".";
            }
            if (null != m_colorBg) {
                // Top ranks take their color from m_rankColors. All others use the normal color,
                // replacing any player color set earlier.
                m_colorBg.color = value < m_rankColors.Length ? m_rankColors[value] : m_normalColor;
            }
            if (null != m_medal) {
                if (value < s_medalSpriteNames.Length) {
                    m_medal.spriteName = s_medalSpriteNames[value];
                    m_medal.enabled = true;
                } else {
                    m_medal.enabled = false;
                }
            }
        }
    }

    public int Score {
        set {
            if (null != m_score) {
                m_score.text = value.ToString();
            }
        }
    }

    public Texture pictureTexture {
        set {
            if (null != m_picture) {
                m_picture.mainTexture = value;
            }
        }
    }

    public UIPanel scrollRoot {
        set {
            if (null == value) {
                // A null panel leaves the existing anchor unchanged.
                return;
            }

            // RequireComponent on the class keeps AutoResizeWidget on this object for this lookup.
            gameObject.GetComponent<AutoResizeWidget>().UpdateAnchor(value, m_anchorWidthOffset);
        }
    }
}
