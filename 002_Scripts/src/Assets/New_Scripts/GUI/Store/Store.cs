/*
 * Runs the in-game store panel: selling consumable items for coins, selling coin packs and an
 * ad-removal product through Prime31's Android in-app billing, and granting free coins for rating.
 * Touch handlers registered in Start drive the panel, and Update animates it through a StoreState
 * machine. In the machine, a "Comming" state grows one group of buttons (items, coin packs or
 * free-coin offers), Shopping waits for input, a "Going" state shrinks the group before the next
 * one appears, and Purchasing plays the coin-award animation. ComeIn slides the panel in and ends
 * in EndChanging, which turns Update on. GetReady shrinks it away via ContinueClosing, and GoOut
 * drops it off screen and deactivates it. The local coins field is the displayed balance and
 * catches up with GameController's balance only when an animation finishes.
 */
using UnityEngine;
using Prime31;

public class Store : MonoBehaviour {

    public static string PaidToRemoveAdKey = "PaidToRemoveAd";

    // DroidPurchaseIDs & Titles MUST be in sync!
    public static string[] DroidPurchaseIDs = new string[] {
        "com.solderex.spiderway.tire1unmanaged", // 5,000 coins
        "com.solderex.spiderway.tire2", // 15,000 coins
        "com.solderex.spiderway.tire3", // 75,000 coins
        "com.solderex.spiderway.tire4", // 200,000 coins
        "com.solderex.spiderway.removead" // Remove ad
    };

    /// <summary>
    /// Each title must start with the coin amount followed by a space, because
    /// SetInAppPurchasesText parses the text before the first space as the amount of coins to
    /// award.
    /// </summary>
    public static string[] DroidPurchaseTitles = new string[] {
        "5,000 Spider Coins",
        "15,000 Spider Coins",
        "75,000 Spider Coins",
        "200,000 Spider Coins"
    };

    /// <summary>
    /// Price labels shown on the coin-pack buttons, index-parallel to DroidPurchaseTitles; they are
    /// taken from this table, not queried from the billing service.
    /// </summary>
    public static string[] DroidPurchasePrice = new string[] 
    {
        "$0.99",
        "$1.99",
        "$5.99",
        "$9.99"
    };

    public const string DroidPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY"; 
    public TextMesh UncashedPoints;
    public TextMesh coinsHeld;
    public TextMesh coinsNumber;
    public TextMesh[] prices;
    public TextMesh[] firstlines;
    public TextMesh[] secondlines;
    public NSpriteBase[] coinsForPrice;
    public Transform coinsNumberTransform;
    public Transform conisHeldTransform;
    public Transform coinTransform;
    public Transform neonTransform;
    public NSpriteBase[] badgeNumbers;
    public TextMesh[] dollarsPrices;
    public NSpriteBase[] icons;
    public NSpriteBase[] extraIcons;
    public BoxCollider neonCollider;
    public Transform myTransform;
    public CoinMover[] coinMovers;
    public NSpriteBase mySprite;
    public NSpriteBase neonSprite;
    public NSpriteBase coinSprite;
    public NSpriteBase tabletSprite;
    public NSpriteBase freeCoinsTabletSprite;
    public NSpriteBase facebookLogo;
    public NSpriteBase rateLogo;
    public TextMesh[] facebookText;
    public TextMesh[] rateText;
    public Color disableColor;
    /// <summary>
    /// Bit 0 is set once the player has shared on Facebook and bit 1 once they have rated; the
    /// flags persist as an int under the PlayerPrefs key "FbAndRate".
    /// </summary>
    BitwiseFlag facebookAndRate;
    public GameObject allIconsGameObject;
    public GameObject allDollarsGameObject;
    public GameObject allFreeCoins;
    public GameObject backbutton;
    public GameObject buyMoreCoins;
    public GameObject myGameObject;
    public BoxCollider[] iconColliders;
    public BoxCollider[] dollarsColliders;
    public BoxCollider[] freeIconsColliders;
    public BoxCollider backCollider;
    public BoxCollider freeCoinsCollider;
    GameObject[] iconGameObjects;
    GameObject[] dollarsGameObjects;
    GameObject[] freeIconsGameObjects;
    Transform[] iconTransforms;
    Transform[] dollarsTransforms;
    Transform[] freeIconsTransforms;
    /// <summary>
    /// Backing field for State; several places assign it directly to skip the setter's timer reset
    /// and tablet opening.
    /// </summary>
    StoreState state;
    /// <summary>
    /// Neon sign position used by ContinueClosing when the store is put away.
    /// </summary>
    Vector3 readyPos;
    /// <summary>
    /// Neon sign position used by ComeIn when the store is shown.
    /// </summary>
    Vector3 inScenePos;
    ActionSetting settings;
    ActionSetting exitSetting;
    ActionSetting insufficentMoneySettings;
    /// <summary>
    /// Captured in Start so the "not enough coins" pulse can restart from the normal size each time
    /// instead of compounding the 2x scale.
    /// </summary>
    Vector2 coinSpriteOriginalSize;
    /// <summary>
    /// Length of the coin count-up animation, indexed by purchaseIndex.
    /// </summary>
    public float[] purchasingDurations;
    /// <summary>
    /// When true, leaving the coin-pack screen through the free-coins button shows the free-coin
    /// offers rather than the item icons.
    /// </summary>
    bool freeCoinsComming;
    /// <summary>
    /// False only when both the Facebook and rate flags are set, so the free-coins tablet and its
    /// button stay hidden once nothing is left to earn.
    /// </summary>
    bool freeCoinsTabletShouldCome;

    /// <summary>
    /// Stays false until the billing service reports support; the four coin-pack handlers do
    /// nothing while it is false.
    /// </summary>
    bool isBillingSupported = false;

    /// <summary>
    /// True while the panel's own slide animation is running.
    /// </summary>
    public bool Moving { get { return mySprite.animator.enabled; } }

    /// <summary>
    /// Setting this resets both timers so the new state's animation starts from zero, and entering
    /// any "Comming" state also swings the tablet open.
    /// </summary>
    internal StoreState State
    {
        get { return state; }
        set
        {
            time = cTime = 0;
            state = value;
            if ((state == StoreState.IconsComming) || (state == StoreState.DollarsComming) || (state == StoreState.FreeIconsComming))
                OpenTablet();
        }
    }

    /// <summary>
    /// Closing is allowed only while idle in Shopping, not during a transition or a coin-award
    /// animation.
    /// </summary>
    public bool CanClose { get { return state == StoreState.Shopping; } }

    /// <summary>
    /// One-time setup: creates the animation settings, caches the GameObjects and Transforms of the
    /// three button groups, wires every collider to its handler, subscribes to billing events and
    /// finally starts billing.
    /// </summary>
    private void Start()
    {
        readyPos = new Vector3(-80, 340, -0.1f);
        inScenePos = new Vector3(15, 260, -0.1f);
        settings = new ActionSetting(0.3f);
        exitSetting = new ActionSetting(0.6f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, Deactivate);
        insufficentMoneySettings = new ActionSetting(0.2f, 4, true);

        // The first four price labels read "[Not Available]" until the billing-supported event
        // rewrites them.
        for (int i = 0; i < 4; i++)
        {
            dollarsPrices[i].text = "[Not Available]"; 
        }

        ExamineRateAndFb();
        iconGameObjects = new GameObject[icons.Length];
        iconTransforms = new Transform[icons.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            iconGameObjects[i] = icons[i].gameObject;
            iconTransforms[i] = icons[i].transform;
        }
        dollarsGameObjects = new GameObject[dollarsColliders.Length];
        dollarsTransforms = new Transform[dollarsColliders.Length];
        for (int i = 0; i < dollarsColliders.Length; i++)
        {
            dollarsGameObjects[i] = dollarsColliders[i].gameObject;
            dollarsTransforms[i] = dollarsColliders[i].transform;
        }

        freeIconsGameObjects = new GameObject[freeIconsColliders.Length];
        freeIconsTransforms = new Transform[freeIconsColliders.Length];
        for (int i = 0; i < freeIconsColliders.Length; i++)
        {
            freeIconsGameObjects[i] = freeIconsColliders[i].gameObject;
            freeIconsTransforms[i] = freeIconsColliders[i].transform;
        }

        // The handler order assumes a fixed collider layout: iconColliders 0 to 6 are ice, bomb,
        // wind, color, heart, buy-more-coins and close; freeIconsColliders 0 and 1 are Facebook
        // and rate; dollarsColliders 0 to 3 are the four coin packs.
        SharedManager.TouchManager.RegisterColliderListener(IceTouched, iconColliders[0]);
        SharedManager.TouchManager.RegisterColliderListener(BombTouched, iconColliders[1]);
        SharedManager.TouchManager.RegisterColliderListener(WindTouched, iconColliders[2]);
        SharedManager.TouchManager.RegisterColliderListener(ColorTouched, iconColliders[3]);
        SharedManager.TouchManager.RegisterColliderListener(HeartTouched, iconColliders[4]);
        SharedManager.TouchManager.RegisterColliderListener(BuyMoreCoinsTouched, iconColliders[5]);
        SharedManager.TouchManager.RegisterColliderListener(XTouched, iconColliders[6]);
        SharedManager.TouchManager.RegisterColliderListener(FacebookTouched, freeIconsColliders[0]);
        SharedManager.TouchManager.RegisterColliderListener(RateTouched, freeIconsColliders[1]);
        SharedManager.TouchManager.RegisterColliderListener(OneDollarTouched, dollarsColliders[0]);
        SharedManager.TouchManager.RegisterColliderListener(TwoDollarsTouched, dollarsColliders[1]);
        SharedManager.TouchManager.RegisterColliderListener(FiveDollarsTouched, dollarsColliders[2]);
        SharedManager.TouchManager.RegisterColliderListener(TenDollarsTouched, dollarsColliders[3]);
        SharedManager.TouchManager.RegisterColliderListener(FreeCoinsTouched, freeCoinsCollider);
        SharedManager.TouchManager.RegisterColliderListener(BackPressed, backCollider);
        coinSpriteOriginalSize = coinSprite.Size;
        // Update stays off until EndChanging turns it on after ComeIn's slide finishes.
        enabled = false;

        // These store products use the product id's key in Store.DroidPurchaseIDs and Store.DroidPurchaseTitles for the purchases
        IABAndroidManager.billingSupportedEvent += (obj) =>
        {            
            Debug.Log("billingSupportedEvent: " + obj);
            isBillingSupported = obj;

            // check removead
            if (isBillingSupported)
            {
                // Labels are filled for the four coin packs only, so the ad-removal entry in
                // DroidPurchaseIDs gets no button text.
                for (int i = 0; i < DroidPurchaseTitles.Length; i++)
                {
                    SetInAppPurchasesText(i, DroidPurchasePrice[i], DroidPurchaseTitles[i]);
                }
                // Restoring is requested only while the game is not the full version, which is how
                // a previously bought ad removal can be applied again.
                if (!SharedManager.main.isFullVersion)
                {
                    IABAndroid.restoreTransactions();
                }
            }
        };
        // All successful purchases, whether bought now or restored, go through _payment_completed.
        IABAndroidManager.purchaseSucceededEvent += (arg1, arg2) =>
        {
            Debug.Log("purchaseSucceededEvent: " + arg1 + " : " + arg2 + " :: stacj>" + new System.Diagnostics.StackTrace().ToString());
            _payment_completed(arg1);
        };
        // Cancelled, failed and refunded purchases are only logged; no coins or unlocks are
        // changed.
        IABAndroidManager.purchaseCancelledEvent += (arg1, arg2) =>
        {
            Debug.Log("purchaseCancelledEvent: " + arg1 + " : " + arg2);
        };
        IABAndroidManager.purchaseFailedEvent += (arg1, arg2) =>
        {
            Debug.Log("purchaseFailedEvent: " + arg1 + " : " + arg2);
        };
        IABAndroidManager.purchaseRefundedEvent += (arg1, arg2) =>
        {
            Debug.Log("purchaseRefundedEvent: " + arg1 + " : " + arg2);
        };

        // Called after the handlers are subscribed, so an early billingSupportedEvent is not
        // missed.
        IABAndroid.init(DroidPublicKey);
    }

    /// <summary>
    /// Maps a purchased product id to its reward. Index 4 unlocks the full game; indices 0 to 3 are
    /// coin packs handed to GameController.PurchaseCoins with the pack index. An unrecognised id
    /// matches nothing and is ignored.
    /// </summary>
    void _payment_completed(string arg1)
    {
        if (arg1 == DroidPurchaseIDs[4])
        {
            // Remove ad
            Debug.Log("removing ad");
            GameController.Main.UnlockGame();
            return;
        }
        // Length - 1 leaves out the ad-removal id, which was already handled above.
        for (int i = 0; i < DroidPurchaseIDs.Length - 1; i++)
        {
            if (DroidPurchaseIDs[i] == arg1)
            {
                Debug.Log("Purchase received for id: " + DroidPurchaseIDs[i]);
                GameController.Main.PurchaseCoins(i);
                break;
            }
        }
    }

    /// <summary>
    /// Fills one coin-pack button. The price line becomes "just for " plus the price, and the
    /// amount label at index + 4 and PurchaseCoins[index] come from the title. dollarsPrices
    /// therefore needs at least index + 5 entries and PurchaseCoins at least index + 1.
    /// </summary>
    public void SetInAppPurchasesText(int index, string priceText, string title)
    {
        dollarsPrices[index].text = "just for " + priceText;
        // Longer price strings get a smaller font: "just for $0.99" is 14 characters and keeps
        // size 10, while anything over 16 drops to 8.
        if (dollarsPrices[index].text.Length > 16)
            dollarsPrices[index].characterSize = 8;
        else
            dollarsPrices[index].characterSize = 10;
        // If the title has no space, IndexOf returns -1 and Substring throws
        // ArgumentOutOfRangeException.
        int spaceIndex = title.IndexOf(' ');
        string sub = title.Substring(0, spaceIndex).Trim();
        int amount = 0;

        // "15,000 Spider Coins" gives sub "15,000", which parses as 15000 once the comma is
        // removed; the label keeps the comma, giving "15,000 coins". If parsing fails, both
        // PurchaseCoins and the label are left unchanged.
        if (int.TryParse(sub.Replace(",", string.Empty), out amount))
        {
            PurchaseCoins[index] = amount;
            dollarsPrices[4 + index].text = sub + " coins";
        }
    }

    /// <summary>
    /// Reloads the flags from PlayerPrefs and refreshes the free-coin buttons. The Facebook option
    /// is disabled unconditionally here, while the rate option follows bit 1.
    /// </summary>
    public void ExamineRateAndFb()
    {
        facebookAndRate = new BitwiseFlag();
        facebookAndRate.FromInt(PlayerPrefs.GetInt("FbAndRate"));
        DisableFb(true);
        if (facebookAndRate[1])
        {
            DisableRate(true);
        }
        else
        {
            DisableRate(false);
        }
        // The free-coins tablet is still offered while either reward remains unclaimed.
        freeCoinsTabletShouldCome = !(facebookAndRate[0] && facebookAndRate[1]);
    }

    /// <summary>
    /// Greys out the rate logo and disables its collider, or restores both and shows the award
    /// amount from SettingsPrices. The tint fades over 0.5 seconds.
    /// </summary>
    public void DisableRate(bool value)
    {
        if (value)
        {
            rateLogo.animator.VertexColorTo(disableColor, new ActionSetting(0.5f, pp : false));
            freeIconsColliders[1].enabled = false;
            rateText[0].characterSize = 9;
            rateText[0].text = "You have already rated";
            rateText[1].characterSize = 9;
            rateText[1].text = "SpiderWay.";
        }
        else
        {
            rateLogo.animator.VertexColorTo(Color.white, new ActionSetting(0.5f, pp : false));
            freeIconsColliders[1].enabled = true;
            rateText[0].characterSize = 10;
            rateText[0].text = "Rate SpiderWay";
            rateText[1].characterSize = 10;
            rateText[1].text = string.Format("and earn {0} coins.", SettingsPrices.Main.RateAward);
        }
    }

    /// <summary>
    /// Same pattern as DisableRate, but for the Facebook share option.
    /// </summary>
    void DisableFb(bool value)
    {
        if (value)
        {
            facebookLogo.animator.VertexColorTo(disableColor, new ActionSetting(0.5f, pp : false));
            freeIconsColliders[0].enabled = false;
            facebookText[0].characterSize = 9;
            facebookText[0].text = "Facebook sharing is";
            facebookText[1].characterSize = 9;
            facebookText[1].text = "not available.";
        }
        else
        {
            facebookLogo.animator.VertexColorTo(Color.white, new ActionSetting(0.5f, pp : false));
            freeIconsColliders[0].enabled = true;
            facebookText[0].characterSize = 10;
            facebookText[0].text = "Share us on facebook";
            facebookText[1].characterSize = 10;
            facebookText[1].text = string.Format("and earn {0} coins.", SettingsPrices.Main.FacebookShareAward);
        }
    }


    /// <summary>
    /// The four coin-pack handlers differ only in product index 0 to 3. Each starts the purchase on
    /// touch-down, and the reward arrives later through purchaseSucceededEvent.
    /// </summary>
    void OneDollarTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            Debug.Log("Buy product: 0");
            // 1 USD
            if (isBillingSupported)
            {
                Debug.Log("Purchasing: " + DroidPurchaseIDs[0]);
                IABAndroid.purchaseProduct(DroidPurchaseIDs[0]);
            }
        }
    }

    void TwoDollarsTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            // 2 USD 
            Debug.Log("Buy product: 1");
            if (isBillingSupported)
            {
                Debug.Log("Purchasing: " + DroidPurchaseIDs[1]);
                IABAndroid.purchaseProduct(DroidPurchaseIDs[1]);
            }
        }
    }

    void FiveDollarsTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            // 5 USD 
            Debug.Log("Buy product: 2");
            if (isBillingSupported)
            {
                Debug.Log("Purchasing: " + DroidPurchaseIDs[2]);
                IABAndroid.purchaseProduct(DroidPurchaseIDs[2]);
            }
        }
    }

    void TenDollarsTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            // 10 USD
            Debug.Log("Buy product: 3");
            if (isBillingSupported)
            {
                Debug.Log("Purchasing: " + DroidPurchaseIDs[3]);
                IABAndroid.purchaseProduct(DroidPurchaseIDs[3]);
            }
        }
    }

    /// <summary>
    /// Records the share, persists the flags, then plays the award animation from just above the
    /// Facebook icon (offset 70, 100).
    /// </summary>
    public void SharedOnFacebook()
    {
        facebookAndRate[0] = true;
        freeCoinsTabletShouldCome = !(facebookAndRate[0] && facebookAndRate[1]);
        DisableFb(true);
        PlayerPrefs.SetInt("FbAndRate", facebookAndRate.ToInt());
        startCoinsMovePos = freeIconsTransforms[0].localPosition + new Vector3(70f, 100f);
        GiveCoins(SettingsPrices.Main.FacebookShareAward);
    }

    /// <summary>
    /// Re-reads PlayerPrefs and refreshes the buttons on every access, so a rating stored elsewhere
    /// is picked up.
    /// </summary>
    public bool IsRated
    {
        get
        {
            ExamineRateAndFb();
            return facebookAndRate[1];
        }
    }

    /// <summary>
    /// Same steps as SharedOnFacebook, for the rate award and the rate icon.
    /// </summary>
    public void Rated()
    {
        facebookAndRate[1] = true;
        freeCoinsTabletShouldCome = !(facebookAndRate[0] && facebookAndRate[1]);
        DisableRate(true);
        PlayerPrefs.SetInt("FbAndRate", facebookAndRate.ToInt());
        startCoinsMovePos = freeIconsTransforms[1].localPosition + new Vector3(70f, 100f);
        GiveCoins(SettingsPrices.Main.RateAward);
    }

    /// <summary>
    /// Credits coins to GameController immediately, then enters Purchasing so Update can count the
    /// displayed balance up to match. The count-up duration comes from purchasingDurations at
    /// whatever purchaseIndex last held, which is 0 until CoinsPurchased sets it.
    /// </summary>
    void GiveCoins(int amount)
    {
        coinsAmount = amount;
        cTime = time = 0;
        actualPurchasing = false;
        coins = GameController.Main.GetCoins();
        // The stored balance is raised now, but the coins field is raised only when the count-up
        // ends, so BuyItem checks affordability against the balance shown before the award.
        GameController.Main.SetCoins(coins + coinsAmount);
        SetBadges();
        LayerManager.SetLayer(Layers.None);
        // Assigned to the field, not to State, so the tablet does not reopen. The layer stays None
        // until the count-up finishes.
        state = StoreState.Purchasing;
    }

    /// <summary>
    /// Coins awarded per pack, indexed like the coin-pack buttons and overwritten from the titles
    /// by SetInAppPurchasesText.
    /// </summary>
    public int[] PurchaseCoins;
    /// <summary>
    /// Starts the award animation from 110 units above the chosen pack's button and selects that
    /// pack's count-up duration.
    /// </summary>
    public void CoinsPurchased(int purchaseIndex)
    {
        this.purchaseIndex = purchaseIndex;
        startCoinsMovePos = dollarsTransforms[purchaseIndex].localPosition + Vector3.up * 110;
        GiveCoins(PurchaseCoins[purchaseIndex]);
    }

    int coinsAmount;

    int purchaseIndex;

    /// <summary>
    /// The five item handlers pass their InventoryItem to BuyItem, which needs both the touch-down
    /// and the release events.
    /// </summary>
    void IceTouched(TouchColliderEvent e, TouchData t)
    {
        BuyItem(InventoryItem.Ice, e);
    }

    void BombTouched(TouchColliderEvent e, TouchData t)
    {
        BuyItem(InventoryItem.Bomb, e);
    }

    void ColorTouched(TouchColliderEvent e, TouchData t)
    {
        BuyItem(InventoryItem.Color, e);
    }

    void WindTouched(TouchColliderEvent e, TouchData t)
    {
        BuyItem(InventoryItem.Wind, e);
    }

    void HeartTouched(TouchColliderEvent e, TouchData t)
    {
        BuyItem(InventoryItem.Heart, e);
    }

    /// <summary>
    /// Item whose button was last pressed, so a release on a different button does not buy
    /// anything.
    /// </summary>
    InventoryItem inProgressItem;
    /// <summary>
    /// True from the start of an item's fly-in until Reached adds it; further item taps are ignored
    /// meanwhile.
    /// </summary>
    bool buying;
    bool soundTurn;
    /// <summary>
    /// Cost being deducted; Update counts it down on screen and then clears it.
    /// </summary>
    int moneyAmount;

    /// <summary>
    /// Buys one item for coins. A press records the item, and a release on the same item completes
    /// the sale. Items that are not visible in the inventory and taps during an ongoing purchase
    /// are ignored.
    /// </summary>
    void BuyItem(InventoryItem inventoryItem, TouchColliderEvent e)
    {
        if (buying)
            return;
        if (!GameController.Main.hud.inventory.GetItemVisible(inventoryItem))
            return;
        if (e == TouchColliderEvent.Touched)
            inProgressItem = inventoryItem;
        if ((e == TouchColliderEvent.Detouched) && (inProgressItem == inventoryItem))
        {
            int itemPrice = GetItemPrice(inventoryItem);
            // GetItemPrice returns -1 for an unlisted item, which passes this check.
            if (coins >= itemPrice)
            {
                moneyAmount = itemPrice;
                SharedManager.SoundManager.PlaySFXSound(9);
                int index = (int) inventoryItem;
                Vector3 itemPos;
                // Items other than the heart fly to their inventory icon, found by enum value; the
                // heart flies to 25 units below the heart icon.
                if (inventoryItem != InventoryItem.Heart)
                {
                    itemPos = GameController.Main.hud.inventory.mainIconsTransforms[index].position;
                }
                else
                {
                    itemPos = new Vector3(GameController.Main.hud.heartIconTransform.position.x,
                                          GameController.Main.hud.heartIconTransform.position.y - 25);

                }

                buying = true;
                // The copy icon flies there in 0.6 seconds, the same time Update's Shopping branch
                // uses to count the balance down; Reached fires when it lands.
                extraIcons[index].animator.MovePosTo(new Vector3(itemPos.x, itemPos.y, extraIcons[index].transform.position.z), new ActionSetting(0.6f, ev : Reached));
                changingDuration = 0.6f;
                time = 0;
                GameController.Main.ItemsPurchased++;
            }
            else
            {
                // Not enough coins. With 300 coins and a price of 500, the label reads "x 300
                // (300<500!!)" for 2 seconds while the coin icon pulses red at double size.
                coinSprite.Size = coinSpriteOriginalSize;
                coinSprite.SetColor(Color.white);
                SharedManager.SoundManager.PlaySFXSound(81);
                coinsNumber.text = string.Format("x {0} ({0}<{1}!!)", coins, itemPrice);
                Timer.Main.Set(2, RemoveInsufficentWord);
                coinSprite.animator.VertexColorTo(Color.red, insufficentMoneySettings);
                coinSprite.animator.ScaleTo(2* coinSpriteOriginalSize, insufficentMoneySettings);
            }
        }
    }

    /// <summary>
    /// Timer callback that restores the plain balance label after the insufficient-funds message.
    /// </summary>
    void RemoveInsufficentWord()
    {
        coinsNumber.text = "x " + coins;
    }

    /// <summary>
    /// Completes an item purchase when the fly-in ends: adds the item or a heart, re-enables buying
    /// and snaps the copy icon back to its local origin.
    /// </summary>
    void Reached(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            if (inProgressItem != InventoryItem.Heart)
                GameController.Main.hud.inventory.AddOneToItem(inProgressItem);
            else
                GameController.Main.hud.AddOneHeart();
            buying = false;
            extraIcons[(int)inProgressItem].transform.localPosition = Vector3.zero;
        }
    }
    
    /// <summary>
    /// Prices are read from SettingsPrices on each call, so changes there appear immediately.
    /// </summary>
    int GetItemPrice(InventoryItem inventoryItem)
    {
        switch (inventoryItem)
        {
            case InventoryItem.Ice:
                return SettingsPrices.Main.IcePrice;
            case InventoryItem.Bomb:
                return SettingsPrices.Main.BombPrice;
            case InventoryItem.Wind:
                return SettingsPrices.Main.WindPrice;
            case InventoryItem.Color:
                return SettingsPrices.Main.ColorPrice;
            case InventoryItem.Heart:
                return SettingsPrices.Main.HeartPrice;
        }
        return -1;
    }

    /// <summary>
    /// Back from the coin packs. The item icons are zeroed first so they grow from nothing, then
    /// the coin packs shrink; Update's DollarsGoing branch then brings the items back.
    /// </summary>
    void BackPressed(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            CloseTablet();
            freeCoinsComming = false;
            SetScale(0, StoreState.IconsComming);
            State = StoreState.DollarsGoing;
        }
    }

    /// <summary>
    /// Same as BackPressed, but freeCoinsComming makes the DollarsGoing branch show the free-coin
    /// offers instead of the items.
    /// </summary>
    void FreeCoinsTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            CloseTablet();
            freeCoinsComming = true;
            SetScale(0, StoreState.FreeIconsComming);
            State = StoreState.DollarsGoing;
        }
    }

    /// <summary>
    /// Zeroes the coin-pack buttons, then shrinks the items. closing is cleared so IconsGoing ends
    /// in DollarsComming rather than closing the store.
    /// </summary>
    void BuyMoreCoinsTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            CloseTablet();
            SetScale(0, StoreState.DollarsGoing);
            State = StoreState.IconsGoing;
            closing = false;
        }
    }

    /// <summary>
    /// The close button hands off to GameController, which is expected to call GetReady.
    /// </summary>
    void XTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            GameController.Main.StoreClosed();
        }
    }

    /// <summary>
    /// Posts a wall message; only a Succeeded callback reports the share to GameController, which
    /// presumably leads to SharedOnFacebook.
    /// </summary>
    void FacebookTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched)
        {
            _SafeFacebook.instance.SafelyShareWallpost(FacebookAgent.instance.Name + " is playing SpiderWay", "I played Spiderway and enjoyed it, make sure you give it a try too.", (ev, data) =>
                {
                    if (ev == FacebookAgentEvent.Succeeded)
                    {
                        GameController.Main.FacebookShareTouched();
                    }
                });
        }
    }

    void RateTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched)
        {
            GameController.Main.RateTouched();
        }
    }

    /// <summary>
    /// True only while Update runs, which is from EndChanging until ContinueClosing or Deactivate.
    /// </summary>
    public bool IsInScene
    {
        get { return enabled; }
    }

    /// <summary>
    /// Resets the panel and slides it in. Touches and the neon collider stay off until Enabled runs
    /// at the end of the 0.5-second move. Leftover coin animations are stopped, and the displayed
    /// balance is reloaded from GameController.
    /// </summary>
    public void ComeIn()
    {
        LayerManager.SetLayer(Layers.None);
        neonCollider.enabled = false;
        foreach (var m in coinMovers)
        {
            m.Deactivate();
        }
        coins = GameController.Main.GetCoins();
        coinsNumber.text = "x " + coins;
        time = 0;
        // Only the item group is active at first; the other groups are turned on later by Update's
        // transitions.
        allDollarsGameObject.SetActiveRecursively(false);
        allFreeCoins.SetActiveRecursively(false);
        allIconsGameObject.SetActiveRecursively(true);
        buying = false;
        SharedManager.SoundManager.PlaySFXSound(88);
        neonSprite.animator.MoveTo(inScenePos, settings);
        // The panel sits on the opposite side from the level's direction: x -80 for clockwise
        // levels, otherwise 80. It rests at y -340 on iPad and -260 elsewhere.
        int x = GameController.Main.CurrentLevel.IsClockwise ? -80 : 80;
        if (SharedManager.Device.iPadDevice)
            mySprite.animator.MovePosTo(new Vector3(x, -340, myTransform.position.z), new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, Enabled));
        else
            mySprite.animator.MovePosTo(new Vector3(x, -260, myTransform.position.z), new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, Enabled));
    }

    /// <summary>
    /// End of ComeIn's slide: restores touch input and starts the item icons growing through
    /// EndChanging.
    /// </summary>
    void Enabled(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            LayerManager.SetLayer(Layers.Credits);
            neonCollider.enabled = true;
            EndChanging();
        }
    }

    /// <summary>
    /// End of CloseTablet's rotation: re-enables the neon collider and the Credits layer without
    /// starting any transition.
    /// </summary>
    void Enabled2(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            neonCollider.enabled = true;
            LayerManager.SetLayer(Layers.Credits);
        }
    }

    /// <summary>
    /// Swings the tablet open for the group that is arriving. The coin-pack and free-coin screens
    /// show the back button; the item screen shows buy-more-coins. The free-coins tablet also comes
    /// out only on the coin-pack screen, and only while a free reward remains.
    /// </summary>
    void OpenTablet()
    {
        bool showBack = (state == StoreState.DollarsComming) || (state == StoreState.FreeIconsComming);
        backbutton.SetActiveRecursively(showBack);
        buyMoreCoins.SetActiveRecursively(!showBack);
        // Saved so CollidersEnabled and GetReady still know which screen was opening after State
        // has moved on to Shopping.
        lastState = state;
        tabletSprite.animator.RotateZTo(380, new ActionSetting(0.5f, ev: CollidersEnabled));
        if (showBack && (state != StoreState.FreeIconsComming) && freeCoinsTabletShouldCome)
            freeCoinsTabletSprite.animator.RotateZTo(340, new ActionSetting(0.5f));
    }

    /// <summary>
    /// Disables every tablet button before the tablets swing closed (180), so no button can be hit
    /// mid-rotation.
    /// </summary>
    void CloseTablet()
    {
        neonCollider.enabled = false;
        LayerManager.SetLayer(Layers.None);
        iconColliders[5].enabled = backCollider.enabled = freeCoinsCollider.enabled = false;
        tabletSprite.animator.RotateZTo(180, new ActionSetting(0.5f, ev: Enabled2));
        freeCoinsTabletSprite.animator.RotateZTo(180, new ActionSetting(0.5f, ev: Enabled2));
    }

    /// <summary>
    /// Turns on the buttons matching lastState once the tablet has finished opening. This mirrors
    /// OpenTablet's visibility rules so that hidden buttons stay untouchable.
    /// </summary>
    void CollidersEnabled(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            bool showBack = (lastState == StoreState.DollarsComming) || (lastState == StoreState.FreeIconsComming);
            backCollider.enabled = showBack;
            freeCoinsCollider.enabled = showBack && (lastState != StoreState.FreeIconsComming) && freeCoinsTabletShouldCome;
            iconColliders[5].enabled = !showBack;
        }
    }

    Vector3 startCoinsMovePos;

    bool closing;

    /// <summary>
    /// Advances whichever animation the current state needs; enabled is false whenever the store is
    /// hidden, so nothing runs then.
    /// </summary>
    private void Update()
    {
        switch (State)
        {
            // Award animation. A coin is launched every 0.1 seconds from startCoinsMovePos to the
            // coin icon throughout. For the first 1.2 seconds only coins fly; after that the label
            // counts up. With 5000 coins over a 2-second duration, 1 second in shows the old
            // balance plus 2500.
            case StoreState.Purchasing:
                cTime += Time.deltaTime;
                if (cTime > 0.1f)
                {
                    cTime = 0;
                    // When all CoinMovers are busy, this tick launches no coin and the next try
                    // comes 0.1 seconds later.
                    var coin = FirstAvailableCoin;
                    if (coin != null)
                        coin.Go(startCoinsMovePos, coinTransform.localPosition, 0.2f);
                }
                if (actualPurchasing)
                {
                    time += Time.deltaTime;
                    flow = time / purchasingDurations[purchaseIndex];
                    if (flow > 1)
                    {
                        flow = 1;
                        cTime = -5;
                        LayerManager.SetLayer(Layers.Credits);
                        state = StoreState.Shopping;
                        // The count-up is finished: the coins field now matches the total
                        // GameController already holds.
                        coinsNumber.text = "x " + (coins + coinsAmount);
                        coins += coinsAmount;
                    }
                    else
                        coinsNumber.text = "x " + (coins + (int) (flow * coinsAmount));
                }
                else
                {
                    time += Time.deltaTime;
                    if (time >= 1.2f)
                    {
                        time = 0;
                        actualPurchasing = true;
                    }
                }
                break;
            // Grows the current group over changingDuration with a cubic ease, then settles in
            // Shopping at full scale.
            case StoreState.IconsComming:
            case StoreState.DollarsComming:
            case StoreState.FreeIconsComming:
                time += Time.deltaTime;
                flow = time / changingDuration;
                float eased = ease_flow(EaseMode.CubicInOut, flow);
                if (eased >= 1)
                {
                    LayerManager.SetLayer(Layers.Credits);
                    SetScale(1);
                    State = StoreState.Shopping;
                }
                else
                    SetScale(eased);
                break;
            // Shrinks the current group. Once its scale reaches zero, a normal switch activates
            // the next group and enters its "Comming" state, while a closing store hands off to
            // ContinueClosing.
            case StoreState.IconsGoing:
            case StoreState.DollarsGoing:
            case StoreState.FreeIconsGoing:
                time += Time.deltaTime;
                flow = time / changingDuration;
                float f = 1 - ease_flow(EaseMode.CubicInOut, flow);
                // f only reaches 0 once eased flow hits 1, so each group shrinks over the full
                // changingDuration before the switch.
                if (f > 0)
                    SetScale(f);
                else if (!closing)
                {
                    if (State == StoreState.IconsGoing)
                    {
                        allFreeCoins.SetActiveRecursively(false);
                        allIconsGameObject.SetActiveRecursively(false);
                        allDollarsGameObject.SetActiveRecursively(true);
                        State = StoreState.DollarsComming;
                    }
                    else if (State == StoreState.DollarsGoing)
                    {
                        allDollarsGameObject.SetActiveRecursively(false);
                        allFreeCoins.SetActiveRecursively(freeCoinsComming);
                        allIconsGameObject.SetActiveRecursively(!freeCoinsComming);
                        if (freeCoinsComming)
                            State = StoreState.FreeIconsComming;
                        else
                            State = StoreState.IconsComming;
                    }
                    else if (State == StoreState.FreeIconsGoing)
                    {
                        allFreeCoins.SetActiveRecursively(true);
                        allDollarsGameObject.SetActiveRecursively(false);
                        allIconsGameObject.SetActiveRecursively(false);
                        State = StoreState.DollarsComming;
                    }
                }
                else
                    ContinueClosing();
                break;
            // Item purchase count-down. With a price of 400 and 0.3 of the 0.6 seconds elapsed,
            // the label shows 120 fewer coins. When flow reaches 1, the cost is applied to coins
            // and GameController and moneyAmount drops to 0, so later frames until Reached show
            // the final balance.
            case StoreState.Shopping:
                if (buying)
                {
                    time += Time.deltaTime;
                    flow = time / changingDuration;
                    int spent = (int) (moneyAmount * flow);
                    coinsNumber.text = "x " + (coins - spent);
                    if (flow >= 1)
                    {
                        coins -= moneyAmount;
                        moneyAmount = 0;
                        coinsNumber.text = "x " + coins;
                        GameController.Main.SetCoins(coins);
                        SetBadges();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Scales the group that belongs to the current State.
    /// </summary>
    private void SetScale (float f)
    {
        SetScale(f, State);
    }

    /// <summary>
    /// Sets the x and y scale of every button in the group named by state; negative values clamp to
    /// 0. States that name no group, such as Shopping and Purchasing, change nothing.
    /// </summary>
    void SetScale(float f, StoreState state)
    {
        if (f < 0)
            f = 0;
        if ((state == StoreState.IconsComming) || (state == StoreState.IconsGoing))
        {
            foreach (var t in iconTransforms)
            {
                t.localScale = new Vector3(f, f, 1);
            }
        }
        else if ((state == StoreState.DollarsGoing) || (state == StoreState.DollarsComming))
        {
            foreach (var t in dollarsTransforms)
            {
                t.localScale = new Vector3(f, f, 1);
            }
        }
        else if ((state == StoreState.FreeIconsComming) || (state == StoreState.FreeIconsGoing))
        {
            foreach (var t in freeIconsTransforms)
            {
                t.localScale = new Vector3(f, f, 1);
            }
        }
    }

    /// <summary>
    /// Returns the first idle CoinMover in array order, or null when every mover is active.
    /// </summary>
    CoinMover FirstAvailableCoin
    {
        get
        {
            foreach (var m in coinMovers)
            {
                if (!m.IsActive)
                    return m;
            }
            return null;
        }
    }

    /// <summary>
    /// Maps linear progress to eased progress; modes not listed return flow unchanged. Values above
    /// 1 are not clamped, and callers compare against 1 themselves.
    /// </summary>
    public float ease_flow(EaseMode ActionEase, float flow)
    {
        switch (ActionEase)
        {
            case EaseMode.CubicInOut:
                if (flow * 2f < 1)
                    return flow * flow * flow * 4;
                // Second half of CubicInOut, which simplifies to 4(flow - 1)^3 + 1. flow 0.25
                // gives 0.0625, 0.5 gives 0.5 and 0.75 gives 0.9375.
                return ((flow - 1) * (flow - 1) * (flow - 1) * 8 + 1) / 2 + 0.5f;
            case EaseMode.CubicIn:
                return flow * flow * flow;
            case EaseMode.CubicOut:
                return (flow - 1) * (flow - 1) * (flow - 1) + 1;
        }
        return flow;
    }

    /// <summary>
    /// Prepares the item buttons and starts the first transition. Each icon index is cast to
    /// InventoryItem, so icons, prices and line labels must follow the enum order. Scales start at
    /// 0 so IconsComming can grow them.
    /// </summary>
    void EndChanging()
    {
        UncashedPoints.text = string.Empty;
        for (int i = 0; i < iconTransforms.Length; i++ )
        {
            iconTransforms[i].localScale = new Vector3(0, 0, 1);
            // Items not yet available are blacked out, show "Not Available" and no price; BuyItem
            // also refuses them.
            if (GameController.Main.hud.inventory.GetItemVisible(((InventoryItem) i)))
            {
                firstlines[i].text = "BUY FOR";
                secondlines[i].text = string.Empty;
                prices[i].text = "x" + GetItemPrice((InventoryItem)i);
                coinsForPrice[i].Visible = true;
                extraIcons[i].SetColor(Color.white);
                icons[i].SetColor(Color.white);
            }
            else
            {
                firstlines[i].text = "Not";
                secondlines[i].text = "Available";
                prices[i].text = string.Empty;
                coinsForPrice[i].Visible = false;
                extraIcons[i].SetColor(Color.black);
                icons[i].SetColor(Color.black);
            }
        }

        allIconsGameObject.SetActiveRecursively(true);
        buyMoreCoins.SetActiveRecursively(true);
        // Item screen transitions take 0.35 seconds; BuyItem sets changingDuration to 0.6 for its
        // own count-down.
        changingDuration = 0.35f;
        time = 0;
        State = StoreState.IconsComming;
        // Update starts only now, so the first frame already sees IconsComming with time at 0.
        enabled = true;
    }

    /// <summary>
    /// Changes only the displayed balance field, not GameController's stored balance.
    /// </summary>
    public void AddToCoins(int n)
    {
        coins += n;
    }

    void Neon()
    {
    }

    StoreState lastState;

    /// <summary>
    /// Puts the store away. When it is showing, the current group shrinks first and closing makes
    /// Update call ContinueClosing afterwards. When it is hidden, the badges are refreshed and the
    /// closing move runs at once.
    /// </summary>
    public void GetReady()
    {
        if (enabled)
        {
            CloseTablet();
            SharedManager.SoundManager.PlaySFXSound(89);
            // lastState holds the last "Comming" state opened, so the matching "Going" state
            // shrinks the group that is on screen.
            switch (lastState)
            {
                case StoreState.IconsComming:
                    State = StoreState.IconsGoing;
                    break;
                case StoreState.DollarsComming:
                    State = StoreState.DollarsGoing;
                    break;
                case StoreState.FreeIconsComming:
                    State = StoreState.FreeIconsGoing;
                    break;
            }
            closing = true;
        }
        else
        {
            SetBadges();
            ContinueClosing();
        }
    }

    /// <summary>
    /// Shows one badge whose index is the number of affordable items minus one: the heart always
    /// counts, and other items count only if visible. With two affordable items, badgeNumbers[1] is
    /// shown; with none, all badges are hidden.
    /// </summary>
    private void SetBadges()
    {
        int badgeNumber = -1;
        int coins = GameController.Main.GetCoins();
        if (coins >= SettingsPrices.Main.HeartPrice)
            badgeNumber++;
        if (GameController.Main.hud.inventory.GetItemVisible(InventoryItem.Ice))
        {
            if (coins >= SettingsPrices.Main.IcePrice)
                badgeNumber++;
        }
        if (GameController.Main.hud.inventory.GetItemVisible(InventoryItem.Bomb))
        {
            if (coins >= SettingsPrices.Main.BombPrice)
                badgeNumber++;
        }
        if (GameController.Main.hud.inventory.GetItemVisible(InventoryItem.Wind))
        {
            if (coins >= SettingsPrices.Main.WindPrice)
                badgeNumber++;
        }
        if (GameController.Main.hud.inventory.GetItemVisible(InventoryItem.Color))
        {
            if (coins >= SettingsPrices.Main.ColorPrice)
                badgeNumber++;
        }
        for (int i = 0; i < badgeNumbers.Length; i++)
        {
            badgeNumbers[i].Visible = (i == badgeNumber);
        }
    }

    /// <summary>
    /// Parks the panel just below the screen, ready for ComeIn. It stops Update, zeroes the item
    /// icons and moves the neon sign to readyPos. A panel resting at neither x = 80 nor x = -80 is
    /// first snapped to (80, -1000) so it slides up into place.
    /// </summary>
    private void ContinueClosing()
    {
        if (!myGameObject.active)
        {
            myGameObject.SetActiveRecursively(true);
        }
        enabled = false;
        SetScale(0, StoreState.IconsComming);
        neonSprite.animator.MoveTo(readyPos, settings);
        if (Mathf.Abs(myTransform.position.x) != 80)
            myTransform.position = new Vector3(80, -1000, myTransform.position.z);
        if (SharedManager.Device.iPadDevice)        
            mySprite.animator.MovePosTo(new Vector3(80, -650, myTransform.position.z), settings);        
        else        
            mySprite.animator.MovePosTo(new Vector3(80, -600, myTransform.position.z), settings);
    }

    /// <summary>
    /// Drops the panel to y -1000 over 0.6 seconds; exitSetting calls Deactivate when the move
    /// ends.
    /// </summary>
    public void GoOut()
    {
        mySprite.animator.MovePosTo(new Vector3(80, -1000, myTransform.position.z), exitSetting);
    }

    /// <summary>
    /// Stops Update and deactivates the whole store object once GoOut's move ends; ContinueClosing
    /// reactivates it.
    /// </summary>
    private void Deactivate(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            enabled = false;
            myGameObject.SetActiveRecursively(false);
        }
    }

    bool unresponsible;

    public bool Unresponsible { get { return unresponsible; } }

    /// <summary>
    /// Only stores the flag; this class never reads it, and other code reads it through
    /// Unresponsible.
    /// </summary>
    public void UnResponsible(bool state)
    {
        unresponsible = state;
    }

    /// <summary>
    /// flow is progress from 0 to 1; time is seconds into the current animation; changingDuration
    /// is the length of a transition or item count-down.
    /// </summary>
    float flow, time, changingDuration;

    bool exchange;

    /// <summary>
    /// Interval timer for launching award coins, reset every 0.1 seconds.
    /// </summary>
    float cTime;

    /// <summary>
    /// False during the first 1.2 seconds of an award, when coins fly but the label does not count.
    /// </summary>
    bool actualPurchasing;

    int countingAmount;

    /// <summary>
    /// Balance shown on screen; it can lag behind GameController's stored balance while an award is
    /// counting up.
    /// </summary>
    int coins;
}
