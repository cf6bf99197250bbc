/*
 * Runs a three-slot in-game market that rolls offers from weighted product tables, saves them,
 * sells them for coin and grants them free after a rewarded video. Start gives first-run tickets,
 * wires the UI buttons, sums each category's weights, hides the video buttons and queues ad
 * checks. It then either rerolls the offers by consuming a change-products ticket or reloads the
 * saved ones. RefreshMarket picks a category by the manager's weights and then a product by its
 * own weight, storing each slot's product, count and cost in fields that the buy and ad-end
 * handlers later read. Ticket counts live in the player property service and are written to the
 * save service after each change, while ad readiness arrives through the OnXAdAvailable callbacks,
 * which retry on a timer.
 */
using MrAsghar2.UI;
using Sky.Tapsell;
using Sky.Audio;
using OpenFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.BlackMarket
{
    /// <summary>
    /// One entry in a product table: its weight within its category, its price and the range of
    /// units an offer may hold. The name is also the player property key that a purchase or free
    /// reward adds units to, so it must match that stock key.
    /// </summary>
    [System.Serializable]
    public class BlackMarketProduct
    {
        public string name;
        public Sprite sprite;

        /// <summary>
        /// Weight for the per-category roulette in RefreshMarket; a table's weights are summed
        /// before drawing, so they need not add up to 1.
        /// </summary>
        [Range(0, 1)] [Space(8)]
        public float chance;
        public int cost;

        /// <summary>
        /// With perUnit set, an offer costs cost times the rolled count (cost 5 and count 3 give
        /// 15); otherwise cost is a flat price whatever the count.
        /// </summary>
        [Space(8)]
        public bool perUnit = true;
        /// <summary>
        /// Inclusive bounds for the rolled unit count; RefreshMarket adds 1 to maxCount because the
        /// integer Random.Range excludes its upper bound, so the defaults give 1 or 2.
        /// </summary>
        [Space(8)]
        public int minCount = 1;
        public int maxCount = 2;
    }

    /// <summary>
    /// Groups production times and caps for the free coin, the three free product slots and the
    /// product refresh tickets, as plain integer defaults.
    /// </summary>
    public class BlackMarketSettings
    {
        public int freeCoinTicketProduceTime    = 60;

        public int freeProductTicketTime_One    = 180;
        public int freeProductTicketTime_Two    = 180;
        public int freeProductTicketTime_Three  = 180;

        public int changeProductsTicketTime     = 90;


        public int freeCoinMaxTicket            = 1;

        public int freeProductMaxTicket_One     = 1;
        public int freeProductMaxTicket_Two     = 1;
        public int freeProductMaxTicket_Three   = 1;
    }

    /// <summary>
    /// Awake casts the service context to MrAsgharContext and reads its services directly, so it
    /// must run inside that kind of context.
    /// </summary>
    public class BlackMarketManager : MonoService
    {
        public BlackMarketUI marketUI { get; private set; }

        /// <summary>
        /// Category tables. A saved slot stores an index into one of these, so reordering or
        /// shrinking a table changes which product a saved offer loads and can push a saved index
        /// out of range.
        /// </summary>
        public BlackMarketProduct[] sweetyProducts;
        public BlackMarketProduct[] fruitProducts;
        public BlackMarketProduct[] drinkProducts;
        public BlackMarketProduct[] toolProducts;
        /// <summary>
        /// The single coin offer, saved as type code 4 with no table index.
        /// </summary>
        public BlackMarketProduct coinProduct;

        /// <summary>
        /// Category weights, drawn over their sum rather than over 1: with these defaults the sum
        /// is 0.9, so coin covers [0, 0.1), sweets [0.1, 0.4), drinks [0.4, 0.65), fruit [0.65,
        /// 0.8) and tools [0.8, 0.9].
        /// </summary>
        [Header("--   Products   --")]
        [Space(4)]
        [Space(8)]
        public float sweetyChance = .3f;
        [Space(4)]
        public float fruitChance = .15f;
        [Space(4)]
        public float drinkChance = .25f;
        [Space(4)]
        public float toolChance = .1f;
        [Space(4)]
        public float coinChance = .1f;

        /// <summary>
        /// Ticket flags: true while the player holds at least one free coin or free product ticket
        /// for that slot. A video button is shown only when its ticket flag is set and an ad is
        /// ready.
        /// </summary>
        [HideInInspector]
        public bool freeCoinTicketAvailable;

        [HideInInspector]
        public bool productVideoTicketAvailableOne;
        [HideInInspector]
        public bool productVideoTicketAvailableTwo;
        [HideInInspector]
        public bool productVideoTicketAvailableThree;

        /// <summary>
        /// Set when the ad manager reports a video ready for that placement, and cleared after a
        /// completed view.
        /// </summary>
        [HideInInspector]
        public bool freeCoinVideoAvailable;

        [HideInInspector]
        public bool productVideoAvailableOne;
        [HideInInspector]
        public bool productVideoAvailableTwo;
        [HideInInspector]
        public bool productVideoAvailableThree;

        /// <summary>
        /// Taken from the context in Awake; Start and every handler use them, so Awake must run
        /// first.
        /// </summary>
        MrAsgharContext asgharContext;
        SaveLoadService saveLoadService;
        PlayerPropertyService propertyService;

        /// <summary>
        /// Sum of each table's weights, computed once in Start. RefreshMarket copies them before
        /// each refresh so removals during one refresh leave these totals unchanged.
        /// </summary>
        float totalDrinksChance;
        float totalSweetiesChance;
        float totalFruitChance;
        float totalToolsChance;

        /// <summary>
        /// Current offer per slot. The buy and ad-end handlers grant selectedProductX.name with
        /// productCountX and charge productCostX, so RefreshMarket or LoadMarket must set these
        /// before any purchase.
        /// </summary>
        BlackMarketProduct selectedProductOne;
        BlackMarketProduct selectedProductTwo;
        BlackMarketProduct selectedProductThree;

        int productCostOne = 0;
        int productCostTwo = 0;
        int productCostThree = 0;

        int productCountOne = 0;
        int productCountTwo = 0;
        int productCountThree = 0;

        /// <summary>
        /// Set at the end of Start only when a BlackMarketUI was found; the buy handlers return at
        /// once until then.
        /// </summary>
        bool inited;

        /// <summary>
        /// Per-placement retry state: true means the next "no ad" answer retries after 1 second. It
        /// then turns false, so later retries wait 8 seconds, until an ad is reported available
        /// again.
        /// </summary>
        bool instantElseCheck_coin = true;
        bool instantElseCheck_p1 = true;
        bool instantElseCheck_p2 = true;
        bool instantElseCheck_p3 = true;

        public bool Inited { get { return inited; } }

        void Awake()
        {
            // If the context is not a MrAsgharContext the cast yields null and the next line
            // throws a NullReferenceException.
            asgharContext = context as MrAsgharContext;
            saveLoadService = asgharContext.saveLoadService;
            propertyService = asgharContext.playerPropertyService;

            // Registering in Awake gives the tickets agent a reference to this manager before this
            // object's Start runs.
            asgharContext.gameService.blackMarketTicketsAgent.RegisterMarketManager(this);
        }

        void Start()
        {
            // With no BlackMarketUI in the scene the whole setup is skipped, leaving inited false
            // and the weight totals at zero.
            marketUI = FindObjectOfType<BlackMarketUI>();
            if (marketUI)
            {
                // First-run grant: one of each ticket is set in memory and in the save, and the
                // firstTicket flag keeps this from repeating on later launches.
                if (!saveLoadService.LoadProperty("firstTicket", false))
                {
                    propertyService.SetItValue("changeProductsTicket", 1);
                    propertyService.SetItValue("freeCoinTicket", 1);
                    propertyService.SetItValue("freeProductTicketOne", 1);
                    propertyService.SetItValue("freeProductTicketTwo", 1);
                    propertyService.SetItValue("freeProductTicketThree", 1);
                    saveLoadService.SaveProperty("changeProductsTicket", 1);
                    saveLoadService.SaveProperty("freeCoinTicket", 1);
                    saveLoadService.SaveProperty("freeProductTicketOne", 1);
                    saveLoadService.SaveProperty("freeProductTicketTwo", 1);
                    saveLoadService.SaveProperty("freeProductTicketThree", 1);

                    saveLoadService.SaveProperty("firstTicket", true);
                }

                // Each button is wired only if it is assigned in the UI, so missing buttons are
                // tolerated.
                if (marketUI.buyProductBtn_1)
                    marketUI.buyProductBtn_1.onClick.AddListener(BuyProductOne);
                if (marketUI.buyProductBtn_2)
                    marketUI.buyProductBtn_2.onClick.AddListener(BuyProductTwo);
                if (marketUI.buyProductBtn_3)
                    marketUI.buyProductBtn_3.onClick.AddListener(BuyProductThree);

                if (marketUI.freeCoinVideoBtn)
                    marketUI.freeCoinVideoBtn.onClick.AddListener(WatchFreeCoinVideo);
                if (marketUI.videoProductBtn_1)
                    marketUI.videoProductBtn_1.onClick.AddListener(WatchProductOneVideo);
                if (marketUI.videoProductBtn_2)
                    marketUI.videoProductBtn_2.onClick.AddListener(WatchProductTwoVideo);
                if (marketUI.videoProductBtn_3)
                    marketUI.videoProductBtn_3.onClick.AddListener(WatchProductThreeVideo);


                // RefreshMarket's per-category draws range over these totals, so they must be
                // summed before any refresh, including the one a few lines below.
                for (int i = fruitProducts.Length - 1; i >= 0; i--)
                    totalFruitChance += fruitProducts[i].chance;
                for (int i = drinkProducts.Length - 1; i >= 0; i--)
                    totalDrinksChance += drinkProducts[i].chance;
                for (int i = sweetyProducts.Length - 1; i >= 0; i--)
                    totalSweetiesChance += sweetyProducts[i].chance;
                for (int i = toolProducts.Length - 1; i >= 0; i--)
                    totalToolsChance += toolProducts[i].chance;

                // Opening the menu may reroll the market through OnOpenMenu and clears the
                // notification.
                marketUI.OnMenuOpen = OnOpenMenu;

                //Check for existance of free coin ticket
                if (propertyService.GetItValue("freeCoinTicket", 0) > 0)
                    freeCoinTicketAvailable = true;
                // The button stays hidden until OnFreeCoinAdAvailable confirms both a ready ad and
                // a held ticket; the three product video buttons below follow the same rule.
                marketUI.SetActiveFreeCoinVideoBtn(false);


                //Check for existance of Free Product ticket
                if (propertyService.GetItValue("freeProductTicketOne", 0) > 0)
                    productVideoTicketAvailableOne = true;
                marketUI.SetActiveVideoProductOne(false);


                if (propertyService.GetItValue("freeProductTicketTwo", 0) > 0)
                    productVideoTicketAvailableTwo = true;
                marketUI.SetActiveVideoProductTwo(false);


                if (propertyService.GetItValue("freeProductTicketThree", 0) > 0)
                    productVideoTicketAvailableThree = true;
                marketUI.SetActiveVideoProductThree(false);


                // Queues an availability check for all four placements; the answers come back
                // through the OnXAdAvailable callbacks, which may retry.
                CheckAllVideosAvailability();

                //Check for existance of refresh market ticket
                if (propertyService.TryConsumeItValue("changeProductsTicket", 1))
                {
                    // A refresh ticket was consumed: reroll all three slots, save the remaining
                    // ticket count, show the notification and mark the market unseen, so the
                    // notification persists until the menu is opened.
                    RefreshMarket();

                    saveLoadService.SaveProperty("changeProductsTicket", propertyService.GetItValue("changeProductsTicket", 0));

                    marketUI.ActiveNotifObject(true);
                    saveLoadService.SaveProperty("blackMarketChecked", false);
                }
                else
                {
                    // No reroll: each buy button is restored from its saved buy ticket, which a
                    // purchase sets to 0 and RefreshMarket sets to 1.
                    if (propertyService.GetItValue("buyProductTicketOne", 0) > 0)
                        marketUI.SetActiveBuyProductOne(true);
                    else
                        marketUI.SetActiveBuyProductOne(false);

                    if (propertyService.GetItValue("buyProductTicketTwo", 0) > 0)
                        marketUI.SetActiveBuyProductTwo(true);
                    else
                        marketUI.SetActiveBuyProductTwo(false);

                    if (propertyService.GetItValue("buyProductTicketThree", 0) > 0)
                        marketUI.SetActiveBuyProductThree(true);
                    else
                        marketUI.SetActiveBuyProductThree(false);


                    // Reloads the saved offers; a slot with no saved record keeps a null
                    // selectedProduct and its UI is not set.
                    LoadMarket();

                    // The notification stays on until OnOpenMenu records that the market was seen.
                    if (!saveLoadService.LoadProperty("blackMarketChecked", false))
                        marketUI.ActiveNotifObject(true);
                    else
                        marketUI.ActiveNotifObject(false);
                }


                inited = true;
            }
        }

        /// <summary>
        /// Saves one slot as type code, table index and unit count under pName. Cost is not stored;
        /// LoadMarket recomputes it from the product's current cost.
        /// </summary>
        void SaveMarketData(string pName, int type, int num, int count)
        {
            var pData = new BlackMarketData(type, num, count);
            saveLoadService.SaveBlackMarketData(pName, pData);
        }

        /// <summary>
        /// Rebuilds each slot from its saved record: type codes 0 sweets, 1 fruit, 2 drinks, 3
        /// tools and 4 coin select the table, and productNum indexes into it. The same pData is
        /// reused for all three reads through ref.
        /// </summary>
        void LoadMarket()
        {
            var pData = new BlackMarketData(0, 0, 0);
            if (saveLoadService.TryLoadBlackMarketData("productOne", ref pData))
            {
                if (pData.productType == 0)
                    selectedProductOne = sweetyProducts[pData.productNum];
                else if (pData.productType == 1)
                    selectedProductOne = fruitProducts[pData.productNum];
                else if (pData.productType == 2)
                    selectedProductOne = drinkProducts[pData.productNum];
                else if (pData.productType == 3)
                    selectedProductOne = toolProducts[pData.productNum];
                else if (pData.productType == 4)
                    selectedProductOne = coinProduct;


                productCountOne = pData.productCount;
                // Cost comes from the current product settings, not the save; for example a saved
                // count of 3 on a perUnit product costing 4 gives 12.
                productCostOne = selectedProductOne.perUnit ? productCountOne * selectedProductOne.cost : selectedProductOne.cost;

                marketUI.SetProductOne(selectedProductOne.sprite, productCountOne.ToString(), productCostOne.ToString());
            }
            if (saveLoadService.TryLoadBlackMarketData("productTwo", ref pData))
            {
                if (pData.productType == 0)
                    selectedProductTwo = sweetyProducts[pData.productNum];
                else if (pData.productType == 1)
                    selectedProductTwo = fruitProducts[pData.productNum];
                else if (pData.productType == 2)
                    selectedProductTwo = drinkProducts[pData.productNum];
                else if (pData.productType == 3)
                    selectedProductTwo = toolProducts[pData.productNum];
                else if (pData.productType == 4)
                    selectedProductTwo = coinProduct;

                productCountTwo = pData.productCount;
                productCostTwo = selectedProductTwo.perUnit ? productCountTwo * selectedProductTwo.cost : selectedProductTwo.cost;

                marketUI.SetProductTwo(selectedProductTwo.sprite, productCountTwo.ToString(), productCostTwo.ToString());
            }
            if (saveLoadService.TryLoadBlackMarketData("productThree", ref pData))
            {
                if (pData.productType == 0)
                    selectedProductThree = sweetyProducts[pData.productNum];
                else if (pData.productType == 1)
                    selectedProductThree = fruitProducts[pData.productNum];
                else if (pData.productType == 2)
                    selectedProductThree = drinkProducts[pData.productNum];
                else if (pData.productType == 3)
                    selectedProductThree = toolProducts[pData.productNum];
                else if (pData.productType == 4)
                    selectedProductThree = coinProduct;

                productCountThree = pData.productCount;
                productCostThree = selectedProductThree.perUnit ? productCountThree * selectedProductThree.cost : selectedProductThree.cost;

                marketUI.SetProductThree(selectedProductThree.sprite, productCountThree.ToString(), productCostThree.ToString());
            }
        }

        /// <summary>
        /// Called through marketUI.OnMenuOpen. If a change-products ticket is held, one is spent to
        /// reroll the market and the new count is saved; opening always marks the market seen and
        /// hides the notification.
        /// </summary>
        void OnOpenMenu()
        {
            //Check for existance of refresh market ticket
            if (propertyService.TryConsumeItValue("changeProductsTicket", 1))
            {
                RefreshMarket();

                saveLoadService.SaveProperty("changeProductsTicket", propertyService.GetItValue("changeProductsTicket", 0));
            }

            saveLoadService.SaveProperty("blackMarketChecked", true);
            marketUI.ActiveNotifObject(false);
        }

        /// <summary>
        /// Rolls slot three, then two, then one. Each roll picks a category over the summed
        /// category weights, then a product within it. Within one refresh a picked table entry is
        /// removed from a working copy, so the same sweet, drink, fruit or tool can't fill two
        /// slots, while the coin offer may repeat.
        /// </summary>
        public void RefreshMarket()
        {
            float randomNum = 0;

            BlackMarketProduct pProduct = new BlackMarketProduct();
            int productType = 0;
            int pProductNum = 0;

            // Working copies: entries are removed from these lists, never from the serialized
            // arrays.
            List<BlackMarketProduct> leftSweetyProducts = new List<BlackMarketProduct>(sweetyProducts);
            List<BlackMarketProduct> leftDrinkProducts = new List<BlackMarketProduct>(drinkProducts);
            List<BlackMarketProduct> leftFruitProducts = new List<BlackMarketProduct>(fruitProducts);
            List<BlackMarketProduct> leftToolProducts = new List<BlackMarketProduct>(toolProducts);

            // These local totals shrink as entries are taken, so later draws in this refresh range
            // only over what remains.
            float tempDrinkTotalChance = totalDrinksChance;
            float tempSweetyTotalChance = totalSweetiesChance;
            float tempFruitTotalChance = totalFruitChance;
            float tempToolTotalChance = totalToolsChance;

            for (int i = 2; i >= 0; i--)
            {
                // Unity's float Random.Range can return its maximum, which is why the tool band
                // below ends with <= instead of <. With the default weights a roll of 0.5 lands in
                // [0.4, 0.65) and picks a drink.
                randomNum = Random.Range(0f, coinChance + sweetyChance + drinkChance + fruitChance + toolChance);

                // The type codes set here must match LoadMarket: drinks are tested before fruit
                // but carry code 2, against fruit's 1.
                if (randomNum >= 0 && randomNum < coinChance)
                {
                    pProduct = coinProduct;
                    // Coin leaves pProductNum at its previous value; LoadMarket ignores the index
                    // for type 4.
                    productType = 4;
                }
                else if (randomNum >= coinChance && randomNum < (coinChance + sweetyChance))
                {
                    pProduct = GetSweetyProduct(ref leftSweetyProducts, ref tempSweetyTotalChance, ref pProductNum);
                    productType = 0;
                }
                else if (randomNum >= (coinChance + sweetyChance) && randomNum < (coinChance + sweetyChance + drinkChance))
                {
                    pProduct = GetDrinkProduct(ref leftDrinkProducts, ref tempDrinkTotalChance, ref pProductNum);
                    productType = 2;
                }
                else if (randomNum >= (coinChance + sweetyChance + drinkChance) && randomNum < (coinChance + sweetyChance + drinkChance + fruitChance))
                {
                    pProduct = GetFruitProduct(ref leftFruitProducts, ref tempFruitTotalChance, ref pProductNum);
                    productType = 1;
                }
                else if (randomNum >= (coinChance + sweetyChance + drinkChance + fruitChance) && randomNum <= (coinChance + sweetyChance + drinkChance + fruitChance + toolChance))
                {
                    pProduct = GetToolProduct(ref leftToolProducts, ref tempToolTotalChance, ref pProductNum);
                    productType = 3;
                }


                // Adding 1 makes maxCount reachable, since the integer overload excludes its upper
                // bound.
                int pCount = Random.Range(pProduct.minCount, pProduct.maxCount + 1);
                int pCost = 0;
                // For example cost 3 with a rolled count of 2 gives 6 when perUnit, or 3
                // otherwise.
                if (pProduct.perUnit)
                    pCost = pCount * pProduct.cost;
                else
                    pCost = pProduct.cost;


                // i maps to slot Three, Two and One; each slot's UI, fields and save record are
                // updated together.
                if (i == 2)
                {
                    marketUI.SetProductThree(pProduct.sprite, pCount.ToString(), pCost.ToString());

                    selectedProductThree = pProduct;
                    productCostThree = pCost;
                    productCountThree = pCount;


                    SaveMarketData("productThree", productType, pProductNum, pCount);
                }
                else if (i == 1)
                {
                    marketUI.SetProductTwo(pProduct.sprite, pCount.ToString(), pCost.ToString());

                    selectedProductTwo = pProduct;
                    productCostTwo = pCost;
                    productCountTwo = pCount;


                    SaveMarketData("productTwo", productType, pProductNum, pCount);
                }
                else if (i == 0)
                {
                    marketUI.SetProductOne(pProduct.sprite, pCount.ToString(), pCost.ToString());

                    selectedProductOne = pProduct;
                    productCostOne = pCost;
                    productCountOne = pCount;


                    SaveMarketData("productOne", productType, pProductNum, pCount);
                }
            }


            // A refresh re-enables all three purchases and saves one buy ticket per slot, which
            // Start reads to restore the buttons when it does not reroll.
            marketUI.SetActiveBuyProductOne(true);
            marketUI.SetActiveBuyProductTwo(true);
            marketUI.SetActiveBuyProductThree(true);

            propertyService.SetItValue("buyProductTicketOne", 1);
            propertyService.SetItValue("buyProductTicketTwo", 1);
            propertyService.SetItValue("buyProductTicketThree", 1);

            saveLoadService.SaveProperty("buyProductTicketOne", 1);
            saveLoadService.SaveProperty("buyProductTicketTwo", 1);
            saveLoadService.SaveProperty("buyProductTicketThree", 1);
        }

        /// <summary>
        /// Weighted pick: walks the list adding up weights and returns the entry whose band [acc,
        /// acc + chance) holds the roll. For weights 0.2, 0.5 and 0.3 and a roll of 0.6, entry 0
        /// covers [0, 0.2) and entry 1 covers [0.2, 0.7), so entry 1 is returned and removed, and
        /// 0.5 is taken off the total. Returns null when no band holds the roll, as with an empty
        /// list.
        /// </summary>
        BlackMarketProduct GetSweetyProduct(ref List<BlackMarketProduct> sweeties, ref float totalChance, ref int num)
        {
            float randomNum = Random.Range(0f, totalChance);
            float chanceAcumulator = 0;

            for (int i = 0; i <= sweeties.Count - 1; i++)
            {
                if (randomNum >= chanceAcumulator && randomNum < (chanceAcumulator + sweeties[i].chance))
                {
                    var pProduct = sweeties[i];
                    // The position comes from the full array, not the shrinking list, so the saved
                    // index stays valid for LoadMarket.
                    num = System.Array.IndexOf(sweetyProducts, pProduct);

                    totalChance = totalChance - sweeties[i].chance;
                    sweeties.RemoveAt(i);

                    return pProduct;
                }

                chanceAcumulator += sweeties[i].chance;
            }

            return null;
        }

        /// <summary>
        /// The same weighted pick and removal as GetSweetyProduct, over drinks, with num indexing
        /// drinkProducts.
        /// </summary>
        BlackMarketProduct GetDrinkProduct(ref List<BlackMarketProduct> drinks, ref float totalChance, ref int num)
        {
            float randomNum = Random.Range(0f, totalChance);
            float chanceAcumulator = 0;

            for (int i = 0; i <= drinks.Count - 1; i++)
            {
                if (randomNum >= chanceAcumulator && randomNum < (chanceAcumulator + drinks[i].chance))
                {
                    var pProduct = drinks[i];
                    num = System.Array.IndexOf(drinkProducts, pProduct);

                    totalChance = totalChance - drinks[i].chance;
                    drinks.RemoveAt(i);

                    return pProduct;
                }

                chanceAcumulator += drinks[i].chance;
            }

            return null;
        }

        /// <summary>
        /// The same weighted pick and removal as GetSweetyProduct, over fruit, with num indexing
        /// fruitProducts.
        /// </summary>
        BlackMarketProduct GetFruitProduct(ref List<BlackMarketProduct> fruits, ref float totalChance, ref int num)
        {
            float randomNum = Random.Range(0f, totalChance);
            float chanceAcumulator = 0;

            for (int i = 0; i <= fruits.Count - 1; i++)
            {
                if (randomNum >= chanceAcumulator && randomNum < (chanceAcumulator + fruits[i].chance))
                {
                    var pProduct = fruits[i];
                    num = System.Array.IndexOf(fruitProducts, pProduct);

                    totalChance = totalChance - fruits[i].chance;
                    fruits.RemoveAt(i);

                    return pProduct;
                }

                chanceAcumulator += fruits[i].chance;
            }

            return null;
        }

        /// <summary>
        /// The same weighted pick and removal as GetSweetyProduct, over tools, with num indexing
        /// toolProducts.
        /// </summary>
        BlackMarketProduct GetToolProduct(ref List<BlackMarketProduct> tools, ref float totalChance, ref int num)
        {
            float randomNum = Random.Range(0f, totalChance);
            float chanceAcumulator = 0;

            for (int i = 0; i <= tools.Count - 1; i++)
            {
                if (randomNum >= chanceAcumulator && randomNum < (chanceAcumulator + tools[i].chance))
                {
                    var pProduct = tools[i];
                    num = System.Array.IndexOf(toolProducts, pProduct);

                    totalChance = totalChance - tools[i].chance;
                    tools.RemoveAt(i);

                    return pProduct;
                }

                chanceAcumulator += tools[i].chance;
            }

            return null;
        }

        /// <summary>
        /// Charges productCostOne coins when TryConsumeItValue succeeds. It then spends slot one's
        /// buy ticket, adds the offer's units under the product name, saves both and hides the buy
        /// button. Otherwise it plays a sound and opens the no-coin message.
        /// </summary>
        void BuyProductOne()
        {
            if (inited == false)
                return;

            if (propertyService.TryConsumeItValue("coin", productCostOne)) //Check for existance of sufficient coin for purchasing
            {
                AudioContext2D.Instance.PlaySFX("RareUI", 1);

                // The ticket is saved as 0 outright, so on the next launch Start keeps the button
                // hidden until a refresh.
                propertyService.TryConsumeItValue("buyProductTicketOne", 1);
                saveLoadService.SaveProperty("buyProductTicketOne", 0);

                // The product name is the property key for the player's stock of that product.
                propertyService.AddItValue(selectedProductOne.name, productCountOne);
                saveLoadService.SaveProperty(selectedProductOne.name, propertyService.GetItValue(selectedProductOne.name, 0));

                marketUI.SetActiveBuyProductOne(false);
            }
            else
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }
        /// <summary>
        /// The same purchase flow as BuyProductOne, for slot two.
        /// </summary>
        void BuyProductTwo()
        {
            if (inited == false)
                return;

            if (propertyService.TryConsumeItValue("coin", productCostTwo)) //Check for existance of sufficient coin for purchasing
            {
                AudioContext2D.Instance.PlaySFX("RareUI", 1);

                propertyService.TryConsumeItValue("buyProductTicketTwo", 1);
                saveLoadService.SaveProperty("buyProductTicketTwo", 0);

                propertyService.AddItValue(selectedProductTwo.name, productCountTwo);
                saveLoadService.SaveProperty(selectedProductTwo.name, propertyService.GetItValue(selectedProductTwo.name, 0));

                marketUI.SetActiveBuyProductTwo(false);
            }
            else
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }
        /// <summary>
        /// The same purchase flow as BuyProductOne, for slot three.
        /// </summary>
        void BuyProductThree()
        {
            if (inited == false)
                return;

            
            if (propertyService.TryConsumeItValue("coin", productCostThree)) //Check for existance of sufficient coin for purchasing
            {
                AudioContext2D.Instance.PlaySFX("RareUI", 1);

                propertyService.TryConsumeItValue("buyProductTicketThree", 1);
                saveLoadService.SaveProperty("buyProductTicketThree", 0);

                propertyService.AddItValue(selectedProductThree.name, productCountThree);
                saveLoadService.SaveProperty(selectedProductThree.name, propertyService.GetItValue(selectedProductThree.name, 0));

                marketUI.SetActiveBuyProductThree(false);
            }
            else
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }


        /// <summary>
        /// Queues availability checks for the coin placement and the three product placements.
        /// </summary>
        void CheckAllVideosAvailability()
        {
            CheckFreeCoinVideoAvailability();

            CheckProductOneVideoAvailability();
            CheckProductTwoVideoAvailability();
            CheckProductThreeVideoAvailability();
        }

        //Free Coin Ads
        void CheckFreeCoinVideoAvailability()
        {
            // Also the target of the delayed retries in OnFreeCoinAdAvailable. Invoke calls it by
            // name, so renaming it stops those retries without any compile error.
            TapsellAdManager.AddToCheckAvailabilityQueue("FreeCoin");
        }
        public void WatchFreeCoinVideo()
        {
            // A press does nothing when no ad manager instance exists.
            if (TapsellAdManager.instance != null)
                TapsellAdManager.ShowAd("FreeCoin");
        }
        /// <summary>
        /// Hides the button first, then shows it only if an ad is ready and a free coin ticket is
        /// held. When no ad is ready it checks again: 4 seconds after an error, otherwise 1 second
        /// after the first miss and 8 seconds after later misses.
        /// </summary>
        public void OnFreeCoinAdAvailable(bool available, bool error)
        {
            marketUI.SetActiveFreeCoinVideoBtn(false);

            if (available)
            {
                instantElseCheck_coin = true;
                freeCoinVideoAvailable = true;

                if (freeCoinTicketAvailable)
                    marketUI.SetActiveFreeCoinVideoBtn(true);
            }
            else
            {
                if (error)
                    Invoke("CheckFreeCoinVideoAvailability", 4f);
                else
                {
                    if (instantElseCheck_coin)
                    {
                        Invoke("CheckFreeCoinVideoAvailability", 1f);
                        instantElseCheck_coin = false;
                    }
                    else
                        Invoke("CheckFreeCoinVideoAvailability", 8f);
                }
            }
        }
        /// <summary>
        /// Only a completed view pays: rewardAmount coins are added and saved, and the HUD coin
        /// count is refreshed if a main menu is present. The button is hidden whether or not the
        /// view completed, and it reappears only after another availability callback while a ticket
        /// is held.
        /// </summary>
        public void OnFreeCoinAdEnd(bool complete, bool rewarded, RewardOption rOption)
        {
            if (complete)
            {
                propertyService.AddItValue("coin", (int)rOption.rewardAmount);
                saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin", 0));

                if (MainMenuUIContext.instance)
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();


                propertyService.TryConsumeItValue("freeCoinTicket", 1);

                saveLoadService.SaveProperty("freeCoinTicket", propertyService.GetItValue("freeCoinTicket", 0));

                // The flag clears only at zero, so a player holding several tickets can still use
                // the button.
                if (propertyService.GetItValue("freeCoinTicket", 0) <= 0)
                    freeCoinTicketAvailable = false;


                freeCoinVideoAvailable = false;

                marketUI.ShowTakeGiftMessage();
            }

            marketUI.SetActiveFreeCoinVideoBtn(false);
        }
        
        //Product Ads
        //ProductOne
        void CheckProductOneVideoAvailability()
        {
            // Target of the named Invoke retries in OnProductOneAdAvailable; renaming it stops
            // them.
            TapsellAdManager.AddToCheckAvailabilityQueue("FreeProductOne");
        }
        public void WatchProductOneVideo()
        {
            if (TapsellAdManager.instance != null)
                TapsellAdManager.ShowAd("FreeProductOne");
        }
        /// <summary>
        /// The same hide, show and retry logic as OnFreeCoinAdAvailable, for slot one.
        /// </summary>
        public void OnProductOneAdAvailable(bool available, bool error)
        {
            marketUI.SetActiveVideoProductOne(false);

            if (available)
            {
                instantElseCheck_p1 = true;
                productVideoAvailableOne = true;

                if (productVideoTicketAvailableOne)
                    marketUI.SetActiveVideoProductOne(true);
            }
            else
            {
                if (error)
                    Invoke("CheckProductOneVideoAvailability", 4f);
                else
                {
                    if (instantElseCheck_p1)
                    {
                        Invoke("CheckProductOneVideoAvailability", 1f);
                        instantElseCheck_p1 = false;
                    }
                    else
                        Invoke("CheckProductOneVideoAvailability", 8f);
                }
            }
        }
        /// <summary>
        /// A completed view grants slot one's current offer, productCountOne units of
        /// selectedProductOne, for free without touching the slot's buy ticket, then spends and
        /// saves one free product ticket.
        /// </summary>
        public void OnProductOneAdEnd(bool complete, bool rewarded, RewardOption rOption)
        {
            if (complete)
            {
                propertyService.AddItValue(selectedProductOne.name, productCountOne);
                saveLoadService.SaveProperty(selectedProductOne.name, propertyService.GetItValue(selectedProductOne.name, 0));

                propertyService.TryConsumeItValue("freeProductTicketOne", 1);
                saveLoadService.SaveProperty("freeProductTicketOne", propertyService.GetItValue("freeProductTicketOne", 0));

                // The flag clears only when no free product tickets remain for this slot.
                if (propertyService.GetItValue("freeProductTicketOne", 0) <= 0)
                    productVideoTicketAvailableOne = false;


                productVideoAvailableOne = false;

                marketUI.ShowTakeGiftMessage();
            }

            marketUI.SetActiveVideoProductOne(false);
        }

        //ProductTwo
        void CheckProductTwoVideoAvailability()
        {
            TapsellAdManager.AddToCheckAvailabilityQueue("FreeProductTwo");
        }
        public void WatchProductTwoVideo()
        {
            if (TapsellAdManager.instance != null)
                TapsellAdManager.ShowAd("FreeProductTwo");
        }
        /// <summary>
        /// The same hide, show and retry logic as OnFreeCoinAdAvailable, for slot two.
        /// </summary>
        public void OnProductTwoAdAvailable(bool available, bool error)
        {
            marketUI.SetActiveVideoProductTwo(false);

            if (available)
            {
                instantElseCheck_p2 = true;
                productVideoAvailableTwo = true;

                if (productVideoTicketAvailableTwo)
                    marketUI.SetActiveVideoProductTwo(true);
            }
            else
            {
                if (error)
                    Invoke("CheckProductTwoVideoAvailability", 4f);
                else
                {
                    if (instantElseCheck_p2)
                    {
                        Invoke("CheckProductTwoVideoAvailability", 1f);
                        instantElseCheck_p2 = false;
                    }
                    else
                        Invoke("CheckProductTwoVideoAvailability", 8f);
                }
            }
        }
        /// <summary>
        /// Same grant as OnProductOneAdEnd, for slot two's current offer and its free product
        /// ticket.
        /// </summary>
        public void OnProductTwoAdEnd(bool complete, bool rewarded, RewardOption rOption)
        {
            if (complete)
            {
                propertyService.AddItValue(selectedProductTwo.name, productCountTwo);
                saveLoadService.SaveProperty(selectedProductTwo.name, propertyService.GetItValue(selectedProductTwo.name, 0));

                propertyService.TryConsumeItValue("freeProductTicketTwo", 1);
                saveLoadService.SaveProperty("freeProductTicketTwo", propertyService.GetItValue("freeProductTicketTwo", 0));

                if (propertyService.GetItValue("freeProductTicketTwo", 0) <= 0)
                    productVideoTicketAvailableTwo = false;


                productVideoAvailableTwo = false;

                marketUI.ShowTakeGiftMessage();
            }

            marketUI.SetActiveVideoProductTwo(false);
        }

        //ProductThree
        void CheckProductThreeVideoAvailability()
        {
            TapsellAdManager.AddToCheckAvailabilityQueue("FreeProductThree");
        }
        public void WatchProductThreeVideo()
        {
            if(TapsellAdManager.instance != null)
                TapsellAdManager.ShowAd("FreeProductThree");
        }
        /// <summary>
        /// The same hide, show and retry logic as OnFreeCoinAdAvailable, for slot three.
        /// </summary>
        public void OnProductThreeAdAvailable(bool available, bool error)
        {
            marketUI.SetActiveVideoProductThree(false);

            if (available)
            {
                instantElseCheck_p3 = true;
                productVideoAvailableThree = true;

                if (productVideoTicketAvailableThree)
                    marketUI.SetActiveVideoProductThree(true);
            }
            else
            {
                if (error)
                    Invoke("CheckProductThreeVideoAvailability", 4f);
                else
                {
                    if (instantElseCheck_p3)
                    {
                        Invoke("CheckProductThreeVideoAvailability", 1f);
                        instantElseCheck_p3 = false;
                    }
                    else
                        Invoke("CheckProductThreeVideoAvailability", 8f);
                }
            }
        }
        /// <summary>
        /// Same grant as OnProductOneAdEnd, for slot three's current offer and its free product
        /// ticket.
        /// </summary>
        public void OnProductThreeAdEnd(bool complete, bool rewarded, RewardOption rOption)
        {
            if (complete)
            {
                propertyService.AddItValue(selectedProductThree.name, productCountThree);
                saveLoadService.SaveProperty(selectedProductThree.name, propertyService.GetItValue(selectedProductThree.name, 0));


                propertyService.TryConsumeItValue("freeProductTicketThree", 1);
                saveLoadService.SaveProperty("freeProductTicketThree", propertyService.GetItValue("freeProductTicketThree", 0));

                if (propertyService.GetItValue("freeProductTicketThree", 0) <= 0)
                    productVideoTicketAvailableThree = false;


                productVideoAvailableThree = false;

                marketUI.ShowTakeGiftMessage();
            }

            marketUI.SetActiveVideoProductThree(false);
        }
    }
}
