/*
 * Opens a "chancePack" from the player's stock and grants five random rewards. Open consumes one
 * pack through the property service. For each of five gift slots it rolls a category by weighted
 * chance, and the matching Select method picks an entry and a quantity, adds it to the player's
 * properties and saves it at once, while SetGiftUI shows its sprite and count. After the loop the
 * remaining pack count is saved, the reward panel plays its "Open" trigger and hides five seconds
 * later, and RefreshChancePackRelateds redraws the button and counters for the new count.
 */
using MrAsghar2.SpriteItem;
using Sky.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class ChancyPackMenuController : OpenFramework.MonoService
    {

        public GameObject panelObject;
        public GameObject countBackObj;
        public Animator panelAnim;

        [Space(5f)]
        public Button openButton;
        public Image openButtonImage;
        public Text availablePackCounterText;
        public Text describeCounterText;

        [Space(5f)]
        public Sprite activeBtnSpr;
        public Sprite deactiveBtnSpr;

        [Space(5f)]
        public DrinkSprite[] drinks;
        public SweetySprite[] sweeties;
        public FruitSprite[] fruits;
        public WeaponPartSprite[] lowValueWeaponParts;
        public WeaponPartSprite[] highValueWeaponParts;
        public WeaponSprite[] weapons;

        [Space(5f)]
        public Sprite coinSpr;

        [Space(5f)]
        public Image giftImage1;
        public Image giftImage2;
        public Image giftImage3;
        public Image giftImage4;
        public Image giftImage5;

        [Space(5f)]
        public Text giftCountText1;
        public Text giftCountText2;
        public Text giftCountText3;
        public Text giftCountText4;
        public Text giftCountText5;

        [Space(5f)]
        public float drinksChance = 0.2f;
        public float fruitsChance = 0.2f;
        public float sweetiesChance = 0.2f;
        public float coinChance = 0.15f;
        public float lowValueWeaponPartsChance = 0.12f;
        public float highValueWeaponPartsChance = 0.05f;
        public float weaponsChance = 0.07f;

        [Space(5f)]
        public float oneNormalItemChance = 0.6f;
        public float twoNormalItemChance = 0.3f;
        public float fiveNormalItemChance = 0.1f;

        [Space(5f)]
        public float oneSpecialItemChance = 0.75f;
        public float twoSpecialItemChance = 0.2f;
        public float fiveSpecialItemChance = 0.05f;

        [Space(5f)]
        public float lowAmountCoinChance = 0.5f;
        public float mediumAmountCoinChance = 0.35f;
        public float highAmountCoinChance = 0.15f;

        [Space(5f)]
        public int lowAmountCoin = 200;
        public int mediumAmountCoin = 500;
        public int highAmountCoin = 800;

        [Space(5f)]
        public string faYouString;
        public string faDesctibeCounterString;

        private MrAsgharContext asgharContext;
        private PlayerPropertyService propertyService;
        private SaveLoadService saveLoadService;

        private void Awake()
        {
            // context is cast as-is, so if it is not a MrAsgharContext the cast yields null and
            // the next line throws. Awake runs before Start, so these services are ready when
            // Start first refreshes the button.
            asgharContext = context as MrAsgharContext;
            propertyService = asgharContext.playerPropertyService;
            saveLoadService = asgharContext.saveLoadService;
        }

        private void Start()
        {
            // Shows the stored pack state before the first click, then wires the button to Open.
            RefreshChancePackRelateds();
            openButton.onClick.AddListener(Open);
        }

        /// <summary>
        /// Maps the stored pack count onto the UI. Only exactly zero counts as empty: the button
        /// shows the inactive sprite and is disabled, the counter text and description are cleared,
        /// and the counter backdrop is hidden. Any other value enables the button and prints the
        /// count. The counter texts and backdrop are optional and are skipped when null. Example:
        /// with 3 packs the description reads faYouString, "3" and faDesctibeCounterString joined
        /// by single spaces.
        /// </summary>
        public void RefreshChancePackRelateds()
        {
            int packCount = propertyService.GetItValue("chancePack", 0);

            if (packCount == 0)
            {
                openButtonImage.sprite = deactiveBtnSpr;
                openButton.interactable = false;
            }
            else
            {
                openButtonImage.sprite = activeBtnSpr;
                openButton.interactable = true;
            }
            if (availablePackCounterText != null)
            {
                if (packCount == 0)
                {
                    availablePackCounterText.text = string.Empty;
                    if (countBackObj != null)
                    {
                        countBackObj.SetActive(false);
                    }
                }
                else
                {
                    availablePackCounterText.text = packCount.ToString();
                    if (countBackObj != null)
                    {
                        countBackObj.SetActive(true);
                    }
                }
            }
            if (describeCounterText != null)
            {
                if (packCount == 0)
                    describeCounterText.text = string.Empty;
                else
                    describeCounterText.text = faYouString + " " + packCount.ToString() + " " + faDesctibeCounterString;
            }
        }

        public void Open()
        {
            // This click sound plays even when no pack can be consumed; the second sound below
            // marks a successful opening.
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);

            // Nothing is granted and the UI is left unchanged unless one pack is consumed here.
            if (propertyService.TryConsumeItValue("chancePack", 1))
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 2);
                float rnd = 0;
                int ID = 0;
                int count = 0;
                for (int i = 1; i <= 5; i++)
                {
                    // Unity's float Random.Range can return the upper bound itself. That value
                    // fails every band test and falls through to the final else, so it counts as a
                    // weapon.
                    rnd = Random.Range(0f, (drinksChance + fruitsChance + sweetiesChance + coinChance + lowValueWeaponPartsChance + highValueWeaponPartsChance + weaponsChance));
                 
                    // The cumulative bands are tested in order. With default weights, a roll of
                    // 0.5 fails the drink bound (0.2) and the fruit bound (0.4), then lands in
                    // sweeties because it is below 0.6.
                    if (rnd < drinksChance)
                    {
                        SelectDrink(out count, out ID);
                        SetGiftUI(i, count, drinks[ID].itemSprite);
                    }
                    else if (rnd >= drinksChance && rnd < drinksChance + fruitsChance)
                    {
                        SelectFruit(out count, out ID);
                        SetGiftUI(i, count, fruits[ID].itemSprite);
                    }
                    else if (rnd >= (drinksChance + fruitsChance) && rnd < (drinksChance + fruitsChance + sweetiesChance))
                    {
                        SelectSweety(out count, out ID);
                        SetGiftUI(i, count, sweeties[ID].itemSprite);
                    }
                    else if (rnd >= (drinksChance + fruitsChance + sweetiesChance) && rnd < (drinksChance + fruitsChance + sweetiesChance + coinChance))
                    {
                        SelectCoin(out count);
                        SetGiftUI(i, count, coinSpr);
                    }
                    else if (rnd >= (drinksChance + fruitsChance + sweetiesChance + coinChance) && rnd < (drinksChance + fruitsChance + sweetiesChance + coinChance + lowValueWeaponPartsChance))
                    {
                        SelectLowValueWeaponPart(out count, out ID);
                        SetGiftUI(i, count, lowValueWeaponParts[ID].itemSprite);
                    }
                    else if (rnd >= (drinksChance + fruitsChance + sweetiesChance + coinChance + lowValueWeaponPartsChance) 
                        && rnd < (drinksChance + fruitsChance + sweetiesChance + coinChance + lowValueWeaponPartsChance + highValueWeaponPartsChance))
                    {
                        SelectHighValueWeaponPart(out count, out ID);
                        SetGiftUI(i, count, highValueWeaponParts[ID].itemSprite);
                    }
                    else
                    {
                        SelectWeapon(out count, out ID);
                        // Weapon slots pass -1 so SetGiftUI leaves their count text empty.
                        SetGiftUI(i, -1, weapons[ID].itemSprite);
                    }                  
                }

                // Each reward was already saved by its Select call; this persists the pack count
                // as reduced by the consumption above.
                saveLoadService.SaveProperty("chancePack", propertyService.GetItValue("chancePack", 0));
                panelObject.SetActive(true);
                panelAnim.SetTrigger("Open");

                RefreshChancePackRelateds();
                // Close is looked up by name, so renaming it breaks the scheduled hide. The panel
                // stays visible for five seconds.
                Invoke("Close", 5f);
            }
        }

        private void Close()
        {
            panelObject.SetActive(false);
        }

        /// <summary>
        /// giftID picks one of the five slots, 1 to 5, and any other value is ignored. A count of
        /// -1 clears the slot's text instead of printing a number.
        /// </summary>
        private void SetGiftUI(int giftID, int count, Sprite spr)
        {
            switch (giftID)
            {
                case 1:
                    giftImage1.sprite = spr;
                    if (count == -1)
                        giftCountText1.text = string.Empty;
                    else
                        giftCountText1.text = count.ToString();
                    break;
                case 2:
                    giftImage2.sprite = spr;
                    if (count == -1)
                        giftCountText2.text = string.Empty;
                    else
                        giftCountText2.text = count.ToString();
                    break;
                case 3:
                    giftImage3.sprite = spr;
                    if (count == -1)
                        giftCountText3.text = string.Empty;
                    else
                        giftCountText3.text = count.ToString();
                    break;
                case 4:
                    giftImage4.sprite = spr;
                    if (count == -1)
                        giftCountText4.text = string.Empty;
                    else
                        giftCountText4.text = count.ToString();
                    break;
                case 5:
                    giftImage5.sprite = spr;
                    if (count == -1)
                        giftCountText5.text = string.Empty;
                    else
                        giftCountText5.text = count.ToString();
                    break;
                default:
                    break;
            }
        }

        private void SelectCoin(out int count)
        {
            // With default weights the total is 1.0. A roll below 0.5 gives lowAmountCoin (200), a
            // roll below 0.85 gives mediumAmountCoin (500), and anything higher gives
            // highAmountCoin (800).
            float rnd = Random.Range(0f, lowAmountCoinChance + mediumAmountCoinChance + highAmountCoinChance);

            if (rnd < lowAmountCoinChance)
                count = lowAmountCoin;
            else if (rnd >= lowAmountCoinChance && rnd < (lowAmountCoinChance + mediumAmountCoinChance))
                count = mediumAmountCoin;
            else
                count = highAmountCoin;

            // The coin total is updated and saved immediately, independent of the pack save in
            // Open.
            propertyService.AddItValue("coin", count);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin", 0));
        }

        /// <summary>
        /// Picks a random drink and quantity, adds the quantity to the property keyed by the
        /// drink's type name and saves that property. The index comes from the int overload of
        /// Random.Range, whose upper bound is exclusive, so it stays inside the array.
        /// </summary>
        private void SelectDrink(out int count,out int Id)
        {
            Id = Random.Range(0, drinks.Length);

            float rnd = Random.Range(0f, oneNormalItemChance + twoNormalItemChance + fiveNormalItemChance);

            // With default weights, a roll of 0.7 is not below 0.6 but is below 0.9, giving 2.
            // Rolls from 0.9 up give 3.
            if (rnd < oneNormalItemChance)
                count = 1;
            else if (rnd >= oneNormalItemChance && rnd < (oneNormalItemChance + twoNormalItemChance))
                count = 2;
            else
                count = 3;

            propertyService.AddItValue(drinks[Id].type.ToString(), count);
            saveLoadService.SaveProperty(drinks[Id].type.ToString(), propertyService.GetItValue(drinks[Id].type.ToString(), 0));
        }

        /// <summary>
        /// Same steps as SelectDrink, applied to the sweeties pool.
        /// </summary>
        private void SelectSweety(out int count, out int Id)
        {
            Id = Random.Range(0, sweeties.Length);

            float rnd = Random.Range(0f, oneNormalItemChance + twoNormalItemChance + fiveNormalItemChance);

            if (rnd < oneNormalItemChance)
                count = 1;
            else if (rnd >= oneNormalItemChance && rnd < (oneNormalItemChance + twoNormalItemChance))
                count = 2;
            else
                count = 3;

            propertyService.AddItValue(sweeties[Id].type.ToString(),count);
            saveLoadService.SaveProperty(sweeties[Id].type.ToString(), propertyService.GetItValue(sweeties[Id].type.ToString(), 0));
        }

        /// <summary>
        /// Same steps as SelectDrink, applied to the fruits pool.
        /// </summary>
        private void SelectFruit(out int count, out int Id)
        {
            Id = Random.Range(0, fruits.Length);

            float rnd = Random.Range(0f, oneNormalItemChance + twoNormalItemChance + fiveNormalItemChance);

            if (rnd < oneNormalItemChance)
                count = 1;
            else if (rnd >= oneNormalItemChance && rnd < (oneNormalItemChance + twoNormalItemChance))
                count = 2;
            else
                count = 3;

            propertyService.AddItValue(fruits[Id].type.ToString(), count);
            saveLoadService.SaveProperty(fruits[Id].type.ToString(), propertyService.GetItValue(fruits[Id].type.ToString(), 0));
        }

        /// <summary>
        /// Same steps as SelectDrink, applied to the low-value weapon part pool.
        /// </summary>
        private void SelectLowValueWeaponPart(out int count, out int Id)
        {
            Id = Random.Range(0, lowValueWeaponParts.Length);

            float rnd = Random.Range(0f, oneNormalItemChance + twoNormalItemChance + fiveNormalItemChance);

            if (rnd < oneNormalItemChance)
                count = 1;
            else if (rnd >= oneNormalItemChance && rnd < (oneNormalItemChance + twoNormalItemChance))
                count = 2;
            else
                count = 3;

            propertyService.AddItValue(lowValueWeaponParts[Id].type.ToString(), count);
            saveLoadService.SaveProperty(lowValueWeaponParts[Id].type.ToString(), propertyService.GetItValue(lowValueWeaponParts[Id].type.ToString(), 0));
        }

        /// <summary>
        /// Like SelectDrink but weighted by the special-item chances. With the defaults, a roll
        /// below 0.75 gives 1, a roll below 0.95 gives 2, and anything higher gives 3.
        /// </summary>
        private void SelectHighValueWeaponPart(out int count, out int Id)
        {
            Id = Random.Range(0, highValueWeaponParts.Length);

            float rnd = Random.Range(0f, oneSpecialItemChance + twoSpecialItemChance + fiveSpecialItemChance);

            if (rnd < oneSpecialItemChance)
                count = 1;
            else if (rnd >= oneSpecialItemChance && rnd < (oneSpecialItemChance + twoSpecialItemChance))
                count = 2;
            else
                count = 3;

            propertyService.AddItValue(highValueWeaponParts[Id].type.ToString(), count);
            saveLoadService.SaveProperty(highValueWeaponParts[Id].type.ToString(), propertyService.GetItValue(highValueWeaponParts[Id].type.ToString(), 0));
        }

        /// <summary>
        /// Picks a random weapon. If the weapon manager knows its type, the weapon is unlocked, its
        /// current strength is restored to its full strength, and both are saved. Open shows weapon
        /// slots without a number.
        /// </summary>
        private void SelectWeapon(out int count, out int Id)
        {
            Id = Random.Range(0, weapons.Length);

            float rnd = Random.Range(0f, oneNormalItemChance + twoNormalItemChance + fiveNormalItemChance);

            if (rnd < oneNormalItemChance)
                count = 1;
            else if (rnd >= oneNormalItemChance && rnd < (oneNormalItemChance + twoNormalItemChance))
                count = 2;
            else
                count = 3;

            WeaponSystem.Weapon weapon = null;
            // If the type is unknown, nothing is granted or saved, though Open still shows the
            // weapon's sprite.
            if (asgharContext.gameService.weaponManager.TryGetWeapon(weapons[Id].type, ref weapon))
            {
                asgharContext.gameService.weaponManager.SetWeaponUnlocked(weapons[Id].type);
                weapon.currentStrenght = weapon.strenght;
                saveLoadService.SaveWeaponUnlocked(weapon, true);
                saveLoadService.SaveWeaponStrength(weapon);
            }
        }
    }
}
