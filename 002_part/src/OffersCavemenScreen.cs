/*
 * Shows the offers menu as a scrolling table of promo items built from shop entries that carry the
 * _appear tag. onSwitchMiddle shows the current money and subscribes to money changes. It adds a
 * restore item when in-apps can be restored, filters and orders the entries, and creates one
 * PromoItem per entry. onSwitchFinishExit undoes this by unsubscribing and destroying the items it
 * created. The coin label stays current through MoneyTotalHasChanged while the screen is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OffersCavemenScreen : MonoBehaviour
{
    /// <summary>
    /// Tag name used both to pick entries and, through its integer value, to set their order; for
    /// example, values "1" and "3" put the first entry above the second.
    /// </summary>
    [SerializeField] private string _appear = "AppearInOffersMenu";
    [SerializeField] private UIPanel _mainMenu;
    [SerializeField] private UITable _tablePannel;
    [SerializeField] private UIDraggablePanel _dragPannel;
    [SerializeField] private PromoItem _promoItemPrefab;
    [SerializeField] private GameObject _restoreItemPrefab;
    /// <summary>
    /// Set only when onSwitchMiddle creates a restore row, so onSwitchFinishExit destroys it only
    /// if it exists.
    /// </summary>
    RestoreItem _restoreItem;
    
    //Money
    [SerializeField] private UILabel _labelMoney;
    
    
    List<Valbezo.ShopEntry> _listShopEntries;

    public void OnBack()
    {
        NavigationManager.LaunchSwitchStatic(GetComponent<UIPanel>(), _mainMenu, ETransitionType.FromBottom);
    }

    private bool ShouldBeRemoved(Valbezo.ShopEntry shopEntry)
    {
        // An owned non-consumable whose Upgrade tag is exactly "6" is kept; any other owned
        // non-consumable, or any entry with unmet dependencies, is removed.
        if (shopEntry.HasTag("Upgrade") && shopEntry.GetTagValue("Upgrade") == "6" && shopEntry.NonConsumableAndOwned)
            return false;
        return shopEntry.NonConsumableAndOwned || !shopEntry.DependenciesAreSatisfied();
    }

    private void InitPromoInfo(Valbezo.ShopEntry shopEntry, PromoItem promoItem, string shopEntryName)
    {
        var promoInfo = new PromoItem.PromoInfo();
        promoInfo.shopEntryName = shopEntryName;

        float fontSize;

        // The label key is the entry name plus a suffix, such as "Coins_Title" for an entry named
        // Coins; the font size is -1 when the tag is missing or is not a float.
        promoInfo.title = new PromoItem.LabelInfo(
            shopEntryName + "_Title",
            shopEntry.HasTag("TitleFontSize") && float.TryParse(shopEntry.GetTagValue("TitleFontSize"), out fontSize) ? fontSize : -1.0f);
        promoInfo.subtitle = new PromoItem.LabelInfo(
            shopEntryName + "_SubTitle",
            shopEntry.HasTag("SubTitleFontSize") && float.TryParse(shopEntry.GetTagValue("SubTitleFontSize"), out fontSize) ? fontSize : -1.0f);
        promoInfo.description = new PromoItem.LabelInfo(
            shopEntryName + "_Desc",
            shopEntry.HasTag("DescFontSize") && float.TryParse(shopEntry.GetTagValue("DescFontSize"), out fontSize) ? fontSize : -1.0f);

        // Every tag starting with OffersMenuSprite is read as a sprite, and values that FromTag
        // returns as null are skipped.
        IEnumerable<string> spriteTags = shopEntry.Tags.Where(tag => tag.StartsWith("OffersMenuSprite"));
        foreach (string spriteTag in spriteTags)
        {
            PromoItem.SpriteInfo spriteInfo = PromoItem.SpriteInfo.FromTag(shopEntry.GetTagValue(spriteTag));
            if (spriteInfo != null)
            {
                promoInfo.additionalSprites.Add(spriteInfo);
            }
        }

        promoItem.Init(0, 0, promoInfo);
    }

    private void onSwitchFinishExit()
    {
        // Removes the handler that onSwitchMiddle added, so a hidden screen no longer updates its
        // label.
        Valbezo.Shop.Instance.moneyHasChangedEvent -= MoneyTotalHasChanged;

        var cpvs = GetComponentsInChildren<PromoItem>();
        foreach (PromoItem cpv in cpvs)
        {
            Destroy(cpv.gameObject);
        }
        
        if (_restoreItem != null)
            Destroy(_restoreItem.gameObject);
    }

    private void onSwitchMiddle()
    {
        //Money
        _labelMoney.text = Valbezo.Shop.Instance.CurrentMoney.ToString();
        // This subscription happens before the inspector check, so it is still paired with the
        // removal in onSwitchFinishExit when that check returns early.
        Valbezo.Shop.Instance.moneyHasChangedEvent += MoneyTotalHasChanged;

        if (_tablePannel == null || _promoItemPrefab == null)
        {
            Debug.LogError("[PromoMenuScreen] You should fill the inspector correctly.");
            return;
        }
        // Cleared so that a row left from an earlier showing is never destroyed a second time.
        _restoreItem = null;
        if (Valbezo.Shop.Instance.InAppsCanBeRestored)
        {
            GameObject go = NGUITools.AddChild(_tablePannel.gameObject, _restoreItemPrefab.gameObject);
            _restoreItem = go.GetComponent<RestoreItem>();
        }

        _listShopEntries = Valbezo.Shop.Instance.GetShopEntriesWithTag(_appear).ToList();
        _listShopEntries.RemoveAll(ShouldBeRemoved);
        // Sorts in ascending numeric order; for example, values "10", "2" and "x" give the order
        // 2, 10, x.
        _listShopEntries.Sort(
        delegate (Valbezo.ShopEntry x, Valbezo.ShopEntry y)
        {
            int xorder;
            // An entry whose tag value is not an integer is sorted after an entry whose value is;
            // two such entries are equal.
            if (!int.TryParse(x.GetTagValue(_appear), out xorder))
                return int.TryParse(y.GetTagValue(_appear), out xorder) ? 1 : 0;

            int yorder;
            if (!int.TryParse(y.GetTagValue(_appear), out yorder))
                return -1;

            return xorder < yorder ? -1 : xorder == yorder ? 0 : 1;
        }
        );

        for (int i = 0; i < _listShopEntries.Count; i++)
        {
            var shopEntry = _listShopEntries[i];
            GameObject go = NGUITools.AddChild(_tablePannel.gameObject, _promoItemPrefab.gameObject);
            PromoItem item = go.GetComponent<PromoItem>();
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.localScale = Vector3.one;
            InitPromoInfo(shopEntry, item, shopEntry.Name);
        }

        UIDraggablePanel pannel = GetComponentInChildren<UIDraggablePanel>();
        UIDragPanelContents[] cpvs = GetComponentsInChildren<UIDragPanelContents>();
        foreach (UIDragPanelContents cpv in cpvs)
        {
            // The drag contents are bound to the inspector panel, while the clipping controllers
            // below are given the UIPanel of the draggable panel found among the children.
            cpv.draggablePanel = _dragPannel;
        }
        
        UIPanel panel = pannel.GetComponent<UIPanel>();
        foreach (UIPanelWithinSlidingPanelClippingController controller in GetComponentsInChildren<UIPanelWithinSlidingPanelClippingController>())
        {
            controller.SlidingPanel = panel;
        }
        // Reposition runs after every child exists, so the restore row and the promo items are
        // laid out together.
        _tablePannel.Reposition();
    }
    
    //Money
    public void MoneyTotalHasChanged(int newMoney)
    {
        _labelMoney.text = newMoney.ToString();
    }
    
    public void GetMoreCoins()
    {
         CoinsPopupManager.DisplayCoinsPopup();
    }
}
