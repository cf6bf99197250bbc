/*
 * Lists buyable character skins. Each AppearanceEntity owns a button that, once its controller has
 * called Init, asks the controller to buy or select that entry by its array index. On Start the
 * controller restores unlock flags and the selected appearance from the save-load service, and on
 * purchase it deducts coins through the player property service. On selection it hands the texture
 * resource address to the characters manager and saves it. Save keys are built from the character
 * and appearance type names, so renaming an enum value loses saved progress.
 */
using MrAsghar2.Character;
using Sky.Audio;
using UnityEngine;
using UnityEngine.UI;
using OpenFramework;

namespace MrAsghar2.UI
{
    public class AppearanceEntity : MonoBehaviour
    {
        public CharacterModel forCharacter;
        public AppearanceType myType;
        public bool isDefault;

        [Space(5)]
        public Button buyButton;
        public Text costText;
        
        
        
        [Space(5)]
        public int cost = 1000;
        [Space(5)]
        public string textureResourceAddress;


        [HideInInspector]
        public bool unlocked;


        /// <summary>
        /// Index into the controller's appearances array, which BuyAppearance and SelectAppearance
        /// use to read the cost and texture address.
        /// </summary>
        private int myID;
        bool inited = false;
        AppearanceMenuController caMenuController;

        /// <summary>
        /// Called once per entity from the controller's Start; each call adds another click
        /// listener.
        /// </summary>
        public void Init(AppearanceMenuController caMenuControoler, int ID)
        {
            myID = ID;
            caMenuController = caMenuControoler;

            buyButton.onClick.AddListener(MyButtonClick);

            inited = true;
        }

        void MyButtonClick()
        {
            if (inited)
            {
                if (unlocked)
                {
                    caMenuController.SelectAppearance(forCharacter, myType, myID);
                }
                else
                {
                    caMenuController.BuyAppearance(forCharacter, myType, myID);
                }
            }
            else
            {
                Debug.LogError("This Appearance Entity Is Not Inited");
            }
        }
    }

    public class AppearanceMenuController : MonoService
    {
        public AppearanceEntity[] appearances;

        public string faSelectString;
        public string faCoinString;


        /// <summary>
        /// Loaded for the current character; the button of each unlocked entry whose type equals
        /// this value is disabled.
        /// </summary>
        private AppearanceType selectedAppearance;

        private MrAsgharContext asgharContext;

        void Awake()
        {
            asgharContext = context as MrAsgharContext;
        }


        void Start()
        {
            var currentCharacter = asgharContext.gameService.charactersManager.currentCharacterModel;

            // Saved as an int under the character name plus "_SelectedAppearance", with 0 used
            // when nothing is saved.
            selectedAppearance =
                (AppearanceType) asgharContext.saveLoadService.LoadProperty(currentCharacter.ToString() + "_SelectedAppearance", 0);
                
            for (int i = 0; i <= appearances.Length - 1; i++)
            {
                appearances[i].Init(this, i);

                // An entry is unlocked if its character_Appearance_type flag is saved as true, or
                // if it is marked default.
                if (asgharContext.saveLoadService.LoadProperty(
                    appearances[i].forCharacter.ToString() + "_Appearance_" + appearances[i].myType.ToString(), false) ||
                    appearances[i].isDefault)
                {
                    appearances[i].unlocked = true;
                    appearances[i].costText.text = faSelectString;

                    if (appearances[i].myType == selectedAppearance)
                    {
                        appearances[i].buyButton.interactable = false;
                    }
                }
                else
                {
                    appearances[i].costText.text = appearances[i].cost.ToString() + " " + faCoinString;
                    appearances[i].buyButton.interactable = true;
                }
            }
        }
        
        /// <summary>
        /// Rebuilds button states from the in-memory unlocked flags and selectedAppearance, not
        /// from the save: every button is re-enabled, then the selected unlocked one is disabled.
        /// </summary>
        void RefreshMenu()
        {
            for (int i = 0; i <= appearances.Length - 1; i++)
            {
                appearances[i].buyButton.interactable = true;

                if (appearances[i].unlocked)
                {
                    appearances[i].costText.text = faSelectString;

                    if (appearances[i].myType == selectedAppearance)
                    {
                        appearances[i].buyButton.interactable = false;
                    }
                }
                else
                {
                    appearances[i].costText.text = appearances[i].cost.ToString() + " " + faCoinString;
                    appearances[i].buyButton.interactable = true;
                }
            }
        }


        public void BuyAppearance(CharacterModel forChar, AppearanceType type, int appearanceID)
        {
            // On success the unlock is saved and the item is selected at once; on failure only the
            // no-coin message appears.
            if (asgharContext.playerPropertyService.TryConsumeItValue("coin", appearances[appearanceID].cost))
            {
                Sky.Audio.AudioContext2D.Instance.PlaySFX("RareUI", 1);
                asgharContext.saveLoadService.SaveProperty(forChar.ToString() + "_Appearance_" + type.ToString(), true);
                appearances[appearanceID].unlocked = true;
                SelectAppearance(forChar, type, appearanceID);
                RefreshMenu();
            }
            else
            {
                Sky.Audio.AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }


        /// <summary>
        /// Called for already-unlocked entries and right after a purchase. It updates the live
        /// character texture, then saves both the selected type and its texture address.
        /// </summary>
        public void SelectAppearance(CharacterModel forChar, AppearanceType type, int appearanceID)
        {
            Sky.Audio.AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            asgharContext.gameService.charactersManager.SetAppearanceAddress(forChar,
                appearances[appearanceID].textureResourceAddress);

            selectedAppearance = type;
            asgharContext.saveLoadService.SaveProperty(forChar.ToString() + "_SelectedAppearance", (int) type);
            asgharContext.saveLoadService.SaveSelectedAppearanceAddress(forChar,
                appearances[appearanceID].textureResourceAddress);
            RefreshMenu();
        }

    }
}
