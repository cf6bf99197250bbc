/*
 * Runs the first menu scene. On wake it hides the listed images and reads the saved sound and
 * music flags. After a delay it raises the images' alpha to full, and only then enables the menu
 * buttons. Start wires the settings, developer, quit, sound and music buttons, and after a short
 * wait subscribes to Phone.OnCollected. That handler grants rewards by category id and saves each
 * change. StartGame plays the closing animation, lowers the images' alpha back to zero, and loads
 * the game scenes once a screen fade completes.
 */
using System.Collections;
using System.Collections.Generic;
using SytaVel;
using MrAsghar2.WeaponSystem;
using OpenFramework;
using Sky.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MrAsghar2
{
    public class FirstMenuController : MonoService
    {
        public Animator anim;

        [Space(8)]
        public Image[] uiImageElements;
        /// <summary>
        /// Buttons kept non-interactable until the opening fade reaches full alpha, and made
        /// non-interactable again when the closing fade starts.
        /// </summary>
        public Button[] buttons;

        [Space(8)]
        public float delayFadeOut = 2f;
        /// <summary>
        /// Alpha gained per second by cFadeOutElement, which is the fade that makes images visible.
        /// At 2 the rise from 0 to 1 takes about half a second.
        /// </summary>
        public float fadeOutSpeed = 2f;
        /// <summary>
        /// Alpha lost per second by cFadeInElement. At 1, a fully visible image takes about one
        /// second to reach zero.
        /// </summary>
        public float fadeInSpeed = 1f;

        [Space(15)]
        [Header("Game Settings Stuff")]
        public GameObject settingsPanel;
        public Button quitGameButton;
        public Button openSettingsButton;
        public Button closeSettingsButton;
        [Space(8)]
        public Button soundButton;
        public Button musicButton;
        public Button devsButton;
        [Space(8)]
        public Image musicIconImage;
        public Image soundIconImage;
        [Space(8)]
        public GameObject soundOffIconObj;
        public GameObject musicOffIconObj;
        [Space(8)]
        public float musicVolume = 0.5f;
        /// <summary>
        /// Volume applied to both SFX and dialog when sound is on. Sound() turns sound off only
        /// when the SFX volume equals this value exactly.
        /// </summary>
        public float soundVolume = 1f;

        [Space(15)]
        [Header("Developers")]
        public GameObject developerPanel;
        public Button openDeveloperButton;
        public Button closeDeveloperButton;

        MrAsgharContext asgharContext;
        /// <summary>
        /// Set by the first StartGame call, so later presses do nothing while the scenes are
        /// loading.
        /// </summary>
        bool lockPlayBtn;
        void Awake()
        {
            // The inherited context is cast once here. All saved-property, scene and game-service
            // calls below go through this reference.
            asgharContext = (MrAsgharContext)context;
            // Alpha is zeroed before the fade coroutine starts, so the images rise from fully
            // transparent.
            InvisibleUIElemets();
            FadeOutElements();
            // Buttons stay disabled until cFadeOutElement finishes raising the alpha.
            SetInteractibleButtons(false);

            // A missing saved flag defaults to true, so a first run starts with sound and music
            // on.
            SetSound(asgharContext.saveLoadService.LoadProperty("soundIsOn", true));
            SetMusic(asgharContext.saveLoadService.LoadProperty("musicIsOn", true));
        }

        IEnumerator Start()
        {
            AudioContext2D.Instance.PlayMusic("MenuMusic", 0, true);
            openSettingsButton.onClick.AddListener(OpenSettings);
            closeSettingsButton.onClick.AddListener(CloseSettings);
            openDeveloperButton.onClick.AddListener(OpenDeveloperPanel);
            closeDeveloperButton.onClick.AddListener(CloseDeveloperPanel);
            quitGameButton.onClick.AddListener(QuitGame);
            soundButton.onClick.AddListener(Sound);
            musicButton.onClick.AddListener(Music);

            // Phone.OnCollected is subscribed 0.2 seconds after the buttons are wired. OnDestroy
            // removes the handler, and removing a handler that was never added leaves a C# event
            // unchanged.
            yield return new WaitForSeconds(0.2f);
            Phone.OnCollected += OnPhoneCollected;
        }

        void OnDestroy()
        {
            Phone.OnCollected -= OnPhoneCollected;
        }

        void InvisibleUIElemets()
        {
            for (int i = uiImageElements.Length - 1; i >= 0; i--)
            {
                // Sets white with zero alpha, so any tint set on the image in the editor is
                // replaced by plain white.
                uiImageElements[i].color = new Color(1, 1, 1, 0);
            }
        }

        void SetInteractibleButtons(bool intract)
        {
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                buttons[i].interactable = intract;
            }
        }

        void FadeOutElements()
        {
            // With an empty array no coroutine starts, which keeps cFadeOutElement from reading
            // element 0. In that case nothing here re-enables the buttons.
            if (uiImageElements.Length > 0)
                StartCoroutine("cFadeOutElement");
        }

        void FadeInElements()
        {
            if (uiImageElements.Length > 0)
            {
                // Buttons are locked as the images fade away, and this path never turns them back
                // on.
                SetInteractibleButtons(false);
                StartCoroutine("cFadeInElement");
            }
        }

        IEnumerator cFadeOutElement()
        {
            yield return new WaitForSeconds(delayFadeOut);

            // Loops until element 0 reaches alpha 1 or more. The step is not clamped, so the last
            // frame can push alpha slightly past 1.
            while (uiImageElements[0].color.a < 1)
            {
                for (int i = uiImageElements.Length - 1; i >= 0; i--)
                {
                    // Each frame adds fadeOutSpeed * deltaTime. With the default speed at 60
                    // frames per second, that is about 0.033 per frame.
                    uiImageElements[i].color = new Color(1, 1, 1, uiImageElements[i].color.a + fadeOutSpeed * Time.deltaTime);
                }

                yield return null;
            }
            // Interaction is enabled only after the images are fully shown.
            SetInteractibleButtons(true);

        }

        IEnumerator cFadeInElement()
        {
            // Stops once element 0's alpha reaches 0 or below. Like the rising fade, the last step
            // can overshoot.
            while (uiImageElements[0].color.a > 0)
            {
                for (int i = uiImageElements.Length - 1; i >= 0; i--)
                {
                    uiImageElements[i].color = new Color(1, 1, 1, uiImageElements[i].color.a - fadeInSpeed * Time.deltaTime);
                }

                yield return null;
            }
        }

        public void StartGame()
        {
            if (lockPlayBtn == false)
            {
                anim.SetTrigger("EndScene");
                FadeInElements();
                // The scene loads run inside the fade's completion callback. sce_Minigame replaces
                // every open scene, then the scene named by lastSceneName is added on top of it.
                FadeInOutController.Instance.FadeIn(() =>
                {
                    asgharContext.sceneManagerService.LoadSceneSingle("sce_Minigame");
                    asgharContext.sceneManagerService.LoadSceneAdditive(asgharContext.lastSceneName);
                }, 0.5f, 0.7f);
                AudioContext2D.Instance.PlaySFX("RareUI", 7);
                // The lock is set after the fade and sound have started, so it blocks only later
                // calls.
                lockPlayBtn = true;
            }
        }

        public void QuitGame()
        {
            Application.Quit();
        }

        public void OpenSettings()
        {
            settingsPanel.SetActive(true);
            AudioContext2D.Instance.PlaySFX("FrequentUI");
        }
        public void CloseSettings()
        {
            settingsPanel.SetActive(false);
            AudioContext2D.Instance.PlaySFX("FrequentUI");
        }


        public void Music()
        {
            // Three cases. Volume 0 turns music on at musicVolume and saves true. Volume equal to
            // musicVolume turns it off and saves false. Any other volume changes nothing, and only
            // the click sound plays.
            if (AudioContext2D.musicVolume == 0)
            {
                AudioContext2D.Instance.SetMusicVolume(musicVolume);
                musicOffIconObj.SetActive(false);
                asgharContext.saveLoadService.SaveProperty("musicIsOn", true);
            }
            else if (AudioContext2D.musicVolume == musicVolume)
            {
                AudioContext2D.Instance.SetMusicVolume(0);
                musicOffIconObj.SetActive(true);
                asgharContext.saveLoadService.SaveProperty("musicIsOn", false);
            }
            AudioContext2D.Instance.PlaySFX("FrequentUI");
        }

        /// <summary>
        /// Applies a loaded flag without saving it. Awake uses this to restore the saved state.
        /// </summary>
        void SetMusic(bool isOn)
        {
            if (isOn)
            {
                musicOffIconObj.SetActive(false);
                AudioContext2D.Instance.SetMusicVolume(musicVolume);
            }
            else
            {
                musicOffIconObj.SetActive(true);
                AudioContext2D.Instance.SetMusicVolume(0);
            }
        }

        public void Sound()
        {
            // The on/off state is read from the SFX volume alone, but SFX and dialog volumes
            // change together and share one saved soundIsOn flag.
            if (AudioContext2D.sfxVolume == 0)
            {
                AudioContext2D.Instance.SetSFXVolume(soundVolume);
                AudioContext2D.Instance.SetDialogVolume(soundVolume);
                soundOffIconObj.SetActive(false);
                asgharContext.saveLoadService.SaveProperty("soundIsOn", true);
            }
            else if (AudioContext2D.sfxVolume == soundVolume)
            {
                AudioContext2D.Instance.SetSFXVolume(0);
                AudioContext2D.Instance.SetDialogVolume(0);
                soundOffIconObj.SetActive(true);
                asgharContext.saveLoadService.SaveProperty("soundIsOn", false);
            }
            AudioContext2D.Instance.PlaySFX("FrequentUI");
        }
        /// <summary>
        /// Restores the SFX and dialog volumes and the off icon from a loaded flag without writing
        /// it back.
        /// </summary>
        void SetSound(bool isOn)
        {
            if (isOn)
            {
                soundOffIconObj.SetActive(false);
                AudioContext2D.Instance.SetSFXVolume(soundVolume);
                AudioContext2D.Instance.SetDialogVolume(soundVolume);
            }
            else
            {
                soundOffIconObj.SetActive(true);
                AudioContext2D.Instance.SetSFXVolume(0);
                AudioContext2D.Instance.SetDialogVolume(0);
            }
        }

        public void OpenDeveloperPanel()
        {
            developerPanel.SetActive(true);
            AudioContext2D.Instance.PlaySFX("FrequentUI");
        }
        public void CloseDeveloperPanel()
        {
            developerPanel.SetActive(false);
            AudioContext2D.Instance.PlaySFX("FrequentUI");
        }

        public void OpenPhone()
        {
            // Rewards from the phone arrive later through OnPhoneCollected, once the Start
            // subscription is in place.
            Phone.Activate();
        }

        /// <summary>
        /// Grants a reward by category id. Only -1 uses count; ids 70 to 74 add fixed chancePack
        /// amounts and 75 to 79 add fixed coin amounts, whatever count holds. Each branch changes
        /// the in-memory value first, then saves it. Unlisted ids are logged and otherwise ignored.
        /// </summary>
        public void OnPhoneCollected(int category, int count)
        {
            Debuger.instance.ShowLog("reward category id : " + category);
            switch (category)
            {
                case -1:
                    asgharContext.playerPropertyService.AddItValue("coin", count);
                    // The saved number is read back with GetItValue after the add, so it stores
                    // whatever total the property service now holds.
                    asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin"));
                    break;
                case 70:
                    asgharContext.playerPropertyService.AddItValue("chancePack", 3);
                    asgharContext.saveLoadService.SaveProperty("chancePack", asgharContext.playerPropertyService.GetItValue("chancePack"));
                    break;
                case 71:
                    asgharContext.playerPropertyService.AddItValue("chancePack", 7);
                    asgharContext.saveLoadService.SaveProperty("chancePack", asgharContext.playerPropertyService.GetItValue("chancePack"));
                    break;
                case 72:
                    asgharContext.playerPropertyService.AddItValue("chancePack", 18);
                    asgharContext.saveLoadService.SaveProperty("chancePack", asgharContext.playerPropertyService.GetItValue("chancePack"));
                    break;
                case 73:
                    asgharContext.playerPropertyService.AddItValue("chancePack", 38);
                    asgharContext.saveLoadService.SaveProperty("chancePack", asgharContext.playerPropertyService.GetItValue("chancePack"));
                    break;
                case 74:
                    asgharContext.playerPropertyService.AddItValue("chancePack", 78);
                    asgharContext.saveLoadService.SaveProperty("chancePack", asgharContext.playerPropertyService.GetItValue("chancePack"));
                    break;
                case 75:
                    asgharContext.playerPropertyService.AddItValue("coin", 10000);
                    asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin"));
                    break;
                case 76:
                    asgharContext.playerPropertyService.AddItValue("coin", 30000);
                    asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin"));
                    break;
                case 77:
                    asgharContext.playerPropertyService.AddItValue("coin", 62000);
                    asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin"));
                    break;
                case 78:
                    asgharContext.playerPropertyService.AddItValue("coin", 130000);
                    asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin"));
                    break;
                case 79:
                    asgharContext.playerPropertyService.AddItValue("coin", 350000);
                    asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin"));
                    break;
                case 80:
                    // The car is marked bought both in live game data and in saved data, so the
                    // current session and later loads agree.
                    asgharContext.gameService.carsDatas.SetBoughtCar(CarType.Camaro, true);
                    asgharContext.saveLoadService.SaveCarBought(CarType.Camaro, true);
                    break;
                case 81:
                    // Uses the same UnlockShotgun key that WeaponBuyMenuController saves after a
                    // purchase.
                    asgharContext.gameService.shotgunUnlocked = true;
                    asgharContext.saveLoadService.SaveProperty("UnlockShotgun", true);
                    break;
                case 82:
                    var weaponsManager = asgharContext.gameService.weaponManager;
                    weaponsManager.SetWeaponUnlocked(WeaponsItem.BrokenShotgun);
                    weaponsManager.SelectWeapon(WeaponsItem.BrokenShotgun);
                    // The saves below read currentWeapon, so they rely on SelectWeapon having just
                    // made BrokenShotgun current. Its currentStrenght is first refilled to its
                    // strenght value.
                    weaponsManager.currentWeapon.currentStrenght = weaponsManager.currentWeapon.strenght;
                    asgharContext.saveLoadService.SaveWeaponStrength(weaponsManager.currentWeapon);
                    asgharContext.saveLoadService.SaveCurrentWeapon(weaponsManager.currentWeapon.enName);
                    asgharContext.saveLoadService.SaveWeaponUnlocked(weaponsManager.currentWeapon, true);
                    break;
            }
        }
    }
}
