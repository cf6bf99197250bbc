/*
 * Runs a single level. On Start it resets the shared static flags, reads the current mission,
 * starts a one-second timer coroutine, and finds the scene's enemies, spots and loot boxes so it
 * can hook their events. Those objects report back through ManageNextAreaSpot, the look-back and
 * idle handlers, TookMissionItem, AddToFoundedCounts and SetGameEnd, which show the next-area and
 * exit spots and fill the game-over panel. A level may be split into parts, and after each part
 * loads the same find-and-init steps run again on the newly active objects. Leaving goes through
 * BackToMap, which saves progress after a success, or ResetLevel, which reloads the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using OpenFramework;
using Sky.Audio;
using MrAsghar2.Missions;
using MrAsghar2.UI;
using MrAsghar2.MissionsVersion2;


namespace MrAsghar2.GamePlay
{
	public class LevelController : MonoService
	{
		/// <summary>
		/// Static so other scripts can read it without a reference. It is true while at least one
		/// enemy is looking back, as tracked by the counter in OnEnemyLookBack and OnEnemyIdle.
		/// </summary>
		public static bool anyEnemyLooking = false;
		/// <summary>
		/// Static flags outlive a scene reload, which is why Start resets all of them; gameIsEnd
		/// also limits SetGameEnd to one run per level.
		/// </summary>
		public static bool gameIsEnd = false;
		public static bool gameIsPause = false;
		public static bool gameStarted = false;
		[HideInInspector]
		public bool extraLiveActive = false;
		[HideInInspector]
		public bool energyDrinkActive = false;
		[HideInInspector]
		public bool extraChanceActive = false;
		/// <summary>
		/// Decides the retry energy cost, where rewards come from, and how progress is saved in
		/// SetGameEnd and SaveMissionProgress.
		/// </summary>
		public MissionType missionType = MissionType.Normal;
		[Space(8)]
		public bool startWithCinematic = false;
		/// <summary>
		/// When true, the exit spot is hidden on reaching the last part. It comes back only through
		/// TookMissionItem or ManageNextAreaSpot, once the item is taken and no enemy is alive.
		/// </summary>
		public bool levelHasMissionItem = false;
		[Space(8)]
		public ScenePartManager scenePartManager = null;
		[Space(8)]
		public LevelHUDController hudController = null;
		public GameOverUIController2 gameOverUIController = null;
		public PowerUpUIController powerUpUI = null;
		public LevelPauseMenuController pauseMenuController = null;
		[Space(8)]
		public PlayerController player = null;
		[Space(8)]
		public GameObject exitSpotObject = null;
		[Space(8)]
		[SerializeField]
		Transform runawayPoint = null;
		[SerializeField]
		Transform exitLevelPoint=null;
		[SerializeField]
		Transform hidingPoint=null;

		/// <summary>
		/// Holds the fair time and the fair unhiding count; staying within both earns three stars
		/// in SetGameEnd.
		/// </summary>
		[Space(8)]
		public LevelConditions myConditions;
		[Space(8)]
		public bool freeTryAgain = false;

		#region Private members
		MrAsgharContext asgharContext;

		MissionV2 myMission;

		/// <summary>
		/// Filled by FindSpots on Start and again after every part load.
		/// </summary>
		EnemyController[] enemies;
		LevelSpot[] levelSpots;
		LootBoxController[] lootBoxes;

		/// <summary>
		/// Set to the number of enemies FindSpots found, then lowered by ManageNextAreaSpot(true)
		/// on each kill; zero or below opens the way forward.
		/// </summary>
		int aliveEnemiesCount = 0;
		/// <summary>
		/// Totals shown on the game-over panel; the food total is the sum of drink, fruit and
		/// sweety pickups.
		/// </summary>
		int foundedFoodCount = 0;
		int foundedSweetyCount = 0;
		int foundedFruitCount = 0;
		int foundedDrinkCount = 0;
		int foundedChipCount = 0;
		int foundedFuelCount = 0;
		int foundedCoinCount = 0;
		int foundedWeaponPart = 0;
		/// <summary>
		/// Number of enemies currently looking back; look-back events raise it and idle events
		/// lower it.
		/// </summary>
		int lookBackEnemiesCount = 0;

		/// <summary>
		/// Holds the last NextArea spot InitSpots met; ManageNextAreaSpot shows it only when no
		/// enemy is alive.
		/// </summary>
		GameObject nextAreaSpotGO;

		AdadPlugin adad = new AdadPlugin();
		#endregion

		/// <summary>
		/// Charges PowerUpSettings.extraLiveCost coins. On success it sets the flag, locks the
		/// button and shows the HUD icon; otherwise it plays the other UI sound and opens the
		/// no-coin message. BuyExtraChance and BuyEnergyDrink follow the same steps with their own
		/// cost, button and icon.
		/// </summary>
		public void BuyExtraLive()
		{ 
			if(asgharContext.playerPropertyService.TryConsumeItValue("coin", PowerUpSettings.extraLiveCost))
			{
				extraLiveActive = true;
				powerUpUI.extraLiveBtn.interactable = false;
				hudController.ShowExtraLiveIcon(true);
				AudioContext2D.Instance.PlaySFX("RareUI", 1, false);
			}
			else
			{
				AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

				MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
			}
		}
		public void BuyExtraChance()
		{
			if(asgharContext.playerPropertyService.TryConsumeItValue("coin", PowerUpSettings.extraChanceCost))
			{
				extraChanceActive = true;
				powerUpUI.extraChanceBtn.interactable = false;
				hudController.ShowExtraChanceIcon(true);
				AudioContext2D.Instance.PlaySFX("RareUI", 1, false);
			}
			else
			{
				AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

				MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
			}
		}
		public void BuyEnergyDrink()
		{
			if(asgharContext.playerPropertyService.TryConsumeItValue("coin", PowerUpSettings.energyDrinkCost))
			{
				energyDrinkActive = true;
				powerUpUI.energyDrinkBtn.interactable = false;
				hudController.ShowEnergyDrinkIcon(true);
				AudioContext2D.Instance.PlaySFX("RareUI", 1, false);
			}
			else 
			{
				AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

				MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
			}
		}
		/// <summary>
		/// Only forwards the call when an extra-health icon animation exists in the scene.
		/// </summary>
		public void HideExtraLiveIcon()
		{
			if(ExtraHealthIconAnimController.instance != null)
			{
				ExtraHealthIconAnimController.instance.DestoryHealth();
			}
		}
		/// <summary>
		/// Registered on the power-up panel's close event in Start, so play begins here. The player
		/// receives the energy drink choice made while the panel was open.
		/// </summary>
		public void OnClosePowerUpPanel()
		{
			gameStarted = true;
			player.Init(this, runawayPoint, exitLevelPoint, hidingPoint, energyDrinkActive);
		}

		#region Unity event functions
		/// <summary>
		/// The order of steps matters. The context and mission are read before the HUD uses them,
		/// the timer starts before the optional cinematic pause, and spots are found and hooked
		/// before ManageNextAreaSpot reads the enemy count.
		/// </summary>
		void Start()
		{
			adad.EnableBannerAds();

			gameOverUIController = GameObject.FindObjectOfType<GameOverUIController2>();
			gameStarted = false;
			gameIsEnd = false;
			gameIsPause = false;
			LevelController.anyEnemyLooking = false;

			// MonoService.context is cast to the game's own context type, and every service used
			// later comes from it.
			asgharContext = (MrAsgharContext)MonoService.context;

			myMission = asgharContext.gameService.missionControllerV2.currentMission;

			hudController.SetHidingCounter(myConditions.fairUnhidingCount.ToString(), currentUnhidingCount.ToString());

			// Sets an absolute UTC deadline, for example 2 minutes 30 seconds from now. The
			// running timer compares against TotalLevelFairTime_Second instead.
			levelFairTime = System.DateTime.UtcNow.AddMinutes(myConditions.levelFairTime_minute).AddSeconds(myConditions.levelFairTime_second);

			startTime = System.DateTime.UtcNow;
			StartCoroutine("cTimer");

			if(startWithCinematic)
			{
				// While paused, the timer coroutine keeps ticking but shifts startTime forward, so
				// time spent in the cinematic is not counted.
				SetTimerPause(true);
			}

			FindSpots();
			InitSpots();
			ManageNextAreaSpot(false);

			if(!startWithCinematic)
			{
				powerUpUI.SetPowerUpCosts(PowerUpSettings.extraLiveCost.ToString(),
				                          PowerUpSettings.energyDrinkCost.ToString(),
				                          PowerUpSettings.extraChanceCost.ToString());
				
				// Subscribed before the panel opens, so closing the panel reaches
				// OnClosePowerUpPanel.
				powerUpUI.OnClosePanel += OnClosePowerUpPanel;
				powerUpUI.OpenPanel();
				
				powerUpUI.SetEnergyDrinkBtnAction(BuyEnergyDrink);
				powerUpUI.SetExtraLiveBtnAction(BuyExtraLive);
				powerUpUI.SetExtraChanceBtnAction(BuyExtraChance);
			}

			// The pause menu is optional; when it is present, its open and close events set
			// gameIsPause.
			if(pauseMenuController != null)
			{
				pauseMenuController.onPauseMenuOpen += PauseGame;
				pauseMenuController.onPauseMenuClose += ResumeGame;
			}

			AudioContext2D.Instance.PlayMusic("GamePlayMusic", 0, true);
		}
		#endregion

		/// <summary>
		/// Called with false after spots are found, to set visibility from the fresh count, and
		/// with true by a spot when its enemy dies. Example: with three enemies, each kill lowers
		/// the count; at zero the next-area spot shows, plus the exit spot if the mission item was
		/// taken.
		/// </summary>
		public void ManageNextAreaSpot(bool killedEnemy)
		{
			if(killedEnemy)
				aliveEnemiesCount--;

			if(aliveEnemiesCount > 0)
			{
				if(nextAreaSpotGO != null)
					nextAreaSpotGO.SetActive(false);
			}
			else
			{
				if(nextAreaSpotGO != null)
					nextAreaSpotGO.SetActive(true);

				if(missionItemTaken && exitSpotObject != null)
					exitSpotObject.SetActive(true);
			}
		}

		void FindSpots()
		{
			// FindObjectsOfType returns only active objects, so after a part switch these arrays
			// hold the new part's contents rather than the deactivated part's.
			enemies = GameObject.FindObjectsOfType<EnemyController>();
			levelSpots = GameObject.FindObjectsOfType<LevelSpot>();
			lootBoxes = GameObject.FindObjectsOfType<LootBoxController>();

			// Every enemy found counts as alive, which replaces any count left from a previous
			// part.
			aliveEnemiesCount = enemies.Length;
		}

		/// <summary>
		/// Hooks each enemy's look-back and idle events, with the hurt variants going to the same
		/// handlers. It also gives every spot and loot box a reference back to this controller and
		/// records the NextArea spot.
		/// </summary>
		void InitSpots()
		{
			for(int i=0; i<=enemies.Length-1; i++)
			{
				if(enemies[i] != null)
				{
					enemies[i].OnLookBack += OnEnemyLookBack;
					enemies[i].OnHurtLookBack += OnEnemyLookBack;
					enemies[i].OnIdle += OnEnemyIdle;
					enemies[i].OnHurtIdle += OnEnemyIdle;
				}
			}

			for(int i=0; i<=levelSpots.Length-1; i++)
			{
				if(levelSpots[i] != null)
				{
					levelSpots[i].Init(this);

					if(levelSpots[i].type == SpotType.NextArea)
					{
						nextAreaSpotGO = levelSpots[i].gameObject;
					}
				}
			}

			for(int i=0; i<=lootBoxes.Length-1; i++)
			{
				if(lootBoxes[i] != null)
				{
					lootBoxes[i].Init(this);
				}
			}
		}

		#region Enemy Look Back and Idle Events

		/// <summary>
		/// Each look-back adds one to the counter, and the first one turns the flag on.
		/// </summary>
		void OnEnemyLookBack()
		{
			if(!anyEnemyLooking)
				anyEnemyLooking = true;

			lookBackEnemiesCount++;
		}

		/// <summary>
		/// The flag clears only when the counter reaches zero or below. For example, if two enemies
		/// are looking and one goes idle, the flag stays true until the second goes idle too.
		/// </summary>
		void OnEnemyIdle()
		{
			lookBackEnemiesCount--;
			if(lookBackEnemiesCount <= 0)
				anyEnemyLooking = false;
		}
		#endregion

		#region Enemy methods
		/// <summary>
		/// Asks every enemy to try an instant look-back; each enemy decides how to respond.
		/// </summary>
		public void TryEnemiesForInstantLookBack()
		{
			for(int i=0; i<=enemies.Length-1; i++)
			{
				enemies[i].TryForInstantLookBack();
			}
		}

		public void SetEnemiesCanLookBack(bool can)
		{
			for(int i=0; i<=enemies.Length-1; i++)
			{
				enemies[i].SetCanLookBack(can);
			}
		}
		public void SetEnemiesCanInstantLookBack(bool can)
		{
			for(int i=0; i<=enemies.Length-1; i++)
			{
				enemies[i].SetCanInstantLookBack(can);
			}
		}
		/// <summary>
		/// Only enemies that are already looking back are sent toward the player.
		/// </summary>
		public void SetEnemiesWalkToPlayer()
		{
			for(int i=0; i<=enemies.Length-1; i++)
			{
				if(enemies[i].isLookBack)
				{
					enemies[i].WalkToPlayer();
				}
			}
		}

		#endregion

		/// <summary>
		/// Called each time the player leaves hiding. The HUD counter turns red once the count
		/// passes the fair count; with a fair count of 3, it turns red on the 4th unhide.
		/// </summary>
		public void IncreaseUnhidingCount()
		{
			currentUnhidingCount++;

			hudController.SetHidingCounter(myConditions.fairUnhidingCount.ToString(), currentUnhidingCount.ToString());

			if(currentUnhidingCount > myConditions.fairUnhidingCount)
				hudController.ActiveRedHidingCounter(true);
		}

		#region Timer
		[HideInInspector]
		public System.DateTime levelFairTime;
		System.DateTime startTime;
		System.TimeSpan spentTime;
		int currentUnhidingCount = 0;

		/// <summary>
		/// The fair time in seconds; 2 minutes 30 seconds gives 150.
		/// </summary>
		int TotalLevelFairTime_Second { get { return myConditions.levelFairTime_minute * 60 + myConditions.levelFairTime_second; } }

		/// <summary>
		/// Ticks once per real-time second, ignoring Time.timeScale. While running, it recomputes
		/// spentTime, redraws the HUD and turns the timer red once past the fair time. While
		/// paused, it adds one second to startTime per tick, so after 10 paused ticks spentTime is
		/// about 10 seconds less than wall-clock time.
		/// </summary>
		IEnumerator cTimer()
		{
			while(true)
			{
				if(!gameIsPause)
				{
					spentTime = System.DateTime.UtcNow.Subtract(startTime);
					hudController.SetLevelTimer(GetLevelFairTime(), GetSpentTime());

					if(spentTime.TotalSeconds > TotalLevelFairTime_Second)
					{
						hudController.ActiveRedTimer(true);
					}
				}
				else
				{
					startTime = startTime.AddSeconds(1);
				}

				yield return new WaitForSecondsRealtime(1);
			}
		}

		/// <summary>
		/// Formats whole minutes and the remaining seconds with two digits each; 125 seconds gives
		/// "02 : 05".
		/// </summary>
		public string GetSpentTime()
		{
			return ((int)spentTime.TotalMinutes).ToString("d2") + " : " + spentTime.Seconds.ToString("d2");
		}
		public string GetLevelFairTime()
		{
			return myConditions.levelFairTime_minute.ToString("d2") + " : " + myConditions.levelFairTime_second.ToString("d2");
		}
		#endregion

		/// <summary>
		/// Chip, coin and fuel add the given count. Drink, fruit and sweety add one per call to
		/// both their own total and the food total, weapon parts add one, and any other item
		/// changes nothing.
		/// </summary>
		public void AddToFoundedCounts(FoundableItems item, int count)
		{
			switch (item)
			{
				case FoundableItems.Chip:
					foundedChipCount += count;
					break;
				case FoundableItems.Coin:
					foundedCoinCount += count;
					break;
				case FoundableItems.Drink:
					foundedDrinkCount += 1;
					foundedFoodCount += 1;
					break;
				case FoundableItems.Fruit:
					foundedFruitCount += 1;
					foundedFoodCount += 1;
					break;
				case FoundableItems.Sweety:
					foundedSweetyCount += 1;
					foundedFoodCount += 1;
					break;
				case FoundableItems.Fuel:
					foundedFuelCount += count;
					break;
				case FoundableItems.WeaponPart:
					foundedWeaponPart += 1;
					break;
				default:
					break;
			}
		}

		void PauseGame()
		{
			gameIsPause = true;
		}

		void ResumeGame()
		{
			gameIsPause = false;
		}

		/// <summary>
		/// Sets the same flag the pause menu sets; Start uses it to stop the timer for the
		/// cinematic without opening the menu.
		/// </summary>
		public void SetTimerPause(bool pause)
		{
			gameIsPause = pause;
		}

		/// <summary>
		/// Destroys every active object tagged LootItem and hides any loot pointers, so pickups
		/// from a finished part do not carry over.
		/// </summary>
		private void DestroyLootItems()
		{
			GameObject[] lootItems = GameObject.FindGameObjectsWithTag("LootItem");

			for(int i=lootItems.Length-1; i>=0; i--)
			{
				Destroy(lootItems[i]);
			}

			if(LootItemPointer.instance != null)
			{
				LootItemPointer.instance.DeactiveAllPointers();
			}
		}

		#region Mission
		bool missionItemTaken = false;
		/// <summary>
		/// Marks the item as taken. If no enemy is alive, the exit spot shows at once and the
		/// player picks a new target; otherwise ManageNextAreaSpot shows it after the last kill.
		/// </summary>
		public void TookMissionItem()
		{
			missionItemTaken = true;

			if((aliveEnemiesCount <= 0) && (exitSpotObject != null))
			{
				exitSpotObject.SetActive(true);
				player.FindTarget();
			}
		}
		#endregion

		#region Game End and Next Level Giots!
		bool missionIsSuccessful = false;
		MrAsghar2.Missions.MissionStarCount missionStarCount = MrAsghar2.Missions.MissionStarCount.One;

		/// <summary>
		/// Runs only on the first call per level, because gameIsEnd stays set. It fixes the retry
		/// energy cost, fills the game-over panel with found items and rewards, and picks the star
		/// count; a failure opens the panel with zero stars and no reward.
		/// </summary>
		public void SetGameEnd(bool isSuccessful)
		{	
			if(!gameIsEnd)
			{
				adad.DisableBannerAds();
				if(isSuccessful)
					missionIsSuccessful = true;
				else
					missionIsSuccessful = false;

				gameIsEnd = true;
				
				// A radio mission costs 4 energy to retry and a normal mission costs its
				// needEnergy; any other type keeps the field's current value, which is 2 on a
				// fresh level.
				if(missionType == MissionType.Radio)
				{
					retryEnergy = 4;
				}
				else if(missionType == MissionType.Normal)
				{
					retryEnergy = myMission.needEnergy;
				}
				
				gameOverUIController.SetRetryEnergyText(retryEnergy);
				
				// Star rules: three stars need both the time and the unhiding count within fair
				// limits, two need either one, and otherwise one. spentTime comes from the last
				// timer tick. Example: with a fair time of 150 s and 2 fair unhides, finishing in
				// 160 s with 1 unhide gives two stars.
				if(isSuccessful)
				{
					gameOverUIController.SetFoundedItems(foundedFoodCount, foundedFuelCount, foundedCoinCount, foundedChipCount, foundedWeaponPart);

					if(missionType == MissionType.Radio)
					{
						gameOverUIController.SetLevelReward(asgharContext.gameService.radioMissionAgent.coinReward,
						                                    asgharContext.gameService.radioMissionAgent.fuelReward,
						                                    asgharContext.gameService.radioMissionAgent.chancePackReward);

						StartCoroutine("cPlayEndRadioSound");
					}
					else if(missionType == MissionType.Normal)
					{
						// For a normal mission, the panel shows the reward only when the mission
						// was not passed before.
						if(!asgharContext.gameService.missionAgent.currentPlayingMissionPassed)
						{
							gameOverUIController.SetLevelReward(myMission.coinReward, myMission.fuelReward, myMission.chancePackReward);
						}

						if(asgharContext.gameService.missionControllerV2.currentMission.haveAfterDialog)
						{
							asgharContext.gameService.SetToPlayAfterMissionDialog(asgharContext.gameService.missionControllerV2.currentMission.afterDialogIndex);
						}
					}
					else
					{
						gameOverUIController.SetLevelReward(0,0,0);
					}

					//Active star counter

					if(spentTime.TotalSeconds <= TotalLevelFairTime_Second && currentUnhidingCount <= myConditions.fairUnhidingCount)
					{
						gameOverUIController.OpenGameOverPanel(StarCount.Three);
						missionStarCount = MrAsghar2.Missions.MissionStarCount.Three;
					}
					else if(spentTime.TotalSeconds <= TotalLevelFairTime_Second || currentUnhidingCount <= myConditions.fairUnhidingCount)
					{
						gameOverUIController.OpenGameOverPanel(StarCount.Two);
						missionStarCount = MrAsghar2.Missions.MissionStarCount.Two;;
					}
					else
					{
						gameOverUIController.OpenGameOverPanel(StarCount.One);
						missionStarCount = MrAsghar2.Missions.MissionStarCount.One;;
					}
				}
				else
				{
					gameOverUIController.SetFoundedItems(foundedFoodCount, foundedFuelCount, foundedCoinCount, foundedChipCount, foundedWeaponPart);
					gameOverUIController.SetLevelReward(0,0,0);
					gameOverUIController.OpenGameOverPanel(StarCount.Zero);
				}
			}
		}

		/// <summary>
		/// Saves progress only after a successful end. It then fades out and, once the fade
		/// finishes, loads the minigame scene on its own and adds the previously recorded scene on
		/// top.
		/// </summary>
		public void BackToMap()
		{
			if(missionIsSuccessful)
			{
				SaveMissionProgress(missionStarCount);
			}

			AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);
			FadeInOutController.Instance.FadeIn(()=>
			{
				AudioContext2D.Instance.StopMusic();
				asgharContext.sceneManagerService.LoadSceneSingle("sce_Minigame");
				asgharContext.sceneManagerService.LoadSceneAdditive(asgharContext.lastSceneName);

			});
		}


		/// <summary>
		/// Stores the flag both in saved data and in the live game service.
		/// </summary>
		public void SaveHeshmatOnBoard()
		{
			asgharContext.saveLoadService.SaveProperty("HeshmatOnBoard", true);
			asgharContext.gameService.HeshmatOnBoard = true;
		}

		/// <summary>
		/// A radio mission advances the saved radio index by one and adds that agent's rewards. A
		/// normal mission adds the mission's rewards, then either saves the next mission number or,
		/// when none is left, marks all missions as ended, and resets the covered distance. All
		/// three balances are then saved for every type except RapairCar.
		/// </summary>
		public void SaveMissionProgress(MrAsghar2.Missions.MissionStarCount takenStarCount)
		{
			if(missionType == MissionType.Radio)
			{
				int radioIndex = asgharContext.gameService.radioMissionAgent.currentMissionIndex;
				radioIndex += 1;
				asgharContext.saveLoadService.SaveCurrentRadioIndex(radioIndex);
				asgharContext.playerPropertyService.AddItValue("coin", asgharContext.gameService.radioMissionAgent.coinReward);
				asgharContext.playerPropertyService.AddItValue("chancePack", asgharContext.gameService.radioMissionAgent.chancePackReward);
				asgharContext.playerPropertyService.AddFatValue("fuel", asgharContext.gameService.radioMissionAgent.fuelReward);
			}
			else if(missionType == MissionType.Normal)
			{
				asgharContext.playerPropertyService.AddItValue("coin", myMission.coinReward);
				asgharContext.playerPropertyService.AddItValue("chancePack", myMission.chancePackReward);
				asgharContext.playerPropertyService.AddFatValue("fuel", myMission.fuelReward);

				// Takes the false branch when GoForNextMission reports that no next mission is
				// left.
				if(asgharContext.gameService.missionControllerV2.GoForNextMission())
				{
					asgharContext.saveLoadService.SaveCurrentMissionNum(asgharContext.gameService.missionControllerV2.currentMissionNum);
				}
				else
				{
					//All of missions are successful
					asgharContext.gameService.missionControllerV2.coveredPercentDistanceToCurrentMission = 0.00F;

					asgharContext.saveLoadService.SaveMissionsEnd(true);

					asgharContext.gameService.missionsEnd = true;
				}

				asgharContext.saveLoadService.SaveCurrentMissionCoveredDistance(0.00F);
			}

			if(missionType != MissionType.RapairCar)
			{
				asgharContext.saveLoadService.SaveProperty("fuel", asgharContext.playerPropertyService.GetFatValue("fuel", 0f));
				asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin", 0));
				asgharContext.saveLoadService.SaveProperty("chancePack", asgharContext.playerPropertyService.GetItValue("chancePack", 0));
			}
		}

		/// <summary>
		/// Waits 3 seconds of scaled time before playing the radio end dialog, which SetGameEnd
		/// starts when it opens the game-over panel.
		/// </summary>
		IEnumerator cPlayEndRadioSound()
		{
			yield return new WaitForSeconds(3f);
			AudioContext2D.Instance.PlayDialog("RadioEnd", asgharContext.gameService.radioMissionAgent.endSoundIndex, false);
		}
		#endregion

		#region Reset Level and Back to Menu!
		/// <summary>
		/// The energy charged by ResetLevel; SetGameEnd overwrites it for radio and normal
		/// missions.
		/// </summary>
		int retryEnergy = 2;

		/// <summary>
		/// Reloads the current scene after the fade. Unless freeTryAgain is set, it first needs
		/// retryEnergy energy and opens the game-over message panel when there is too little.
		/// </summary>
		public void ResetLevel()
		{
			AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

			if (freeTryAgain == false)
			{
				if (asgharContext.playerPropertyService.TryConsumeItValue("energy", retryEnergy))
				{
					FadeInOutController.Instance.FadeIn(() => 
					{
						asgharContext.sceneManagerService.LoadSceneSingle(asgharContext.sceneManagerService.CurrentSceneName);
					});
				}
				else
				{
					gameOverUIController.OpenMessagePanel();
				}
			}
			else
			{
				FadeInOutController.Instance.FadeIn(()=>
				{
				    asgharContext.sceneManagerService.LoadSceneSingle(asgharContext.sceneManagerService.CurrentSceneName);
				});
			}
		}
		#endregion

		#region Manage Parts
		/// <summary>
		/// Starts the next part under a fade. The handler is assigned after NextPart and replaces
		/// any earlier one; it is what OnLoadComplete calls once the new part's background sprite
		/// has loaded.
		/// </summary>
		public void GoToNextPart()
		{
			if(scenePartManager.NextPartExists())
			{
				FadeInOutController.Instance.FadeIn(()=>
				{
					scenePartManager.NextPart();
					scenePartManager.OnLoadCompleteEvent = LoadNextPartComplete;
				});
			}
		}

		/// <summary>
		/// Same as GoToNextPart but without the fade, so its completion handler skips the fade-out.
		/// </summary>
		public void GoToNextPart_NoFade()
		{
			if(scenePartManager.NextPartExists())
			{
				scenePartManager.NextPart();
				scenePartManager.OnLoadCompleteEvent = LoadNextPartComplete_NoFade;
			}
		}

		/// <summary>
		/// Clears the old part's loot, rescans the now-active objects, recomputes spot visibility,
		/// fades back in and restarts the player on the new part. On the last part of a level with
		/// a mission item, the exit spot is hidden until the item is taken and the enemies are
		/// cleared.
		/// </summary>
		void LoadNextPartComplete()
		{
			DestroyLootItems();

			FindSpots();
			InitSpots();
			ManageNextAreaSpot(false);
			FadeInOutController.Instance.FadeOut(0.5f);

			player.GoStartState();
			player.FindTarget();

			if(!scenePartManager.NextPartExists() && levelHasMissionItem)
			{
				if(exitSpotObject != null)
					exitSpotObject.SetActive(false);
			}
		}
		/// <summary>
		/// Runs the same steps as LoadNextPartComplete, minus the fade-out.
		/// </summary>
		void LoadNextPartComplete_NoFade()
		{
			DestroyLootItems();

			FindSpots();
			InitSpots();
			ManageNextAreaSpot(false);

			player.GoStartState();
			player.FindTarget();
			
			if(!scenePartManager.NextPartExists() && levelHasMissionItem)
			{
				if(exitSpotObject != null)
					exitSpotObject.SetActive(false);
			}
		}
		#endregion
	}
}
