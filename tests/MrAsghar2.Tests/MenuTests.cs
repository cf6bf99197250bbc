// Jobs 4, 10, 11 and 12 and the short-of-coins rule: the title screen, the weapon shop, the car shop
// and the character menus on the booted game, from their buttons to what a second start reads back.
// The builders lay out what sce_MainMenu, sce_Minigame and sce_NewGameMap hold and wire the
// Inspector's listeners; the scenes load as the game loads them; the test taps as a player would.
using System.Linq;
using System.Collections.Generic;
using Minigame;
using MrAsghar2.CarShop;
using MrAsghar2.Character;
using MrAsghar2.UI;
using MrAsghar2.WeaponSystem;
using Sky.Audio;
using SytaVel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Boots the game to the title screen or on to the map, then plays the menus through taps,
    /// checking coins, items and settings in the context's services and through a separate
    /// SaveLoadService. Tests seed saved values before the boot. BootToTitle registers builders for
    /// the three scenes, and BootToMap presses play and waits for the map scene. Most shop tests
    /// then call StubHost.Reset and Boot again to check what a second start reads back. The
    /// builders add button listeners in code and leave each canvas inactive until all its fields
    /// are set. Dispose restores the static volumes and destroys the last title screen.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// This instance is used only to seed values before a boot and read them back afterwards,
        /// apart from the context's own service.
        /// </summary>
        readonly SaveLoadService save;
        /// <summary>
        /// Set each time sce_MainMenu loads, through the registered builder. After a return to the
        /// title it refers to the newer build.
        /// </summary>
        FirstMenuController title;

        public MenuTests() { save = new SaveLoadService(); }

        // The volumes live in statics across scenes and the phone's event outlives a scene: put
        // them back and let the title go, for the tests that follow.
        public override void Dispose()
        {
            // The title test leaves music at 0.5 after toggling it back on, so all three volumes
            // are set back to 1.
            AudioContext2D.Instance.SetMusicVolume(1f);
            AudioContext2D.Instance.SetSFXVolume(1f);
            AudioContext2D.Instance.SetDialogVolume(1f);
            // The title is destroyed here, before base.Dispose runs.
            if (title != null) Object.DestroyImmediate(title.gameObject);
            base.Dispose();
        }

        // A scroll-snap rect whose content's children are its pages, with its next and previous buttons.
        static ScrollSnapRect Snap(Transform parent, out Transform pages)
        {
            // Pages added under content, in order, are what next and prev step through. The shop
            // tests count their taps on next from the first page.
            var scroll = Make<ScrollRect>("Scroll", parent);
            scroll.content = (RectTransform)(pages = Make<Transform>("Pages", scroll.transform));
            var snap = scroll.gameObject.AddComponent<ScrollSnapRect>();
            snap.nextButton = Make<Button>("Next", parent);
            snap.prevButton = Make<Button>("Prev", parent);
            return snap;
        }

        // sce_MainMenu: the title screen; its play button is wired to StartGame, its phone to OpenPhone.
        static FirstMenuController Title()
        {
            // The canvas is switched on only after every field below is set.
            var canvas = Make<Transform>("TitleCanvas", null, false);
            var menu = Lay(Make<FirstMenuController>("FirstMenu", canvas));
            Button play = Make<Button>("Play", canvas), phone = Make<Button>("Phone", canvas);
            // buttons[0] is play and buttons[1] the phone; the tests tap them by these indices.
            play.onClick.AddListener(menu.StartGame);
            phone.onClick.AddListener(menu.OpenPhone);
            menu.uiImageElements = new[] { Make<Image>("Logo", canvas) };
            menu.buttons = new[] { play, phone };
            canvas.gameObject.SetActive(true);
            return menu;
        }

        // sce_NewGameMap: the map's canvas under MainMenuUIContext: HUD, chip counter, message box,
        // coin shop, the character menu with its upgrade, weapon and appearance tabs, and the car shop.
        static void MapScene()
        {
            var canvas = Make<Transform>("MapCanvas", null, false);
            var hud = Lay(Make<MainMenuHUDManager>("HUD", canvas));
            Lay(Make<ChipUIManager>("Chips", canvas));
            var box = Make<MessageBox>("MessageBox", canvas);
            box.messageboxObject = Make<Transform>("Box", box.transform, false).gameObject;
            // "no coin" is the text the short-of-coins test expects to see in the box.
            Lay(box, box.messageboxObject.transform).noCoinFaText = "no coin";
            Lay(Make<CoinShopController>("CoinShop", canvas));

            var menu = Make<CharacterMenuController>("CharacterMenu", canvas);
            // The menu uses the HUD's own button, so a tap on the HUD's character button opens
            // this menu.
            menu.characterMenuBtn = hud.characterMenuButton;
            menu.characterMenuPanel = Make<Transform>("CharacterPanel", menu.transform, false).gameObject;
            Transform panel = menu.characterMenuPanel.transform;
            var upgrade = menu.chUpgradeMenu = Make<CharacterUpgradeMenu>("UpgradeTab", panel, false);
            menu.upgradeMenuPanel = upgrade.gameObject;
            Lay(upgrade).listMenu = Make<ItemListMenu>("ItemList", canvas);
            ItemListMenu list = upgrade.listMenu;
            list.menuPanel = Make<Transform>("ListPanel", list.transform, false).gameObject;
            var item = Make<ItemButton>("ItemButton", list.menuPanel.transform);
            // One Button serves as both the item's myBtn and the list's itemButton. The upgrade
            // test taps the first child of the list's buttonContainer.
            list.itemButton = item.myBtn = item.gameObject.AddComponent<Button>();
            list.itemButtonRect = (RectTransform)Lay(item).transform;
            Lay(list, list.menuPanel.transform);

            var weapons = menu.weaponMenu = Make<WeaponShopController>("WeaponTab", panel, false);
            menu.weaponMenuPanel = weapons.gameObject;
            weapons.scrollSnapRect = Snap(weapons.transform, out Transform weaponPages);
            // Only the pipe is the default. Every weapon lists the same three parts, which the
            // weapon test seeds at one of each.
            WeaponMenuEntity Weapon(WeaponsItem type, int buyPrice, int craftPrice = 0, bool realMoney = false)
            {
                var e = Make<WeaponMenuEntity>(type.ToString(), weaponPages);
                (e.myType, e.defaultWeapon, e.buyPrice, e.craftPrice, e.realMoneyBuy) = (type, type == WeaponsItem.NormalPipe, buyPrice, craftPrice, realMoney);
                (e.constituentPart1, e.constituentPart2, e.constituentPart3) = (WeaponPartsItem.Screw, WeaponPartsItem.Nail, WeaponPartsItem.Wire);
                return e;
            }
            // Page order is pipe, axe (300 to buy, 150 to craft), bat (400, 100), then the shotgun
            // for real money. Each tap on next moves one page in this order.
            weapons.weaponEntities = new[] { Weapon(WeaponsItem.NormalPipe, 0), Weapon(WeaponsItem.Axe, 300, 150),
                Weapon(WeaponsItem.Bat, 400, 100), Weapon(WeaponsItem.BrokenShotgun, 9000, 0, true) };
            Lay(weapons);

            var looks = menu.appreanceMenu = Make<AppearanceMenuController>("AppearanceTab", panel, false);
            menu.appearanceMenuPanel = looks.gameObject;
            // Normal is the default. Survivor is for Asghar and the other two for Hooshangi, and
            // each texture address ends in the type's name.
            looks.appearances = new[] { AppearanceType.Normal, AppearanceType.Tanakora, AppearanceType.Survivor }.Select(type =>
            {
                var look = Lay(Make<AppearanceEntity>(type.ToString(), looks.transform));
                (look.myType, look.isDefault, look.textureResourceAddress) = (type, type == AppearanceType.Normal, "AppearanceTexture/Hooshi/" + type);
                look.forCharacter = type == AppearanceType.Survivor ? CharacterModel.Asghar : CharacterModel.Hooshangi;
                return look;
            }).ToArray();
            Lay(menu, panel);

            var cars = Make<CarShopUIController>("CarShop", canvas);
            cars.carShopPanel = Make<Transform>("CarShopPanel", cars.transform, false).gameObject;
            cars.scrollSnapRect = Snap(cars.carShopPanel.transform, out Transform carPages);
            // The Peykan is free, the Samand and the Benz cost 300, and the Camaro costs 90000 and
            // is bought for real money. Every car repairs for 50 and upgrades to levels 2 through
            // 6 for 100 to 500.
            cars.carEntities = new[] { (CarType.Peykan, 0), (CarType.Samand, 300), (CarType.Benz, 300), (CarType.Camaro, 90000) }.Select(c =>
            {
                var e = Make<CarShopEntity>(c.Item1.ToString(), carPages);
                (e.type, e.buyPrice, e.buyRealMoney, e.repairPrice) = (c.Item1, c.Item2, c.Item1 == CarType.Camaro, 50);
                (e.upgradeCost_lvl2, e.upgradeCost_lvl3, e.upgradeCost_lvl4, e.upgradeCost_lvl5, e.upgradeCost_lvl6) = (100, 200, 300, 400, 500);
                return e;
            }).ToArray();
            Lay(cars, cars.carShopPanel.transform);
            // The car test finds this button by its name.
            Make<Button>("CarShopButton", canvas).onClick.AddListener(cars.OpenPanel);

            // The UI context is added last, once every panel on the canvas exists.
            Make<MainMenuUIContext>("MainMenuUI", canvas);
            canvas.gameObject.SetActive(true);
        }

        /// <summary>Boots a player past the first story, the first map dialog and the upgrade tutorial
        /// to the title screen, with the scenes registered and the boot scene's store items.</summary>
        MrAsgharContext BootToTitle()
        {
            PlayerPrefs.SetInt("dastani_01_completed", 1);
            save.SaveProperty("firstMapStoryDialog", false);
            save.SaveProperty("upgradeTutorial", false);
            // The lambda stores each new title in the field whenever the scene loads.
            StubHost.RegisterScene("sce_MainMenu", () => title = Title());
            StubHost.RegisterScene("sce_Minigame", DriveScene);
            StubHost.RegisterScene("sce_NewGameMap", MapScene);
            MrAsgharContext context = Boot();
            StubHost.Run(3f);   // the title fades in and its buttons wake
            return context;
        }

        /// <summary>Presses play on the title screen and waits for the map over the drive.</summary>
        MrAsgharContext BootToMap()
        {
            MrAsgharContext context = BootToTitle();
            Tap(title.buttons[0]);
            // Play loads the drive and then the map; this waits up to 5 seconds for the map scene,
            // then 0.2 seconds more.
            Assert.True(StubHost.RunUntil(() => SceneManager.GetSceneByName("sce_NewGameMap") != null, 5f));
            StubHost.Run(0.2f);
            return context;
        }

        [Fact]
        public void TitleSavesAndAppliesItsSwitchesStartsTheDriveAndMapAndCreditsAPhoneGiftOnce()
        {
            PlayerPropertyService props = BootToTitle().playerPropertyService;
            // Both taps set both volumes to 0, show both off icons and save both switches as off.
            Tap(title.soundButton);
            Tap(title.musicButton);
            Assert.Equal((0f, 0f), (AudioContext2D.sfxVolume, AudioContext2D.musicVolume));
            Assert.True(title.soundOffIconObj.activeSelf && title.musicOffIconObj.activeSelf);
            Assert.False(save.LoadProperty("soundIsOn", true) || save.LoadProperty("musicIsOn", true));
            Tap(title.buttons[1]);       // the phone: the plug-in reports a gift of coins
            Phone.Collected(-1, 250);
            // The 250 gift is added to the starting coins, giving 750.
            Assert.Equal(750, props.GetItValue("coin"));

            var loaded = new List<string>();
            // Each entry records the scene name and its load mode.
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name + " " + mode);
            Tap(title.buttons[0]);
            Assert.True(StubHost.RunUntil(() => loaded.Count == 2, 5f));
            Assert.Equal(new[] { "sce_Minigame Single", "sce_NewGameMap Additive" }, loaded);
            StubHost.Frame();
            // The HUD's back button returns to the title, which is the third load.
            Tap(MainMenuUIContext.instance.mainMenuHUDManager.backToFirstMenuBtn);
            Assert.True(StubHost.RunUntil(() => loaded.Count == 3, 5f));
            StubHost.Run(1f);
            Assert.True(title.soundOffIconObj.activeSelf && title.musicOffIconObj.activeSelf);   // read back on the second visit
            Assert.Equal(0f, AudioContext2D.Instance.musicSource.volume);
            Phone.Collected(-1, 100);
            // 750 + 100 = 850, not 950: the gift counts once even though the title screen has been
            // built twice. The saved value matches the one in memory.
            Assert.Equal(850, props.GetItValue("coin"));
            Assert.Equal(850, save.LoadProperty("coin", 0));
            Tap(title.soundButton);
            Tap(title.musicButton);
            // Switched back on, sound returns to 1 and music to 0.5.
            Assert.Equal((1f, 0.5f), (AudioContext2D.sfxVolume, AudioContext2D.musicVolume));
            Assert.True(save.LoadProperty("soundIsOn", false) && save.LoadProperty("musicIsOn", false));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void WeaponShopBuysWithCoinsCraftsFromThreePartsAndAnUnpaidPurchaseGivesNothing()
        {
            // One of each part is seeded, enough for one craft.
            foreach (string part in new[] { "Screw", "Nail", "Wire" }) save.SaveProperty(part, 1);
            MrAsgharContext context = BootToMap();
            var ui = MainMenuUIContext.instance;
            WeaponsManager weapons = context.gameService.weaponManager;
            Tap(ui.mainMenuHUDManager.characterMenuButton);
            Tap(ui.characterMenuController.weaponMenuBtn);
            StubHost.Run(0.2f);
            WeaponShopController shop = ui.characterMenuController.weaponMenu;
            Assert.False(shop.buyButton.interactable);   // the pipe, held and in hand
            Tap(shop.scrollSnapRect.nextButton);          // the axe, 300 coins
            Tap(shop.buyButton);
            // Buying the axe costs 300, leaving 200 coins, and puts the axe in hand.
            Assert.Equal((200, WeaponsItem.Axe), (context.playerPropertyService.GetItValue("coin"), weapons.currentWeapon.weaponModel));
            Tap(shop.scrollSnapRect.nextButton);          // the bat, crafted for 100 coins and the three parts
            Tap(shop.craftButton);
            // Crafting the bat takes 100 coins and one of each part, leaving 100 coins and 0
            // parts; the craft button then goes dead.
            Assert.Equal((100, WeaponsItem.Bat), (context.playerPropertyService.GetItValue("coin"), weapons.currentWeapon.weaponModel));
            Assert.False(shop.craftButton.interactable);
            Tap(shop.scrollSnapRect.nextButton);          // the shotgun, sold by the store: unpaid here
            Tap(shop.buyButton);
            Assert.Empty(StubHost.exceptions);

            StubHost.Reset();
            GameService again = Boot().gameService;
            // After the reboot only the axe and the bat read as unlocked and the bat is still in
            // hand. The -1 default tells a missing key apart from a saved 0.
            Assert.Equal(new[] { "Axe", "Bat" }, again.weaponManager.weapons.Where(w => w.unlocked).Select(w => w.enName));
            Assert.Equal(WeaponsItem.Bat, again.weaponManager.currentWeapon.weaponModel);
            Assert.Equal(new[] { 100, 0, 0, 0 }, new[] { "coin", "Screw", "Nail", "Wire" }.Select(n => save.LoadProperty(n, -1)));
        }

        [Fact]
        public void CarShopRepairsUpgradesBuysAndSelectsACarAndAnUnpaidPurchaseGivesNothing()
        {
            // The Resources assets are edited and saved before boot; the game reads these saved
            // statuses when it starts.
            var worn = Resources.Load<Car>("cars/Peykan");   // an earlier drive left the Peykan at 40
            (worn.currentHealth, worn.level) = (40, 1);
            save.SaveCarStatus(worn);
            worn = Resources.Load<Car>("cars/Samand");       // and the Samand bought then at 60
            (worn.currentHealth, worn.level) = (60, 1);
            save.SaveCarStatus(worn);
            save.SaveCarBought(CarType.Samand, true);
            MrAsgharContext context = BootToMap();
            var shop = Object.FindObjectOfType<CarShopUIController>();
            Tap(GameObject.Find("CarShopButton").GetComponent<Button>());
            StubHost.Frame();
            // The Peykan's strength shows as 40 of 100.
            Assert.Equal("40/100", shop.strengthText.text);
            Tap(shop.repairButton);                      // 50 coins
            Assert.Equal(100f, SceneController.Instance.healthBar.CurrentHealth);
            Tap(shop.upgradeButton);                     // level 2 for 100 coins: health 120, speed 11
            Assert.Equal(("120/120", 1.1f), (shop.strengthText.text, SceneController.Instance.CurrentCar.Speed));
            Tap(shop.scrollSnapRect.nextButton);         // the Samand repaired for 50: the Peykan's bar stays
            Tap(shop.repairButton);
            // The Samand shows 150/150 after its repair, while the drive's health bar keeps the
            // Peykan's 120.
            Assert.Equal(("150/150", 120f), (shop.strengthText.text, SceneController.Instance.healthBar.CurrentHealth));
            Tap(shop.scrollSnapRect.nextButton);         // the Benz, 300 coins
            Tap(shop.buyCarButton);
            Assert.Equal(CarType.Benz, SceneController.Instance.currentCarType);
            Tap(shop.scrollSnapRect.nextButton);         // the Camaro, sold by the store: unpaid here
            Tap(shop.buyCarButton);
            // Coins run 500 - 50 - 100 - 50 - 300 = 0; the unpaid Camaro leaves the 0 unchanged.
            Assert.Equal(0, context.playerPropertyService.GetItValue("coin"));
            Assert.Empty(StubHost.exceptions);

            StubHost.Reset();
            CarsDatas again = Boot().gameService.carsDatas;
            Assert.Equal(CarType.Benz, again.currentSelectedCar.myType);
            Car peykan = null, samand = null;
            again.TryGetCar(CarType.Peykan, ref peykan);
            again.TryGetCar(CarType.Samand, ref samand);
            // After the reboot the Benz is selected, the Peykan is at level 2 with 120 health and
            // the Samand keeps 150.
            Assert.Equal((2, 120, 150), (peykan.level, peykan.currentHealth, samand.currentHealth));
            // The only bought cars that are not the default are the Benz and the Samand, so the
            // Camaro was never given.
            Assert.Equal(new[] { "Benz", "Samand" }, again.cars.Where(c => c.bought && !c.defaultCar).Select(c => c.name));
            Assert.Equal(0, save.LoadProperty("coin", -1));
        }

        [Fact]
        public void CharacterUpgradesWithThreeFoodsForItsPriceAndAnAppearanceIsBoughtAndSelected()
        {
            var ability = ScriptableObject.CreateInstance<CharacterAbilities>();
            // Level 31 is saved for Hooshangi before the boot.
            ability.Init(CharacterModel.Hooshangi, 0, 0, 0, 31);   // a returning player one level short of the cap
            save.SaveCharacterAbility(CharacterModel.Hooshangi, ability);
            save.SaveProperty("FST", true);
            // Starts with 60000 coins and one each of four foods.
            foreach (var (name, count) in new[] { ("coin", 60000), ("Apple", 1), ("MilkShake", 1), ("Cola", 1), ("Donut", 1) }) save.SaveProperty(name, count);
            MrAsgharContext context = BootToMap();
            PlayerPropertyService props = context.playerPropertyService;
            var ui = MainMenuUIContext.instance;
            CharacterMenuController menu = ui.characterMenuController;
            CharacterUpgradeMenu upgrade = menu.chUpgradeMenu;
            Tap(ui.mainMenuHUDManager.characterMenuButton);
            // An upgrade from level 31 costs 55000, and the text shows a leading space.
            Assert.Equal(" 55000", upgrade.upgradeCostText.text);
            // Each list's first item is chosen: the apple, the milkshake ahead of the cola, and
            // the donut.
            foreach (Button select in new[] { upgrade.selectFruitButton, upgrade.selectDrinkButton, upgrade.selectSweetyButton })
            {
                Tap(select);
                Tap(upgrade.listMenu.buttonContainer.GetChild(0).GetComponent<Button>());
            }
            Tap(upgrade.upgradeButton);
            // 60000 - 55000 = 5000 coins left, and the HUD shows level 32.
            Assert.Equal((5000, "32"), (props.GetItValue("coin"), ui.mainMenuHUDManager.playerLevelText.text));
            Assert.True(save.TryLoadCharacterAbility(CharacterModel.Hooshangi, out CharacterAbilities saved));
            Assert.Equal((32, 1f, 3f, 2f), (saved.level, saved.extraAttackPower, saved.extraMoveSpeed, saved.extraLuckChance));
            Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { "Apple", "MilkShake", "Cola", "Donut" }.Select(n => save.LoadProperty(n, -1)));   // the first drink listed, as tapped

            Tap(menu.appearanceMenuBtn);
            StubHost.Frame();
            AppearanceEntity[] looks = menu.appreanceMenu.appearances;
            Tap(looks[1].buyButton);                     // Tanakora for 1000 coins, put on
            Tap(looks[0].buyButton);                     // back to the default
            Tap(looks[1].buyButton);                     // and on again, free now
            // Tanakora cost 1000, leaving 4000; putting it on again is free, and its button is
            // dead while it is worn.
            Assert.Equal(4000, props.GetItValue("coin"));
            Assert.False(looks[1].buyButton.interactable);
            Assert.True(save.LoadProperty("Hooshangi_Appearance_Tanakora", false));
            Assert.Equal((int)AppearanceType.Tanakora, save.LoadProperty("Hooshangi_SelectedAppearance", -1));
            Assert.Equal("AppearanceTexture/Hooshi/Tanakora", save.LoadSelectedAppearanceAddress(CharacterModel.Hooshangi));
            Tap(looks[2].buyButton);                     // Asghar's look dresses Asghar alone
            CharactersManager characters = context.gameService.charactersManager;
            // Each character gets its own selected texture: Tanakora for Hooshangi and Survivor
            // for Asghar.
            Assert.Equal(("Tanakora", "Survivor"), (characters.GetAppearanceTexture(CharacterModel.Hooshangi).name, characters.GetAppearanceTexture(CharacterModel.Asghar).name));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void ShortOfCoinsTheNoCoinBoxOpensNothingIsSpentAndItsButtonOpensTheCoinShop()
        {
            save.SaveProperty("FST", true);
            // 10 coins is below the axe's 300.
            save.SaveProperty("coin", 10);
            MrAsgharContext context = BootToMap();
            var ui = MainMenuUIContext.instance;
            Tap(ui.mainMenuHUDManager.characterMenuButton);
            Tap(ui.characterMenuController.weaponMenuBtn);
            StubHost.Run(0.2f);
            WeaponShopController shop = ui.characterMenuController.weaponMenu;
            Tap(shop.scrollSnapRect.nextButton);          // the axe, 300 coins
            Tap(shop.buyButton);
            Assert.True(ui.messageBox.messageboxObject.activeSelf);
            Assert.Equal("no coin", ui.messageBox.messageText.text);
            // Nothing is spent, either in memory or in the save.
            Assert.Equal((10, 10), (context.playerPropertyService.GetItValue("coin"), save.LoadProperty("coin", -1)));
            Assert.Equal(WeaponsItem.NormalPipe, context.gameService.weaponManager.currentWeapon.weaponModel);
            // No weapon other than a default one is unlocked.
            Assert.DoesNotContain(context.gameService.weaponManager.weapons, w => w.unlocked && !w.defaultWeapon);
            // Confirming the box closes it and opens the coin shop.
            Tap(ui.messageBox.confirmButtom);
            Assert.False(ui.messageBox.messageboxObject.activeSelf);
            Assert.True(ui.coinShopController.shopPanel.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }
    }
}
