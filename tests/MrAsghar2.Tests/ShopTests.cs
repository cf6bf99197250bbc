// Jobs 9, 13 (fuel), 14 (chance packs) and 16 on the booted game: the radio mission, the fuel menu,
// the chance pack and the black market in sce_NewGameMap over sce_Minigame, loaded as the game loads
// them on the way back to the map. The builder lays out what the two scenes hold and wires the
// Inspector's listeners (the ad zones' events); the test taps as a player would.
using System.Linq;
using Minigame;
using MrAsghar2.BlackMarket;
using MrAsghar2.SpriteItem;
using MrAsghar2.UI;
using MrAsghar2.WeaponSystem;
using Sky.Tapsell;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Each test seeds saved values, boots, and loads both scenes. It then checks the UI,
    /// PlayerPropertyService and the save files after each tap.
    /// </summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// The same SaveLoadService both seeds values before Boot and reads afterwards what the
        /// game has written.
        /// </summary>
        readonly SaveLoadService save;
        MrAsgharContext context;
        MainMenuUIContext ui;
        FuelBuyMenuController fuelMenu;
        ChancyPackMenuController packs;
        BlackMarketUI market;
        /// <summary>
        /// Offers() compares sprites by their names, while Drawn compares them by reference.
        /// </summary>
        readonly Sprite coin = new Sprite { name = "coin" }, apple = new Sprite { name = "Apple" }, axe = new Sprite { name = "Axe" };

        public ShopTests() { save = new SaveLoadService(); }   // after the base has set the save folder

        /// <summary>
        /// This reads through the current context, so after a reload it follows the new boot.
        /// </summary>
        PlayerPropertyService props { get { return context.playerPropertyService; } }

        /// <summary>Boots a returning player with the given saved values and loads sce_Minigame with
        /// sce_NewGameMap beside it.</summary>
        void LoadMap(float fuel, params (string name, int value)[] saved)
        {
            // Every seed is written before Start, so the boot and the map scene read these values
            // as a returning player's.
            PlayerPrefs.SetInt("dastani_01_completed", 1);
            save.SaveProperty("firstMapStoryDialog", false);
            save.SaveProperty("FST", true);
            save.SaveProperty("fuel", fuel);
            foreach (var (name, value) in saved) save.SaveProperty(name, value);
            Start();
        }

        /// <summary>Starts the game and loads the map over the drive, as the game does on the way back to the map.</summary>
        void Start()
        {
            // The scenes are registered as builders, and each builder runs when its scene is
            // loaded.
            StubHost.RegisterScene("sce_Minigame", DriveScene);
            StubHost.RegisterScene("sce_NewGameMap", MapScene);
            context = Boot();
            context.sceneManagerService.LoadSceneSingle("sce_Minigame");
            context.sceneManagerService.LoadSceneAdditive("sce_NewGameMap");
            // One second of frames lets both scene loads finish, and MainMenuUIContext.instance is
            // read only after that.
            StubHost.Run(1f);
            ui = MainMenuUIContext.instance;
        }

        // sce_NewGameMap: the map's canvas under MainMenuUIContext: HUD, chips, message box, coin shop
        // with its chance pack, the radio, the fuel menu and the black market, whose ad zone the boot
        // scene's TapsellAdManager holds.
        void MapScene()
        {
            // The canvas is built inactive and turned on at the end, so its components start with
            // every field set here already in place.
            var canvas = Make<Transform>("MapCanvas", null, false);
            Lay(Make<MainMenuHUDManager>("HUD", canvas));
            Lay(Make<ChipUIManager>("Chips", canvas));
            var box = Lay(Make<MessageBox>("MessageBox", canvas));
            (box.noCoinFaText, box.noFuelFaText) = ("no coin", "no fuel");
            packs = Make<ChancyPackMenuController>("ChancyPack", canvas);
            (packs.coinSpr, packs.drinks, packs.sweeties, packs.lowValueWeaponParts, packs.highValueWeaponParts) = (coin, new DrinkSprite[0], new SweetySprite[0], new WeaponPartSprite[0], new WeaponPartSprite[0]);
            (packs.fruits, packs.weapons) = (new[] { new FruitSprite { type = FruitItem.Apple, itemSprite = apple } }, new[] { new WeaponSprite { type = WeaponsItem.Axe, itemSprite = axe } });
            (packs.drinksChance, packs.sweetiesChance, packs.lowValueWeaponPartsChance, packs.highValueWeaponPartsChance) = (0f, 0f, 0f, 0f);
            // The coin shop holds the chance pack controller, which is laid out as its own panel.
            Lay(Make<CoinShopController>("CoinShop", canvas)).chancyPackController = Lay(packs);

            var radio = Make<RadioMissionsManager>("Radio", canvas);
            radio.radioUI = Lay(Make<RadioUIController>("RadioUI", canvas));
            // The single radio mission points to scene 9, which is later loaded as sce_level_09.
            radio.radioMissions = new[] { new RadioMission { sceneNumber = 9, missionDescription = "the radio calls" } };
            fuelMenu = Lay(Make<FuelBuyMenuController>("FuelMenu", canvas));
            // A buy costs 100 coins. The test shows 500 falling to 400 while fuel rises from 10 to
            // 760, so one buy adds 750.
            fuelMenu.cost = 100;

            market = Lay(Make<BlackMarketUI>("BlackMarketUI", canvas));
            var manager = Make<BlackMarketManager>("BlackMarket", canvas);
            // There are three sweets at chance 1 and cost 300 with perUnit false. Every other kind
            // is empty with zero chance, so every offer is a sweet whose price does not grow with
            // its count.
            manager.sweetyProducts = new[] { "Donut", "Cooky", "Pirashky" }.Select(n => new BlackMarketProduct { name = n, sprite = new Sprite { name = n }, chance = 1f, cost = 300, perUnit = false }).ToArray();
            manager.fruitProducts = manager.drinkProducts = manager.toolProducts = new BlackMarketProduct[0];
            (manager.coinChance, manager.fruitChance, manager.drinkChance, manager.toolChance) = (0f, 0f, 0f, 0f);
            // The zone's listeners are wired here as the Inspector wires them. The ad's end then
            // reaches the manager and pays 150 gold.
            var zone = new TapsellAdManager.AdZone { name = "FreeCoin", zoneId = "free-coin", reward = new RewardOption { rewardType = RewardType.Gold, rewardAmount = 150 } };
            zone.onAdAvailable.AddListener(manager.OnFreeCoinAdAvailable);
            zone.onAdEnd.AddListener(manager.OnFreeCoinAdEnd);
            TapsellAdManager.instance.zones = new[] { zone };

            Make<MainMenuUIContext>("MainMenuUI", canvas);
            canvas.gameObject.SetActive(true);
        }

        [Fact]
        public void RadioMissionNeedsFuelWhichTheFuelMenuSellsForCoinsThenTakesEnergyAndFuelAndLoadsTheMission()
        {
            // The player has 10 fuel, 2 energy, 500 coins and one radio mission waiting.
            LoadMap(10f, ("coin", 500), ("energy", 2), ("radioMission", 1));
            RadioUIController radioUI = ui.radioUIController;
            Assert.True(radioUI.openButton.interactable);
            Assert.Equal(("2", "20", "500", "the radio calls"), (radioUI.requirEnergyText.text, radioUI.requirFuelText.text, radioUI.coinRewardText.text, radioUI.descriptionText.text));
            Tap(radioUI.openButton);
            Assert.True(radioUI.radioPanel.activeSelf);

            // Short of fuel, the start takes nothing. Energy, fuel and the mission count stay the
            // same, and the no-fuel box opens.
            Tap(radioUI.startMissionButton);          // 10 of the 20 fuel it needs
            Assert.Equal("no fuel", ui.messageBox.messageText.text);
            Assert.Equal((2, 10f, 1), (props.GetItValue("energy"), props.GetFatValue("fuel", 0f), props.GetItValue("radioMission")));
            Tap(ui.messageBox.confirmButtom);         // the box sends the player to the fuel menu
            Assert.True(fuelMenu.panel.activeSelf && !ui.messageBox.messageboxObject.activeSelf);
            Tap(fuelMenu.buyBtn);
            // Both the live value and the save file already hold the new coin and fuel values.
            Assert.Equal((400, 760f), (props.GetItValue("coin"), props.GetFatValue("fuel", 0f)));
            Assert.Equal((400, 760f), (save.LoadProperty("coin", -1), save.LoadProperty("fuel", -1f)));
            Assert.False(fuelMenu.panel.activeSelf);

            Tap(radioUI.startMissionButton);
            // This start takes both energy points and 20 fuel and uses up the radio mission, and
            // it saves all three.
            Assert.Equal((0, 740f, 0), (props.GetItValue("energy"), props.GetFatValue("fuel", 0f), props.GetItValue("radioMission")));
            Assert.Equal((0, 0, 740f), (save.LoadProperty("energy", -1), save.LoadProperty("radioMission", -1), save.LoadProperty("fuel", -1f)));
            Assert.True(StubHost.RunUntil(() => SceneManager.GetActiveScene().name == "sce_level_09", 5f));
            RadioMissionAgent agent = context.gameService.radioMissionAgent;
            // The agent holds the started mission: index 0 pays 500 coins, 50 fuel and one chance
            // pack.
            Assert.Equal((0, 500, 50, 1), (agent.currentMissionIndex, agent.coinReward, agent.fuelReward, agent.chancePackReward));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void AChancePackGrantsItsFiveDrawsCoinsFruitAndAWeaponAndSavesThem()
        {
            LoadMap(1500f, ("coin", 500), ("chancePack", 1));
            // The weapon chance is set after loading, so the seed below can draw the axe.
            packs.weaponsChance = 0.2f;
            Assert.Equal("1", packs.availablePackCounterText.text);
            // This is UnityEngine.Random. Seed 4 fixes the five draws that the asserts below
            // depend on.
            Random.InitState(4);                      // a draw of coins, apples and the axe
            Tap(packs.openButton);
            Image[] gifts = { packs.giftImage1, packs.giftImage2, packs.giftImage3, packs.giftImage4, packs.giftImage5 };
            Text[] counts = { packs.giftCountText1, packs.giftCountText2, packs.giftCountText3, packs.giftCountText4, packs.giftCountText5 };
            // Drawn adds up the count texts of every slot that shows that sprite, so a kind drawn
            // twice is counted in full.
            int Drawn(Sprite kind) { return Enumerable.Range(0, 5).Where(i => gifts[i].sprite == kind).Sum(i => int.Parse(counts[i].text)); }
            Assert.True(Drawn(coin) > 0 && Drawn(apple) > 0 && gifts.Any(g => g.sprite == axe));
            Assert.Equal((500 + Drawn(coin), Drawn(apple)), (props.GetItValue("coin"), props.GetItValue("Apple")));
            // Coins and apples are added to what was held, and the one pack is used up.
            Assert.Equal((500 + Drawn(coin), Drawn(apple), 0), (save.LoadProperty("coin", -1), save.LoadProperty("Apple", -1), save.LoadProperty("chancePack", -1)));
            Assert.True(packs.panelObject.activeSelf);
            Assert.False(packs.openButton.interactable);
            Weapon[] weapons = new WeaponsManager().weapons;
            // The unlocked axe is read from the saved weapon status, not from the live manager.
            save.LoadWeaponsStatus(ref weapons);      // as the next start reads them
            Assert.Equal(new[] { "Axe" }, weapons.Where(w => w.unlocked && !w.defaultWeapon).Select(w => w.enName));
            // The panel stays open until it closes on its own within 5.1 seconds.
            StubHost.Run(5.1f);
            Assert.False(packs.panelObject.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void BlackMarketRefreshesWithATicketSellsAnOfferOncePaysAFreeCoinAdAndKeepsItsOffersOverAReload()
        {
            // The seed is set before loading, because the start spends the ticket and draws the
            // offers.
            Random.InitState(1);
            LoadMap(1500f, ("coin", 500));
            string[] Offers()
            {
                return new[] { (market.productImageOne, market.productCountTextOne, market.buyProductText_1), (market.productImageTwo, market.productCountTextTwo, market.buyProductText_2),
                    (market.productImageThree, market.productCountTextThree, market.buyProductText_3) }.Select(o => o.Item1.sprite.name + " " + o.Item2.text + " " + o.Item3.text).ToArray();
            }
            string[] offers = Offers();                // the first ticket drew three offers
            Assert.Equal(3, offers.Distinct().Count());
            // Here $ is the regex end of text, so each offer ends with a count of 1 or 2 and then
            // a price of 300, whatever the count.
            Assert.All(offers, o => Assert.Matches(" [12] 300$", o));   // one or two of each, at most its max
            Assert.Contains(offers, o => o.EndsWith(" 2 300"));
            // The start spent the only ticket, so it is saved as 0 and the notice shows.
            Assert.Equal(0, save.LoadProperty("changeProductsTicket", -1));
            Assert.True(market.notifObject.activeSelf);
            // Opening without a ticket only hides the notice and keeps the three offers.
            Tap(market.openPanelBtn);                  // no ticket left: the offers stay
            Assert.True(market.panelObject.activeSelf && !market.notifObject.activeSelf);
            Assert.Equal(offers, Offers());

            (string bought, int count) = (market.productImageOne.sprite.name, int.Parse(market.productCountTextOne.text));
            Tap(market.buyProductBtn_1);
            Tap(market.buyProductBtn_1);               // once only: the second tap buys nothing
            // One buy takes 300 of the 500 coins and adds the offer's whole count of that sweet,
            // in memory and on disk.
            Assert.Equal((200, 200, count, count), (props.GetItValue("coin"), save.LoadProperty("coin", -1), props.GetItValue(bought), save.LoadProperty(bought, -1)));
            Assert.False(market.buyProductBtn_1.interactable);
            Tap(market.buyProductBtn_2);               // 300 coins of 200: the no-coin box, nothing spent
            Assert.Equal(("no coin", 200), (ui.messageBox.messageText.text, props.GetItValue("coin")));
            // Confirming the no-coin box leads on to the coin shop, which is closed here before
            // the ad.
            Tap(ui.messageBox.confirmButtom);
            Tap(ui.coinShopController.closePanelButton);

            Assert.True(market.freeCoinVideoBtn.interactable);
            Tap(market.freeCoinVideoBtn);              // the ad plays to its end and pays 150
            // The ad pays 150, bringing coins from 200 to 350, and uses the free-coin ticket.
            Assert.Equal((350, 350, 0), (props.GetItValue("coin"), save.LoadProperty("coin", -1), save.LoadProperty("freeCoinTicket", -1)));
            Assert.False(market.freeCoinVideoBtn.interactable);
            Assert.True(ui.messageBox.messageboxObject.activeSelf);
            Tap(ui.messageBox.confirmButtom);          // the gift notice only closes
            Assert.False(ui.messageBox.messageboxObject.activeSelf || ui.coinShopController.shopPanel.activeSelf);

            StubHost.Reset();
            // After the reload, the same offers come back, the bought first offer stays disabled,
            // and the ad button stays off with no ticket.
            Start();
            Assert.Equal(offers, Offers());
            Assert.Equal((false, true, true), (market.buyProductBtn_1.interactable, market.buyProductBtn_2.interactable, market.buyProductBtn_3.interactable));
            Assert.False(market.freeCoinVideoBtn.interactable);
            Assert.Equal(350, props.GetItValue("coin"));
            Assert.Empty(StubHost.exceptions);
        }
    }
}
