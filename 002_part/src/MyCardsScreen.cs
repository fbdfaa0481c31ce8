/*
 * Fills a scrolling grid with views of the player's power and passive cards each time the screen
 * is switched in, and removes those views when it is switched out. onSwitchMiddle reads both card
 * lists from CavemenSingleton.PlayerCardManager, drops cards marked UniqueUse, sorts each list and
 * adds one prefab instance per card to the grid. It then attaches every new view to the child
 * draggable panel. onSwitchFinishExit destroys the same views, so each time the screen is shown it
 * starts from an empty grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyCardsScreen : MonoBehaviour
{

    /// <summary>
    /// Holds the filtered and sorted cards from the most recent onSwitchMiddle; each call replaces
    /// it with a fresh list.
    /// </summary>
    private List<PassiveCard> _passiveCards = new List<PassiveCard>();
    private List<PowerCard> _powerCards = new List<PowerCard>();
    [SerializeField]
    private UIGrid _gridPannel ;

    [SerializeField]
    private GameObject _powerCardPrefab;

    [SerializeField]
    private GameObject _passiveCardPrefab;


    private void onSwitchFinishExit()
    {
        // Views are destroyed here rather than reused, because onSwitchMiddle always builds a new
        // set.
        HUDPowerCardView[] tabView = GetComponentsInChildren<HUDPowerCardView>();
        foreach (HUDPowerCardView cpv in tabView)
        {
            Destroy(cpv.gameObject);
        }
        HUDPassiveCardView[] tabpView = GetComponentsInChildren<HUDPassiveCardView>();
        foreach (HUDPassiveCardView cpv in tabpView)
        {
            Destroy(cpv.gameObject);
        }
    }

    private void onSwitchMiddle()
    {
        _powerCards = GetPowerCardWithoutUniqueUse(CavemenSingleton.PlayerCardManager.GetPowerCards());
        _passiveCards = GetPassiveCardWithoutUniqueUse(CavemenSingleton.PlayerCardManager.GetPassiveCards());

        // Sorting has to run before the views are created, because the grid keeps cards in the
        // order they are added as children.
        SortPowerCard();
        SortPassiveCard();

        foreach (PowerCard pc in _powerCards)
        {
            // Power cards are added before passive cards, so all power cards come first in the
            // grid whatever their strength.
            GameObject go = NGUITools.AddChild(_gridPannel.gameObject, _powerCardPrefab.gameObject);
            HUDPowerCardView cpv = go.GetComponent<HUDPowerCardView>();
            InitItem(cpv.gameObject);
            cpv.SetCard(pc);
        }
        foreach (PassiveCard pc in _passiveCards)
        {
            GameObject go = NGUITools.AddChild(_gridPannel.gameObject, _passiveCardPrefab.gameObject);
            HUDPassiveCardView cpv = go.GetComponent<HUDPassiveCardView>();
            InitItem(cpv.gameObject);
            cpv.SetCard(pc);
        }
        // Each view carries a UIDragPanelContents from InitItem, so binding all of them to this
        // panel lets a drag that starts on any card scroll the grid.
        UIDraggablePanel panel = GetComponentInChildren<UIDraggablePanel>();

        UIDragPanelContents[] cpvs = GetComponentsInChildren<UIDragPanelContents>();
        foreach (UIDragPanelContents cpv in cpvs)
        {
            cpv.draggablePanel = panel;
        }
        // Reposition lays the new children out, since InitItem placed every one of them at the
        // origin.
        _gridPannel.Reposition();
    }

    /// <summary>
    /// Returns a new list and leaves the manager's list untouched; an empty input gives an empty
    /// result.
    /// </summary>
    private List<PowerCard> GetPowerCardWithoutUniqueUse(List<PowerCard> powerCardsList)
    {
        List<PowerCard> res = new List<PowerCard>();
        foreach (PowerCard pc in powerCardsList)
        {
            if (!pc.UniqueUse)
            {
                res.Add(pc);
            }
        }
        return res;
    }

    private List<PassiveCard> GetPassiveCardWithoutUniqueUse(List<PassiveCard> passiveCardsList)
    {
        List<PassiveCard> res = new List<PassiveCard>();
        foreach (PassiveCard pc in passiveCardsList)
        {
            if (!pc.UniqueUse)
            {
                res.Add(pc);
            }
        }
        return res;
    }

    private void SortPowerCard()
    {

        // Sorts by strength from high to low, then rarity from high to low, then effect type and
        // projectile type from low to high; for example, strengths 5 and 3 put the 5 first, and
        // equal strength with rarities 2 and 1 puts rarity 2 first.
        _powerCards.Sort(delegate (PowerCard x, PowerCard y)
        {
            int xstrength = x.Strength;
            int ystrength = y.Strength;
            int xrarity = (int)x.Rarity;
            int yrarity = (int)y.Rarity;
            int xeffecttype = (int)x.EffectType;
            int yeffecttype = (int)y.EffectType;
            int xprojectiletype = (int)x.ProjectileType;
            int yprojectiletype = (int)y.ProjectileType;

            if (xstrength > ystrength) return -1;
            if (xstrength == ystrength)
            {
                if (xrarity > yrarity) return -1;
                if (xrarity == yrarity)
                {
                    if (xeffecttype < yeffecttype) return -1;
                    if (xeffecttype == yeffecttype)
                    {
                        if (xprojectiletype < yprojectiletype) return -1;
                        if (xprojectiletype == yprojectiletype) return 0;
                        else return 1; //xprojectiletype > yprojectiletype
                    }
                    else return 1; //xeffecttype > yeffecttype
                }
                else return 1; //xrarity < yrarity
            }
            else return 1; //xstrength < ystrength
        });
    }

    private void SortPassiveCard()
    {

        // Uses the same strength and rarity order as the power cards, then passive effect from low
        // to high; it returns 0 only when all three values are equal.
        _passiveCards.Sort(delegate (PassiveCard x, PassiveCard y)
        {
            int xstrength = x.Strength;
            int ystrength = y.Strength;
            int xrarity = (int)x.Rarity;
            int yrarity = (int)y.Rarity;
            int xpassiveeffect = (int)x.PassiveEffect;
            int ypassiveeffect = (int)y.PassiveEffect;

            if (xstrength > ystrength) return -1;
            if (xstrength == ystrength)
            {
                if (xrarity > yrarity) return -1;
                if (xrarity == yrarity)
                {
                    if (xpassiveeffect < ypassiveeffect) return -1;
                    if (xpassiveeffect == ypassiveeffect) return 0;
                    else return 1; //xpassiveeffect > ypassiveeffect
                }
                else return 1; //xrarity < yrarity
            }
            else return 1; //xstrength < ystrength
        });
    }

    /// <summary>
    /// Adds the drag component that onSwitchMiddle later binds, and scales each card to 1.45 on X
    /// and Y; the zero position is replaced when the grid repositions.
    /// </summary>
    private void InitItem(GameObject go)
    {
        go.AddComponent<UIDragPanelContents>();
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1.45f, 1.45f, 1);
    }
}
