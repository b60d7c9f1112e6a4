/*
 * Shows a timed panel of booster offers at the start of a run. Awake collects the BoosterWidget
 * children, subscribes to game state changes and hides the panel. When the state moves from NONE
 * or RETRY into PLAY, PickRandomBoosters gathers every booster tier the player can nearly afford,
 * draws a random subset sorted by cost into the widgets, and Show(true) reveals them and starts a
 * Timer. Show reads the widget data, so PickRandomBoosters must run first. The panel closes
 * through Show(false) when the timer ends, when a button is pressed during PLAY, or when PLAY is
 * left for any state but PAUSE.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaVio;

public class BoosterUI : CustomBehaviour
{
    /// <summary>
    /// Seconds the panel stays open before OnTimerFinish closes it; passed to Timer.CountDown.
    /// </summary>
    [SerializeField] float m_timeout = 5.0f;

    // buffer so that players can straight up buy boosters if
    // they are near to min. cost without buying extra coins.
    [SerializeField] int m_offsetCost = 500;

    /// <summary>
    /// Its length caps how many boosters are offered at once.
    /// </summary>
    private BoosterWidget[] m_widgets;

    #region MonoBehaviour Events

    void Awake()
    {
        // Passing true also finds widgets on inactive children.
        m_widgets = GetComponentsInChildren<BoosterWidget>(true);

        // If no GamePlayAttribute instance exists at Awake, the panel never subscribes and so
        // never opens.
        if (null != GamePlayAttribute.instance)
        {
            GamePlayAttribute.instance.onStateChange += OnGameStateChange;
        }

        // Starts hidden; Show activates the object again.
        gameObject.SetActive(false);
    }
    #endregion MonoBehaviour Events

    #region Instance Methods

    /// <summary>
    /// Returns false when nothing can be offered, which keeps the panel closed. A type adds one
    /// candidate per affordable cost tier, so the same type can appear more than once.
    /// </summary>
    bool PickRandomBoosters()
    {
        if (null == PlayerPersistantData.instance)
        {
            Debug.LogError("PlayerPersistantData is missing.");
            return false;
        }

        if (null == m_widgets || 0 == m_widgets.Length)
        {
            Debug.LogError("Booster widgets are missing.");
            return false;
        }

        int playerCoin = PlayerPersistantData.instance.data.currency;

        List<ItemData> pickableBoosters = new List<ItemData>();

        for (int i = 0, n = ItemData.BoosterTypes.Length ; i < n ; ++i)
        {
            ItemData.ItemType itemType = ItemData.BoosterTypes[i];

            BoosterInfo boosterInfo = Singleton<BoosterDb>.instance.GetBoosterInfo(itemType);

            // Check if the player has extra time
            if (itemType == ItemData.ItemType.EXTRA_TIME)
            {
                // Extra time is left out entirely while the player already holds it.
                bool hasExtraTime = PlayerPersistantData.instance.data.hasExtraTime;

                if (hasExtraTime)
                {
                    continue;
                }
            }

            // Check buyable items
            for (int j = 0; j < boosterInfo.costs.Length; ++j)
            {
                // Tiers are 1-based: costs[0] is tier 1.
                int tier = j + 1;
                int cost = boosterInfo.costs[j];

				// Example: with 1200 coins and the default offset of 500, a tier costing 1700 is
				// offered and one costing 1701 is not.
				if (playerCoin + m_offsetCost >= cost)
				{
					ItemData item = new ItemData();
					item.itemType = itemType;
					item.tier = tier;
					item.cost = cost;

					pickableBoosters.Add(item);
				}
            }
        }

        if (0 == pickableBoosters.Count)
        {
            return false;
        }

        List<ItemData> selectedItems = null;

        // With one candidate the list is used as is; with more, at most one candidate per widget
        // is drawn without replacement.
        if (1 < pickableBoosters.Count)
        {
            selectedItems = new List<ItemData>();

            for (int i = 0 ; i < m_widgets.Length && pickableBoosters.Count > 0 ; ++i)
            {
                // The int overload of Random.Range excludes the upper bound, so the index always
                // stays inside the list.
                int index = Random.Range(0, pickableBoosters.Count);

                selectedItems.Add(pickableBoosters[index]);
                pickableBoosters.RemoveAt(index);
            }

            // Ascending cost puts the cheapest pick in the first widget.
            selectedItems.Sort(
                delegate(ItemData a, ItemData b)
            {
                return a.cost.CompareTo(b.cost);
            }
            );
        }
        else
        {
            selectedItems = pickableBoosters;
        }

        // Widgets past the number of picks get null data.
        for (int i = 0 ; i < m_widgets.Length ; ++i)
        {

            ItemData selectedItem = null;

            if (i < selectedItems.Count)
            {
                selectedItem = selectedItems[i];
            }

            m_widgets[i].data = selectedItem;
        }

        return true;
    }

    /// <summary>
    /// True when at least one non-null widget reports a type other than NONE.
    /// </summary>
    bool HasBooster()
    {
        if (null == m_widgets || 0 == m_widgets.Length)
        {
            return false;
        }

        for (int i = 0 ; i < m_widgets.Length ; ++i)
        {
            if (null != m_widgets[i] && ItemData.ItemType.NONE != m_widgets[i].type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing while a TutorialManager exists, or when closing an already inactive panel;
    /// otherwise the object is activated first so each widget can run its own show or hide.
    /// </summary>
    void Show(bool value)
    {
        if (TutorialManager.instance != null)
        {
            return;
        }

        if (!value && !gameObject.activeSelf)
        {
            return;
        }

        gameObject.SetActive(true);

        bool hasBooster = HasBooster();

        foreach (BoosterWidget widget in m_widgets)
        {
            // Widgets are shown only when opening with a booster; opening with none passes true to
            // Hide, closing passes false.
            if (value && hasBooster)
            {
                widget.Show();
            }
            else
            {
                widget.Hide(value && !hasBooster);
            }
        }

        if (value && hasBooster)
        {
            // Reuses the existing Timer or adds one, so repeated opens share a single component.
            Timer timer = gameObject.AddMissingComponent<Timer>();
            timer.CountDown(m_timeout);

            timer.onFinishCallback += OnTimerFinish;
        }
        else
        {
            Timer timer = GetComponent<Timer>();

            if (null != timer)
            {
                timer.Stop();
                // Clearing the callback keeps a stopped timer from closing the panel later.
                timer.onFinishCallback = null;
            }
        }
    }
    #endregion Instance Methods

    #region Event Listener

    /// <summary>
    /// Unhooks the callback before closing so it cannot fire again for this countdown.
    /// </summary>
    void OnTimerFinish()
    {
        Timer timer = GetComponent<Timer>();

        if (null != timer)
        {
            timer.onFinishCallback = null;
        }

        Show(false);
    }

    /// <summary>
    /// Ignored outside PLAY, so presses during pause or other states leave the panel open.
    /// </summary>
    public void OnButtonPressed()
    {
        if (GamePlayAttribute.GameState.PLAY !=
            GamePlayAttribute.instance.gameState)
        {
            return;
        }

        Show(false);
    }

    /// <summary>
    /// Two separate checks: the first closes the panel when leaving PLAY for anything but PAUSE;
    /// the second picks and opens only on a move from NONE or RETRY into PLAY, so resuming from
    /// PAUSE draws no new boosters.
    /// </summary>
    protected void OnGameStateChange(GamePlayAttribute.GameState _prev,
                                     GamePlayAttribute.GameState _next)
    {
        if (GamePlayAttribute.GameState.PLAY == _prev &&
            GamePlayAttribute.GameState.PAUSE != _next)
        {
            Show(false);
        }

        if (GamePlayAttribute.GameState.NONE != _prev &&
            GamePlayAttribute.GameState.RETRY != _prev)
        {
            return;
        }

        if (GamePlayAttribute.GameState.PLAY == _next)
        {
            if (PickRandomBoosters())
            {
                Show(true);
            }
        }
    }

    #endregion Event Listener
}
