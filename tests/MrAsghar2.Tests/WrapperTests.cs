// The game's wrappers on the booted game: the prize wheel (job 15), the main-menu ad (job 19), the
// coin shop's purchase rule (job 14: nothing without a paid store) and InAppPurchases.Buy through
// AndroidBridge and the store (job 20). The test lays out the menu objects and wires what the
// Inspector would.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MrAsghar2.FurtuneWheel;
using MrAsghar2.UI;
using Sky.FurtuneWheel;
using Sky.Tapsell;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Tests the prize wheel, the main-menu ad and the coin shop on a booted game. Each test builds
    /// and fills the components a scene would hold.
    /// </summary>
    public class WrapperTests : GameTest
    {
        // Gives every unset button, text, image, animator and object field of the component its own
        // object under the component, as the scene would.
        static T Fill<T>(T c) where T : Component
        {
            // Only public instance fields of the static type T are read, so a component passed
            // through a base-class variable gets only the base class's fields filled.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Fields that already hold a live Unity object are kept. Unity's equality makes a
                // destroyed object compare equal to null, so such a field gets a new object.
                if (f.GetValue(c) is Object o && o != null) continue;
                if (f.FieldType != typeof(GameObject) && f.FieldType != typeof(Button) && f.FieldType != typeof(Text)
                    && f.FieldType != typeof(Image) && f.FieldType != typeof(Animator)) continue;
                var go = new GameObject(f.Name);
                go.transform.SetParent(c.transform);
                // A GameObject field gets the new object itself; a Button, Text, Image or Animator
                // field gets a new component of that type on it.
                f.SetValue(c, f.FieldType == typeof(GameObject) ? go : go.AddComponent(f.FieldType));
            }
            return c;
        }

        // The main menu's HUD and chip counter, under the menu's UI context.
        static MainMenuUIContext MainMenu()
        {
            // The HUD and chip counter are made before the UI context, which is then expected to
            // hold these same two.
            var hud = Fill(Make<MainMenuHUDManager>("HUD"));
            var chips = Fill(Make<ChipUIManager>("Chips"));
            var ui = Make<MainMenuUIContext>("MainMenuUI");
            Assert.Same(hud, ui.mainMenuHUDManager);
            Assert.Same(chips, ui.chipUIManager);
            return ui;
        }

        [Fact]
        public void WheelSpendsAChipGrantsSavesAndShowsTheLandedPrizeAndRefusesASpinWithoutChips()
        {
            MrAsgharContext context = Boot();
            var props = context.playerPropertyService;
            MainMenuUIContext ui = MainMenu();
            Sprite small = new Sprite(), big = new Sprite(), apple = new Sprite(), donut = new Sprite(), cola = new Sprite(), screw = new Sprite();

            // The reward panel starts hidden, so the test can see a prize open it.
            var reward = Fill(Make<RewardPanelManager>("RewardPanel"));
            reward.panelObject.SetActive(false);
            var wheel = Make<FurtuneWheelController>("Wheel");
            var manager = Make<FurtuneWheelManager>("FurtuneWheel");
            manager.furtuneWheelController = wheel;
            manager.rewardPanelController = reward;
            // Each kind of item has one sprite, so a landed sector's picture can be matched to
            // what the reward panel shows.
            manager.fruitItems = new[] { new SectorFruitItem { type = FruitItem.Apple, itemSprite = apple } };
            manager.sweetyItems = new[] { new SectorSweetyItem { type = SweetyItem.Donut, itemSprite = donut } };
            manager.drinkItems = new[] { new SectorDrinkItem { type = DrinkItem.Cola, itemSprite = cola } };
            manager.weaponPartItems = new[] { new SectorWeaponPartItem { type = WeaponPartsItem.Screw, itemSprite = screw } };
            manager.weaponItems = new[] { new SectorWeaponItem { type = WeaponsItem.Axe } };
            manager.smallCoinSpr = small;
            manager.bigCoinSpr = big;
            // Filling adds the panel and the buttons the manager uses; the wheel panel starts
            // hidden until its open button is tapped.
            Fill(manager).furtuneWheelPanel.SetActive(false);

            // The wheel's sectors, clockwise, wired to the manager's events with what each grants.
            var sectors = new (UnityAction select, string key, int amount, Sprite sprite)[]
            {
                (manager.SelectCoinSectionOneEvent, "coin", 100, small), (manager.SelectFruitSectionEvent, "Apple", 1, apple),
                (manager.SelectCoinSectionTwoEvent, "coin", 250, small), (manager.SelectSweetySectionEvent, "Donut", 1, donut),
                (manager.SelectCoinSectionThreeEvent, "coin", 500, big), (manager.SelectDrinkSectionTwoEvent, "Cola", 1, cola),
                (manager.SelectWeaponPartSectionEvent, "Screw", 1, screw),
            };
            // Each sector's event records its index before calling the manager's handler, so the
            // test knows which sector the wheel landed on.
            var landed = new List<int>();
            wheel.sectorEvents = sectors.Select((s, i) =>
            {
                var e = new UnityEvent();
                e.AddListener(() => landed.Add(i));
                e.AddListener(s.select);
                return e;
            }).ToArray();
            StubHost.Frame();

            // The booted game starts with one chip, enough for exactly one spin.
            Assert.Equal(1, props.GetItValue("pChip"));
            Tap(manager.openFurtunePanelButton);
            Assert.True(manager.furtuneWheelPanel.activeSelf);
            Tap(manager.turnWheelButton);
            // The spin spends the chip at once. The counter text follows, and the close button
            // hides while the wheel turns.
            Assert.Equal(0, props.GetItValue("pChip"));
            Assert.Equal("0", ui.chipUIManager.currentChipCountText.text);
            Assert.False(manager.closeFurtunePanelButton.gameObject.activeSelf);
            Assert.True(StubHost.RunUntil(() => landed.Count > 0, 10f));

            // Single requires exactly one landing. Coins start at 500, so a landing on the
            // 250-coin sector, for example, expects 750 both in memory and in the save; any item
            // sector expects 1.
            var prize = sectors[landed.Single()];
            int before = prize.key == "coin" ? 500 : 0;
            Assert.Equal(before + prize.amount, props.GetItValue(prize.key));
            var save = new SaveLoadService();
            Assert.Equal(before + prize.amount, save.LoadProperty(prize.key, -1));
            Assert.Equal(0, save.LoadProperty("pChip", -1));
            Assert.True(reward.panelObject.activeSelf);
            Assert.Same(prize.sprite, reward.itemImage.sprite);
            Assert.Equal(prize.amount.ToString(), reward.countText.text);
            Assert.Contains("Open", reward.anim.triggers);
            Assert.True(manager.closeFurtunePanelButton.gameObject.activeSelf);

            // A second spin with no chips left must do nothing: no landing in 5 s, the chip count
            // stays 0 and the close button stays shown.
            Tap(manager.turnWheelButton);
            StubHost.Run(5f);
            Assert.Single(landed);
            Assert.Equal(0, props.GetItValue("pChip"));
            Assert.True(manager.closeFurtunePanelButton.gameObject.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void MainMenuAdButtonAppearsOnceTheAdIsAvailableAndAWatchedAdPaysItsCoins()
        {
            Boot();
            var hud = Make<MainHUDController>("MainHUD");
            hud.coinText = Make<Text>("Coins", hud.transform);
            var ads = Make<MainMenuAdController>("MainMenuAd");
            ads.mainMenuAdButton = Make<Button>("AdButton", ads.transform);
            ads.mainMenuAdButton.gameObject.SetActive(false);
            // The zone's reward of 50 gold is what a watched ad adds to the coins.
            var zone = new TapsellAdManager.AdZone
            {
                name = "MainMenuAd", zoneId = "main-menu-zone",
                reward = new RewardOption { rewardType = RewardType.Gold, rewardAmount = 50 },
            };
            // The zone's events go to the ad controller: availability shows its button, and the
            // end of the ad pays out.
            zone.onAdAvailable.AddListener(ads.OnMainMenuAdAvailable);
            zone.onAdEnd.AddListener(ads.OnMainMenuAdEnd);
            TapsellAdManager.instance.zones = new[] { zone };
            // Coins are read before the ad, so the checks hold whatever the starting amount is.
            int coins = PlayerPropertyManager.coinAmount;

            // The ad button starts hidden and must appear within 2 s, once the ad manager reports
            // the zone's ad as available.
            Assert.True(StubHost.RunUntil(() => ads.mainMenuAdButton.gameObject.activeSelf, 2f));
            Tap(ads.mainMenuAdButton);
            Assert.Equal(coins + 50, PlayerPropertyManager.coinAmount);
            Assert.Equal((coins + 50).ToString(), hud.coinText.text);
            // The ad is spent: a second tap before a new request shows nothing and pays nothing.
            Tap(ads.mainMenuAdButton);
            Assert.Equal(coins + 50, PlayerPropertyManager.coinAmount);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void CoinPackGrantsNothingWhileTheStoreAnswersUnpaidAndGrantsAndSavesWhenPaid()
        {
            MrAsgharContext context = Boot();
            MainMenuUIContext ui = MainMenu();
            var shop = Fill(Make<CoinShopController>("CoinShop"));
            StubHost.Frame();
            var save = new SaveLoadService();

            // The store answers unpaid by default, so this tap leaves the 500 coins unchanged in
            // memory and in the save. The last Android call must still be a purchase request for
            // product_0.
            Tap(shop.verySmallCoinPackButton);
            Assert.Equal(500, context.playerPropertyService.GetItValue("coin"));
            Assert.Equal(500, save.LoadProperty("coin", -1));
            Assert.Contains("OpenActivityForPurchase(product_0", AndroidJavaObject.calls.Last());

            // The store's paid flag is static, so it is reset in finally, and a failing tap cannot
            // leave it set for the other tests.
            AndroidStore.paid = true;
            try { Tap(shop.verySmallCoinPackButton); }
            finally { AndroidStore.paid = false; }
            // A paid purchase of this pack adds 1000 coins: 500 becomes 1500 in memory, in the
            // save and on the HUD.
            Assert.Equal(1500, context.playerPropertyService.GetItValue("coin"));
            Assert.Equal(1500, save.LoadProperty("coin", -1));
            Assert.Equal("1500", ui.mainMenuHUDManager.coinText.text);
            Assert.Empty(StubHost.exceptions);
        }
    }
}
