/*
 * Loads saved progress through the save/load service into the property service, characters,
 * weapons, cars and mission objects, then keeps those stores and the save in step while the game
 * runs. A timed producer refills fuel, energy, chips and radioMission: each produce callback adds
 * the amount, caps it at its maximum, stops production at the cap and saves the value and
 * timestamp. The consume listeners restart production when a value drops from exactly its maximum.
 * Scene load and unload callbacks share lastSceneName, lastSceneWasMap and currentSceneName to
 * place the car, pause or resume the producer and start story dialogs, so Init must finish first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using OpenFramework;
using UnityEngine.SceneManagement;
using Sky.TBPP;
using MrAsghar2.Missions;
using MrAsghar2.Character;
using MrAsghar2.WeaponSystem;
using MrAsghar2.BlackMarket;
using MrAsghar2.UI;
using MrAsghar2.Tutorial;
using MrAsghar2.MissionsVersion2;
using UnityEngine.Events;
using Sky.Audio;
using Minigame;


namespace MrAsghar2
{
    /// <summary>
    /// The context property must be assigned before Init runs, because Init casts it and every
    /// later callback reaches the other services through that cast.
    /// </summary>
    public class GameService : IGameService
    {
        #region Properties
        /// <summary>
        /// Must hold a MrAsgharContext, since Init casts it directly and any other context type
        /// throws InvalidCastException there.
        /// </summary>
        public GameContext context { get; set; }
        /// <summary>
        /// Set to true only at the end of Init, after all stores, producer registrations and scene
        /// callbacks are in place.
        /// </summary>
        public bool ready { get; set; }
        public ItemManager itemManager { get; private set; }
        public MapMissionAgent missionAgent { get; private set; }
        public WeaponsManager weaponManager { get; private set; }
        public CharactersManager charactersManager { get; private set; }
        public CarsDatas carsDatas { get; private set; }
        /// <summary>
        /// Updated only for LoadSceneMode.Single loads, so an additive load never replaces it; the
        /// producer callbacks read it to decide whether the map HUD can be touched.
        /// </summary>
        public string currentSceneName { get; private set; }
        /// <summary>
        /// Name of the most recently unloaded scene other than sce_NewGameMap, which SceneLoaded
        /// uses to tell where the player came from.
        /// </summary>
        public string lastSceneName { get; private set; }
        public BlackMarketTicketsAgent blackMarketTicketsAgent { get; private set; }
        #endregion Properties

        #region Public Datas
        public MissionControllerV2 missionControllerV2;
        public RadioMissionAgent radioMissionAgent;


        /// <summary>
        /// Loaded in Init with a default of false when the save has no value.
        /// </summary>
        public bool HeshmatOnBoard;
        /// <summary>
        /// Defaults to true on a fresh save; while true, entering sce_NewGameMap from a scene other
        /// than sce_MainMenu or sce_dastani_01 starts the upgrade tutorial.
        /// </summary>
        public bool upgradeTutorial;
        /// <summary>
        /// Defaults to true and is set false and saved the first time the opening story dialog
        /// plays, so that dialog plays only once per save.
        /// </summary>
        bool firstMapStoryDialog;
        /// <summary>
        /// Read from the save key "UnlockShotgun", not from a key matching this field name.
        /// </summary>
        public bool shotgunUnlocked;
        /// <summary>
        /// When true, fuel production no longer rebinds the minigame start-car action in
        /// OnProductProduced.
        /// </summary>
        public bool missionsEnd;
        #endregion PublicDatas

        #region Private Datas
        private MrAsgharContext asgharContext;
        /// <summary>
        /// Set by SceneUnLoaded and read by the next SceneLoaded, so it depends on the unload
        /// callback of the old scene firing before the load callback of the new one.
        /// </summary>
        private bool lastSceneWasMap;
        /// <summary>
        /// Built in Init, where fuel, energy, chip and radioMission products are registered; its
        /// events feed OnProductProduced and OnNextProduceTimer.
        /// </summary>
        private TBProductProducer productProducer;

        /// <summary>
        /// Supplies the product names, maximum counts and produce intervals that every producer and
        /// consume callback compares against.
        /// </summary>
        private TBProductsSettings productsSettings;
        /// <summary>
        /// Set by SetToPlayAfterMissionDialog and cleared by PlayAfterMissionDialog, so a queued
        /// dialog plays once on the next qualifying sce_NewGameMap load.
        /// </summary>
        private bool haveToPlayAfterMissionDialog;
        /// <summary>
        /// Dialog chain index queued together with the flag above and passed to
        /// MapStoryDialogManager when that dialog plays.
        /// </summary>
        private short afterMissionDialogChainIndex;


        /// <summary>
        /// Each string serves both as the save key and as the int property name, so renaming an
        /// entry orphans its saved value; every entry is loaded in Init with a default of 0.
        /// </summary>
        private string[] playerIntProp = new string[] { "coin", "energy", "pChip", "chancePack", "radioMission",
                                                        "BerryCupCake", "CheesCake", "ChocolateBall", "ChocolateSweety",
                                                        "Cooky", "CreamyBiscuit", "ChocolateCupCake", "Donut", "BDCake",
                                                        "JamySweety", "PechPech", "Pirashky", "Apple", "Orange", "Banana",
                                                        "Coconut", "Cucumber", "Grape", "Lemon", "Apricot", "Pear", "Strawberry",
                                                        "Tomato", "Watermelon", "OrangeJuice", "GrapeJuice", "StrawberryJuice",
                                                        "FruitCocktail", "MilkShake", "StrawberryShake", "Cola", "Fanta", "Sprite",
                                                        "Nooshabe", "AppleJuice", "CeleryJuice", "Screw", "Nail", "BarbedWire",
                                                        "Wire", "BrokenGlass", "Blade", "Bead", "Tape", "Metal", "WoodenPlate",
                                                        "freeCoinTicket", "freeProductTicketOne", "freeProductTicketTwo", "freeProductTicketThree",
                                                        "buyProductTicketOne", "buyProductTicketTwo", "buyProductTicketThree", "changeProductsTicket"};
        /// <summary>
        /// Float properties loaded the same way as the int list, each defaulting to 0 when absent
        /// from the save.
        /// </summary>
        private string[] playerFloatProp = new string[] { "fuel" };
        /// <summary>
        /// Bool properties loaded with a default of false; "RepairKit" is also cleared and saved
        /// when a kit repairs the car on a map load.
        /// </summary>
        private string[] playerBoolProp = new string[] { "RepairKit" };
        /// <summary>
        /// The array order defines each map's index: IsMapScene returns that index, and
        /// IsCurrentMapBeforeLast compares indices to tell forward from backward travel, so
        /// reordering changes which spot the car starts on.
        /// </summary>
        private string[] mapScenesName = new string[] { "sce_mapOne", "sce_mapTwo", "sce_mapThree", "sce_mapFour" };
        /// <summary>
        /// -1 means no saved spot, in which case SceneLoaded places the car at the map's begin
        /// spot.
        /// </summary>
        private int lastCarSpot = -1;
        #endregion Private Datas

        #region InterfaceRegion
        public IEnumerator Init()
        {
            // Every later call goes through this cast reference, so the services it exposes must
            // already exist when Init starts.
            asgharContext = (MrAsgharContext)context;

            productsSettings = new TBProductsSettings();

            // Mission data is loaded from "MissionsData" before the saved mission number is
            // applied further down.
            missionControllerV2 = new MissionControllerV2("MissionsData");
            missionAgent = new MapMissionAgent();
            weaponManager = new WeaponsManager();
            charactersManager = new CharactersManager();
            itemManager = new ItemManager(asgharContext.playerPropertyService);
            radioMissionAgent = new RadioMissionAgent();

            // The listeners are attached before saved values are pushed in, so every later change
            // to these properties is watched by OnConsumeIntProperty and OnConsumeFloatProperty.
            asgharContext.playerPropertyService.AddItConsumeListener(OnConsumeIntProperty);
            asgharContext.playerPropertyService.AddFloatConsumeListener(OnConsumeFloatProperty);

            HeshmatOnBoard = asgharContext.saveLoadService.LoadProperty("HeshmatOnBoard", false);
            upgradeTutorial = asgharContext.saveLoadService.LoadProperty("upgradeTutorial", true);
            firstMapStoryDialog = asgharContext.saveLoadService.LoadProperty("firstMapStoryDialog", true);

            // A character's abilities are replaced only when the save holds them; otherwise
            // CharactersManager keeps its own defaults.
            for (int i = 0; i <= charactersManager.characters.Length - 1; i++)
            {
                CharacterAbilities ca = null;
                if (asgharContext.saveLoadService.TryLoadCharacterAbility(charactersManager.characters[i].character, out ca))
                {
                    charactersManager.TrySetCharacterAbilities(charactersManager.characters[i].character, ca);
                }
            }

            // The current character is always set to Hooshangi, and only that model's saved
            // appearance address is restored; an empty or missing address keeps the default.
            charactersManager.SetCurrentCharacter(CharacterModel.Hooshangi);

            string tempString = asgharContext.saveLoadService.LoadSelectedAppearanceAddress(CharacterModel.Hooshangi);
            if (!string.IsNullOrEmpty(tempString))
            {
                charactersManager.SetAppearanceAddress(CharacterModel.Hooshangi, tempString);
            }

            Weapon[] tempWeapons = weaponManager.weapons;
            // Saved weapon status is loaded into the array taken from weaponManager.weapons before
            // a weapon is selected by name; an empty or missing name keeps the manager's current
            // selection.
            asgharContext.saveLoadService.LoadWeaponsStatus(ref tempWeapons);
            string tempWeaponName = asgharContext.saveLoadService.LoadCurrentWeapon();

            if (!string.IsNullOrEmpty(tempWeaponName))
            {
                weaponManager.SelectWeapon(tempWeaponName);
            }

            int tempIntProp = 0;
            float tempFloatProp = 0;
            bool tempBoolProp = false;

            // Each key falls back to 0, so a new install starts with nothing until the first-run
            // block below grants the starting amounts.
            for (int i = 0; i <= playerIntProp.Length - 1; i++)
            {
                tempIntProp = asgharContext.saveLoadService.LoadProperty(playerIntProp[i], 0);
                asgharContext.playerPropertyService.SetItValue(playerIntProp[i], tempIntProp);
            }

            for (int i = 0; i <= playerFloatProp.Length - 1; i++)
            {
                tempFloatProp = asgharContext.saveLoadService.LoadProperty(playerFloatProp[i], 0f);
                asgharContext.playerPropertyService.SetFatValue(playerFloatProp[i], tempFloatProp);
            }

            for (int i = 0; i <= playerBoolProp.Length - 1; i++)
            {
                tempBoolProp = asgharContext.saveLoadService.LoadProperty(playerBoolProp[i], false);
                asgharContext.playerPropertyService.SetBlValue(playerBoolProp[i], tempBoolProp);
            }
            //--- Load Shotgun-----------
            shotgunUnlocked = asgharContext.saveLoadService.LoadProperty("UnlockShotgun", false);
            //---------------------------
            //--- FirstRun ----------
            if (!asgharContext.saveLoadService.LoadProperty("FST", false))
            {
                asgharContext.playerPropertyService.SetItValue("changeProductsTicket", 1);
                asgharContext.playerPropertyService.SetItValue("freeCoinTicket", 1);
                asgharContext.playerPropertyService.SetItValue("freeProductTicketOne", 1);
                asgharContext.playerPropertyService.SetItValue("freeProductTicketTwo", 1);
                asgharContext.playerPropertyService.SetItValue("freeProductTicketThree", 1);

                asgharContext.playerPropertyService.SetItValue(productsSettings.chipProductName, 1);
                asgharContext.playerPropertyService.SetItValue(productsSettings.energyProductName, 9);
                asgharContext.playerPropertyService.SetFatValue(productsSettings.fuelProductName, 1500);
                asgharContext.playerPropertyService.SetItValue("coin", 500);

                asgharContext.saveLoadService.SaveProperty(productsSettings.energyProductName, asgharContext.playerPropertyService.GetItValue(productsSettings.energyProductName, 0));
                asgharContext.saveLoadService.SaveProperty(productsSettings.fuelProductName, asgharContext.playerPropertyService.GetFatValue(productsSettings.fuelProductName, 0));
                asgharContext.saveLoadService.SaveProperty(productsSettings.chipProductName, asgharContext.playerPropertyService.GetItValue(productsSettings.chipProductName, 0));
                asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin", 0));
                asgharContext.saveLoadService.SaveProperty("changeProductsTicket", 1);
                asgharContext.saveLoadService.SaveProperty("freeCoinTicket", 1);
                asgharContext.saveLoadService.SaveProperty("freeProductTicketOne", 1);
                asgharContext.saveLoadService.SaveProperty("freeProductTicketTwo", 1);
                asgharContext.saveLoadService.SaveProperty("freeProductTicketThree", 1);

                // The flag is written after the grants, so an interruption before this line
                // repeats the grant on the next start instead of losing it.
                asgharContext.saveLoadService.SaveProperty("FST", true);
            }
            //-------------------

            missionsEnd = asgharContext.saveLoadService.LoadMissionsEnd();

            //***** load mission progress *****
            MapMissionsData mapMissionsData = new MapMissionsData();

            for (int i = 0; i <= mapScenesName.Length - 1; i++)
            {
                // Progress for each map is loaded under its scene name and stored in missionAgent
                // under the same key, which is what InitMapMissionController later looks up.
                asgharContext.saveLoadService.LoadMissionsProgress(mapScenesName[i], out mapMissionsData);
                missionAgent.AddData(mapScenesName[i], mapMissionsData);
            }
            //*********************************

            int missionNum = asgharContext.saveLoadService.LoadCurrentMissionNum();
            float coveredDis = asgharContext.saveLoadService.LoadCurrentMissionCoveredDistance();

            // The mission number and the distance already covered in it are restored together, so
            // a mission resumes partway rather than from its start.
            missionControllerV2.TrySetCurrentMission(missionNum, coveredDis);

            //----------- Car Spot ----------
            if (!asgharContext.saveLoadService.LoadLastMapSpotIndex(out lastCarSpot))
            {
                lastCarSpot = -1;
            }
            carsDatas = new CarsDatas();

            CarType tempType = CarType.Peykan;

            // Peykan is used whenever no selected car was saved.
            if (asgharContext.saveLoadService.TryLoadSelectedCar(ref tempType))
            {
                carsDatas.SetCurrentSelectedCar(tempType);
            }
            else
            {
                carsDatas.SetCurrentSelectedCar(CarType.Peykan);
            }

            int tempH = 0, tempL = 0;
            for (int i = 0; i <= carsDatas.cars.Length - 1; i++)
            {
                // Cars with no saved status start at full health from their options, with the
                // second value set to 1; the bought flag is applied from the save on both paths.
                if (asgharContext.saveLoadService.TryLoadCarStatus(carsDatas.cars[i].myType, ref tempH, ref tempL))
                {
                    carsDatas.SetCarStatus(carsDatas.cars[i].myType, tempH, tempL);
                }
                else
                {
                    carsDatas.SetCarStatus(carsDatas.cars[i].myType, carsDatas.cars[i].currentOptions.health, 1);
                }

                if (asgharContext.saveLoadService.LoadCarBought(carsDatas.cars[i].myType))
                {
                    carsDatas.SetBoughtCar(carsDatas.cars[i].myType, true);
                }
                else
                {
                    carsDatas.SetBoughtCar(carsDatas.cars[i].myType, false);
                }
            }

            //-------
            //-------- TBPP ---------
            productProducer = new TBProductProducer();
            // Production events are hooked before any product is registered, so an amount produced
            // during registration or start-up still reaches these handlers.
            productProducer.OnProduce += OnProductProduced;
            productProducer.OnProduceTimer += OnNextProduceTimer;

            DateTime tempTime = DateTime.UtcNow;
            bool producing = false;

            // A product is registered as producing only while its current amount is below its cap;
            // at or above the cap it waits until OnConsumeIntProperty or OnConsumeFloatProperty
            // restarts it.
            producing = asgharContext.playerPropertyService.GetFatValue(productsSettings.fuelProductName, 0) < productsSettings.fuelMaxCount;
            // When no production time is saved yet, the time left in tempTime by the failed load
            // is stored, so the key exists on the next start.
            if (!asgharContext.saveLoadService.LoadDateTime(productsSettings.fuelProductName, out tempTime))
            {
                asgharContext.saveLoadService.SaveDateTime(productsSettings.fuelProductName, tempTime);
            }
            productProducer.RegisterProduct(productsSettings.fuelProductName, productsSettings.fuelProduceTime, productsSettings.fuelProduceCount, tempTime, producing);
            tempTime = DateTime.UtcNow;

            producing = asgharContext.playerPropertyService.GetItValue(productsSettings.energyProductName, 0) < productsSettings.energyMaxCount;
            if (!asgharContext.saveLoadService.LoadDateTime(productsSettings.energyProductName, out tempTime))
            {
                asgharContext.saveLoadService.SaveDateTime(productsSettings.energyProductName, tempTime);
            }
            productProducer.RegisterProduct(productsSettings.energyProductName, productsSettings.energyProduceTime, productsSettings.energyProduceCount, tempTime, producing);
            tempTime = DateTime.UtcNow;

            producing = asgharContext.playerPropertyService.GetItValue(productsSettings.chipProductName, 0) < productsSettings.chipMaxCount;
            if (!asgharContext.saveLoadService.LoadDateTime(productsSettings.chipProductName, out tempTime))
            {
                asgharContext.saveLoadService.SaveDateTime(productsSettings.chipProductName, tempTime);
            }
            productProducer.RegisterProduct(productsSettings.chipProductName, productsSettings.chipProductTime, productsSettings.chipProduceCount, tempTime, producing);
            tempTime = DateTime.UtcNow;

            producing = asgharContext.playerPropertyService.GetItValue(productsSettings.rMissionName, 0) < productsSettings.rMissionMaxCount;
            if (!asgharContext.saveLoadService.LoadDateTime(productsSettings.rMissionName, out tempTime))
            {
                asgharContext.saveLoadService.SaveDateTime(productsSettings.rMissionName, tempTime);
            }

            // UnityEngine.Random.Range with ints excludes the maximum, and the interval is drawn
            // once per Init, so radioMission can produce at a different pace after each restart.
            int rMissionProduceTime = UnityEngine.Random.Range(productsSettings.rMissionProduceTime_min, productsSettings.rMissionProduceTime_max);
            productProducer.RegisterProduct(productsSettings.rMissionName, rMissionProduceTime, productsSettings.chipProduceCount, tempTime, producing);

            // Started only after all four products are registered, so it begins with the complete
            // set.
            productProducer.StartProducer(context, 1f, new TimeSpan(0, 0, 0));
            //-------

            //******* Scene Management Init *********
            asgharContext.sceneManagerService.AddOnSceneLoaded(SceneLoaded);
            asgharContext.sceneManagerService.AddOnSceneUnLoaded(SceneUnLoaded);
            //***************************************

            //*********** BlackMarket Init **************
            blackMarketTicketsAgent = new BlackMarketTicketsAgent(asgharContext);
            //******************************************

            ready = true;
            // Yields a single frame after ready is set, so the whole setup above runs within the
            // first step of the coroutine.
            yield return null;
        }


        /// <summary>
        /// Has no intro sequence; it only yields once.
        /// </summary>
        public IEnumerator Intro()
        {
            yield return null;
        }

        /// <summary>
        /// Overrides the spot used the next time a map loads from a non-map scene.
        /// </summary>
        public void SetLastCarSpot(int index)
        {
            lastCarSpot = index;
        }

        /// <summary>
        /// Handles two kinds of scenes: the map scenes in mapScenesName, where the car is placed
        /// and spawned, and sce_NewGameMap, where dialogs, the repair kit and the tutorial are
        /// handled; any other scene only updates currentSceneName.
        /// </summary>
        public void SceneLoaded(Scene scene, LoadSceneMode loadMode)
        {
            if (loadMode == LoadSceneMode.Single)
            {
                currentSceneName = scene.name;
            }

            int tempMapSceneIndex;

            // IsMapScene returns the position of the scene in mapScenesName, used below both to
            // find mission data and to compare against the previous map.
            if (IsMapScene(scene.name, out tempMapSceneIndex))
            {
                missionAgent.InitMapMissionController(mapScenesName[tempMapSceneIndex]);

                if (MapController.instance != null)
                {
                    // Arriving from another map puts the car at an edge of the new map; arriving
                    // from elsewhere restores the saved spot.
                    if (lastSceneWasMap)
                    {
                        asgharContext.saveLoadService.SaveCurrentMapSceneName(currentSceneName);
                        // Going back to an earlier map starts the car at its end spot, and going
                        // forward starts it at its begin spot; for example, sce_mapThree to
                        // sce_mapTwo gives index 1 against 2 and uses endSpot.
                        if (IsCurrentMapBeforeLast(tempMapSceneIndex))
                        {
                            MapController.instance.SetCarSpot(MapController.instance.endSpot);
                            asgharContext.saveLoadService.SaveCurrentMapSpotIndex(MapController.instance.endSpot.myIndex);
                        }
                        else
                        {
                            MapController.instance.SetCarSpot(MapController.instance.beginSpot);
                            asgharContext.saveLoadService.SaveCurrentMapSpotIndex(MapController.instance.beginSpot.myIndex);
                        }
                        //Zombie
                        ZombieSpotsManager.instance.Init(string.Empty);
                        asgharContext.saveLoadService.SaveDeadZombieSpotsTrail(string.Empty);

                    }
                    else
                    {
                        // Music restarts unless the player came from sce_MainMenu.
                        if (lastSceneName != "sce_MainMenu")
                        {
                            AudioContext2D.Instance.PlayMusic("MenuMusic", 0, true);
                        }

                        if (lastCarSpot >= 0)
                        {
                            MapController.instance.SetCarSpot(lastCarSpot);
                        }
                        else
                        {
                            MapController.instance.SetCarSpot(MapController.instance.beginSpot);
                        }

                        //Zombie
                        string tempString = string.Empty;
                        // On a return from a non-map scene, the saved dead-zombie trail is
                        // reloaded so zombies killed earlier on this map stay gone.
                        asgharContext.saveLoadService.LoadDeadZombieSpotsTrail(out tempString);

                        ZombieSpotsManager.instance.Init(tempString);

                        // A car with health below 1 is repaired with a repair kit when one is
                        // owned; the kit is used up and both car and flag are saved, for example
                        // health 100 becomes (int)(100 * 0.66f) = 66.
                        if (carsDatas.currentSelectedCar.currentHealth < 1 && asgharContext.playerPropertyService.GetBlValue("RepairKit", false))
                        {
                            carsDatas.currentSelectedCar.currentHealth = (int)(carsDatas.currentSelectedCar.currentOptions.health * 0.66f);
                            asgharContext.saveLoadService.SaveCarStatus(carsDatas.currentSelectedCar);
                            asgharContext.playerPropertyService.SetBlValue("RepairKit", false);
                            asgharContext.saveLoadService.SaveProperty("RepairKit", false);
                        }
                    }
                }
                else
                {
                    Debug.LogError("MapController is not exists");
                }

                if (CarsManager.instance != null)
                {
                    // The car is spawned after its spot is set above, using the selected car and
                    // the health it has now.
                    CarsManager.instance.SpawnCar(carsDatas.currentSelectedCar);
                }
                else
                {
                    Debug.LogError("Cars Manager is not exists!");
                }
                // Resumes the producer that SceneUnLoaded paused when a map or sce_NewGameMap was
                // unloaded.
                productProducer.SetPauseProducer(false);

                if (MainMenuUIContext.instance != null)
                {
                    // HUD counters are refreshed because values may have changed while the
                    // producer was paused or in another scene.
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshEnergyCount();
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshFuelCount();
                    MainMenuUIContext.instance.chipUIManager.RefreshChipCount();
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshPlayerLevel();
                }
                else
                {
                    Debug.LogError("MainMenuUIContext not exist at " + scene.name + " scene");
                }
            }
            else if (scene.name == "sce_NewGameMap")
            {
                // Screen.sleepTimeout is in seconds, so the device may dim after 300 seconds
                // without input on this scene.
                Screen.sleepTimeout = 300;

                // Clamps fuel to its cap when it has reached or passed it, so the HUD never shows
                // more than the maximum.
                if (asgharContext.playerPropertyService.GetFatValue("fuel", 0) >= productsSettings.fuelMaxCount)
                {
                    asgharContext.playerPropertyService.SetFatValue("fuel", productsSettings.fuelMaxCount);
                }

                if (lastSceneName != "sce_MainMenu")
                {
                    AudioContext2D.Instance.PlayMusic("MenuMusic", 0, true);
                    // A queued after-mission dialog plays only when the player came from a scene
                    // other than sce_MainMenu.
                    if (haveToPlayAfterMissionDialog)
                    {
                        PlayAfterMissionDialog(afterMissionDialogChainIndex);
                        Debug.Log(afterMissionDialogChainIndex);
                    }
                }

                if (firstMapStoryDialog)
                {
                    // The opening story dialog, chain 0, plays only on arrival from sce_MainMenu
                    // or sce_dastani_01, and the flag is saved false first so the dialog is not
                    // repeated.
                    if (lastSceneName == "sce_MainMenu" || lastSceneName == "sce_dastani_01")
                    {
                        firstMapStoryDialog = false;
                        asgharContext.saveLoadService.SaveProperty("firstMapStoryDialog", false);
                        PlayAfterMissionDialog(0);
                    }
                }
                
                // Resumes production that SceneUnLoaded paused when sce_NewGameMap was left.
                productProducer.SetPauseProducer(false);

                // Same repair-kit rule as on map scenes: health below 1 and a kit owned restores
                // 66% of the car's option health and uses up the kit.
                if (carsDatas.currentSelectedCar.currentHealth < 1 && asgharContext.playerPropertyService.GetBlValue("RepairKit", false))
                {
                    carsDatas.currentSelectedCar.currentHealth = (int)(carsDatas.currentSelectedCar.currentOptions.health * 0.66f);
                    asgharContext.saveLoadService.SaveCarStatus(carsDatas.currentSelectedCar);
                    asgharContext.playerPropertyService.SetBlValue("RepairKit", false);
                    asgharContext.saveLoadService.SaveProperty("RepairKit", false);
                }

                    if (MainMenuUIContext.instance != null)
                {
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshEnergyCount();
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshFuelCount();
                    MainMenuUIContext.instance.chipUIManager.RefreshChipCount();
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshPlayerLevel();
                }
                else
                {
                    Debug.LogError("MainMenuUIContext not exist at " + scene.name + " scene");
                }

                // The upgrade tutorial starts only when the player arrives from a scene other than
                // the main menu or sce_dastani_01; on those two routes the character button is
                // disabled instead.
                if (upgradeTutorial)
                {
                    if (lastSceneName != "sce_MainMenu" && lastSceneName != "sce_dastani_01")
                    {
                        // This branch uses MainMenuUIContext.instance without the null check used
                        // above, so that context must exist here whenever upgradeTutorial is true.
                        MainMenuUIContext.instance.mainMenuHUDManager.SetInteractibleCharacterButton(true);
                        MapTutorialController.instance.StartUpgradeTutorial();
                    }
                    else
                    {
                        MainMenuUIContext.instance.mainMenuHUDManager.SetInteractibleCharacterButton(false);
                    }
                }
            }
        }

        /// <summary>
        /// Records where the player came from and pauses production while map scenes and
        /// sce_NewGameMap are unloaded; the matching SceneLoaded call resumes it.
        /// </summary>
        public void SceneUnLoaded(Scene scene)
        {
            // sce_NewGameMap is never stored as lastSceneName, so after leaving it lastSceneName
            // still names the scene visited before it.
            if (scene.name != "sce_NewGameMap")
            {
                lastSceneName = scene.name;
            }

            // lastSceneWasMap is reset on every unload, so only a map-to-map change gets the
            // edge-spot placement in SceneLoaded.
            if (IsMapScene(scene.name))
            {
                productProducer.SetPauseProducer(true);
                lastSceneWasMap = true;
            }
            else
            {
                lastSceneWasMap = false;
            }

            if (scene.name == "sce_NewGameMap")
            {
                productProducer.SetPauseProducer(true);
            }
        }

        /// <summary>
        /// Called by the producer when an interval ends: adds count to the named property, caps it
        /// at its maximum and stops production at the cap, then saves the amount and the produce
        /// time so the next Init resumes from that time.
        /// </summary>
        public void OnProductProduced(string pName, int count, DateTime time)
        {
            if (pName == productsSettings.fuelProductName)
            {
                asgharContext.playerPropertyService.AddFatValue(pName, count);

                // Fuel is capped as soon as it reaches the maximum; the HUD timer is cleared only
                // when a map scene or sce_Minigame is active, where that HUD is expected.
                if (asgharContext.playerPropertyService.GetFatValue(pName, 0) >= productsSettings.fuelMaxCount)
                {
                    asgharContext.playerPropertyService.SetFatValue(pName, productsSettings.fuelMaxCount);
                    productProducer.StopProducingProduct(productsSettings.fuelProductName);
                    if (IsMapScene(currentSceneName) || currentSceneName == "sce_Minigame")
                    {
                        if (MainMenuUIContext.instance != null)
                        {
                            MainMenuUIContext.instance.mainMenuHUDManager.SetFuelProduceTimerText(string.Empty);
                        }
                    }
                }
                // Fresh fuel rebinds the start-car action in the minigame scene while missions are
                // not over.
                if (Minigame.SceneController.Instance != null && !missionsEnd)
                {
                    PlayButtonController.instance.SetOnStartCarMode(Minigame.SceneController.Instance.StartTheCar);
                }
                asgharContext.saveLoadService.SaveProperty(pName, asgharContext.playerPropertyService.GetFatValue(pName, 0));
            }
            else if (pName == productsSettings.energyProductName)
            {
                asgharContext.playerPropertyService.AddItValue(pName, count);

                // Energy is clamped and production stopped once the sum passes energyMaxCount.
                if (asgharContext.playerPropertyService.GetItValue(pName, 0) > productsSettings.energyMaxCount)
                {
                    asgharContext.playerPropertyService.SetItValue(pName, productsSettings.energyMaxCount);
                    productProducer.StopProducingProduct(productsSettings.energyProductName);
                    if (IsMapScene(currentSceneName) || currentSceneName == "sce_Minigame")
                    {
                        if (MainMenuUIContext.instance != null)
                        {
                            MainMenuUIContext.instance.mainMenuHUDManager.SetEnergyProduceTimerText(string.Empty);
                        }
                    }
                }

                asgharContext.saveLoadService.SaveProperty(pName, asgharContext.playerPropertyService.GetItValue(pName, 0));
            }
            else if (pName == productsSettings.chipProductName)
            {
                asgharContext.playerPropertyService.AddItValue(pName, count);

                if (asgharContext.playerPropertyService.GetItValue(pName, 0) > productsSettings.chipMaxCount)
                {
                    asgharContext.playerPropertyService.SetItValue(pName, productsSettings.chipMaxCount);
                    productProducer.StopProducingProduct(productsSettings.chipProductName);
                    if (IsMapScene(currentSceneName) || currentSceneName == "sce_Minigame")
                    {
                        if (MainMenuUIContext.instance != null)
                        {
                            MainMenuUIContext.instance.chipUIManager.SetChipProduceTimer(string.Empty);
                        }
                    }
                }

                asgharContext.saveLoadService.SaveProperty(pName, asgharContext.playerPropertyService.GetItValue(pName, 0));
            }
            else if (pName == productsSettings.rMissionName)
            {
                asgharContext.playerPropertyService.AddItValue(pName, count);

                // radioMission has no HUD timer; past its cap it is clamped and production stops
                // until OnConsumeIntProperty restarts it.
                if (asgharContext.playerPropertyService.GetItValue(pName, 0) > productsSettings.rMissionMaxCount)
                {
                    asgharContext.playerPropertyService.SetItValue(pName, productsSettings.rMissionMaxCount);
                    productProducer.StopProducingProduct(productsSettings.rMissionName);
                }

                asgharContext.saveLoadService.SaveProperty(pName, asgharContext.playerPropertyService.GetItValue(pName, 0));
            }

            // The produce time is saved for every product name, including names that match none of
            // the branches above.
            asgharContext.saveLoadService.SaveDateTime(pName, time);

            // HUD counters are refreshed only on map scenes or sce_Minigame, and a new
            // radioMission enables the radio UI open button.
            if (IsMapScene(currentSceneName) || currentSceneName == "sce_Minigame")
            {
                if (MainMenuUIContext.instance != null)
                {
                    if (pName == productsSettings.fuelProductName)
                    {
                        MainMenuUIContext.instance.mainMenuHUDManager.RefreshFuelCount();
                    }
                    else if (pName == productsSettings.energyProductName)
                    {
                        MainMenuUIContext.instance.mainMenuHUDManager.RefreshEnergyCount();
                    }
                    else if (pName == productsSettings.chipProductName)
                    {
                        MainMenuUIContext.instance.chipUIManager.RefreshChipCount();
                    }
                    else if (pName == productsSettings.rMissionName)
                    {
                        MainMenuUIContext.instance.radioUIController.ActiveOpenButton(true);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the time until the next production for fuel, energy and chips while a map scene or
        /// sce_Minigame is active, and clears the text once the product is at its cap.
        /// </summary>
        public void OnNextProduceTimer(string pName, TimeSpan nextProduceTime)
        {
            if (IsMapScene(currentSceneName) || currentSceneName == "sce_Minigame")
            {
                if (MainMenuUIContext.instance != null)
                {
                    if (pName == productsSettings.fuelProductName)
                    {
                        if (asgharContext.playerPropertyService.GetFatValue(pName, 0) < productsSettings.fuelMaxCount)
                        {
                            // Each part is padded to two digits with "d2" and joined as seconds,
                            // minutes and hours in that order; 5 seconds, 3 minutes and 0 hours
                            // gives "05 : 03 : 00".
                            MainMenuUIContext.instance.mainMenuHUDManager.SetFuelProduceTimerText(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                        }
                        else
                        {
                            MainMenuUIContext.instance.mainMenuHUDManager.SetFuelProduceTimerText(string.Empty);
                        }
                    }
                    else if (pName == productsSettings.energyProductName)
                    {
                        if (asgharContext.playerPropertyService.GetItValue(pName, 0) < productsSettings.energyMaxCount)
                        {
                            MainMenuUIContext.instance.mainMenuHUDManager.SetEnergyProduceTimerText(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                        }
                        else
                        {
                            MainMenuUIContext.instance.mainMenuHUDManager.SetEnergyProduceTimerText(string.Empty);
                        }
                    }
                    else if (pName == productsSettings.chipProductName)
                    {
                        if (asgharContext.playerPropertyService.GetItValue(pName, 0) < productsSettings.chipMaxCount)
                        {
                            MainMenuUIContext.instance.chipUIManager.SetChipProduceTimer(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                        }
                        else
                        {
                            MainMenuUIContext.instance.chipUIManager.SetChipProduceTimer(string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves coin after every change; for energy, chips and radioMission it also restarts
        /// production when the value before the change was exactly its cap, since the producer
        /// stopped there.
        /// </summary>
        public void OnConsumeIntProperty(string propName, int before, int after)
        {
            if (propName == "coin")
            {
                asgharContext.saveLoadService.SaveProperty(propName, after);

                if (MainMenuUIContext.instance != null)
                {
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
                }
            }
            else if (propName == productsSettings.energyProductName && before == productsSettings.energyMaxCount ||
                    propName == productsSettings.chipProductName && before == productsSettings.chipMaxCount ||
                    propName == productsSettings.rMissionName && before == productsSettings.rMissionMaxCount)
            {
                // Restarting saves the producer's current real time as the new production start,
                // so the wait is measured from this consumption; for example, energy at
                // energyMaxCount spent by 1 starts the timer now.
                productProducer.StartProducingProduct(propName, true);
                asgharContext.saveLoadService.SaveDateTime(propName, productProducer.CurrentRealTime);
                asgharContext.saveLoadService.SaveProperty(propName, after);
            }
            else if (propName == productsSettings.energyProductName || propName == productsSettings.chipProductName || propName == productsSettings.rMissionName)
            {
                // Values below the cap only need saving, as production is still running for them.
                asgharContext.saveLoadService.SaveProperty(propName, after);
            }
        }

        /// <summary>
        /// Only a fuel drop from exactly fuelMaxCount restarts production and saves the new amount;
        /// any other fuel change is not saved by this listener.
        /// </summary>
        public void OnConsumeFloatProperty(string propName, float before, float after)
        {
            if (propName == productsSettings.fuelProductName && before == productsSettings.fuelMaxCount)
            {
                productProducer.StartProducingProduct(propName, true);
                asgharContext.saveLoadService.SaveDateTime(propName, productProducer.CurrentRealTime);
                asgharContext.saveLoadService.SaveProperty(propName, after);
            }
        }

        /// <summary>
        /// Scans mapScenesName from the end; a null or empty name is not a map.
        /// </summary>
        private bool IsMapScene(string sceneName)
        {
            if (!string.IsNullOrEmpty(sceneName))
            {
                for (int i = mapScenesName.Length - 1; i >= 0; i--)
                {
                    if (sceneName == mapScenesName[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same test as IsMapScene, but also returns the scene's index in mapScenesName, or -1 when
        /// it is not a map scene.
        /// </summary>
        private bool IsMapScene(string sceneName, out int mapSceneIndex)
        {
            mapSceneIndex = -1;
            if (!string.IsNullOrEmpty(sceneName))
            {
                for (int i = mapScenesName.Length - 1; i >= 0; i--)
                {
                    if (sceneName == mapScenesName[i])
                    {
                        mapSceneIndex = i;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the current map's index is less than or equal to that of the last
        /// scene; when lastSceneName is not a map it returns false, which makes SceneLoaded use the
        /// begin spot.
        /// </summary>
        private bool IsCurrentMapBeforeLast(int currentMapIndex)
        {
            for (int i = 0; i <= mapScenesName.Length - 1; i++)
            {
                if (lastSceneName == mapScenesName[i])
                {
                    if (currentMapIndex > i)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Queues a dialog chain to play on the next sce_NewGameMap load that does not come from
        /// sce_MainMenu.
        /// </summary>
        public void SetToPlayAfterMissionDialog(short dialogChainIndex)
        {
            afterMissionDialogChainIndex = dialogChainIndex;
            haveToPlayAfterMissionDialog = true;
        }
        /// <summary>
        /// Hides the fuel UI, map canvas objects and start-car button and blocks other dialogs
        /// while the story plays; the completion callback restores all four, so the steps must stay
        /// paired.
        /// </summary>
        private void PlayAfterMissionDialog(int dialogChainIndex)
        {
            Minigame.SceneController.canPlayDialog = false;
            haveToPlayAfterMissionDialog = false;
            NewMapUIActivator.instance.SetActiveFuelUI(false);
            NewMapUIActivator.instance.SetActiveMapCanvasObjects(false);
            Minigame.SceneController.Instance.startTheCarButtonGameObject.SetActive(false);
            MapStoryDialogManager.instance.Play(dialogChainIndex, () =>
            {
                Minigame.SceneController.canPlayDialog = true;
                NewMapUIActivator.instance.SetActiveFuelUI(true);
                NewMapUIActivator.instance.SetActiveMapCanvasObjects(true);
                Minigame.SceneController.Instance.startTheCarButtonGameObject.SetActive(true);
            });
        }
            #endregion Interface
        /// <summary>
        /// Lifecycle hooks of IGameService with no work here; all setup happens in Init and in the
        /// scene and producer callbacks.
        /// </summary>
        public void StartService()
        {
        }

        public void StopService()
        {
        }

        public void Running()
        {
        }

        public void Finished()
        {
        }
    }
}
