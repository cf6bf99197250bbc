/*
 * Lets the player pick one fruit, one drink and one sweety from their available foods, then spend
 * coins to raise the current character one level with them. Each select button fills the shared
 * ItemListMenu with ItemButtons bound to this menu as their IItemUser. Clicking one calls back
 * into a Set* method, which shows that food's energy as the bonus for one stat and re-checks
 * whether upgrading is allowed. UpgradeCharacter charges the coin cost for the next level, applies
 * the three energies, takes one of each food, saves, and redraws. Awake caches the context and the
 * current character, and everything else relies on those.
 */
using MrAsghar2.Character;
using MrAsghar2.UI;
using Sky.Audio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OpenFramework;
using UnityEngine.Events;

namespace MrAsghar2.UI
{
    public class CharacterUpgradeMenu : OpenFramework.MonoService , IItemUser
    {
        #region Events
        /// <summary>
        /// Raised after the matching food has been stored and shown; each is null-checked, so
        /// having no subscriber is fine.
        /// </summary>
        public UnityAction OnSweetySelected;
        public UnityAction OnDrinkSelected;
        public UnityAction OnFruitSelected;
        #endregion

        public ItemListMenu listMenu;
        [Space(7f)]
        public Image selectedSweetyImage;
        public Image selectedFruitImage;
        public Image selectedDrinkImage;
        [Space(7f)]
        public Button selectSweetyButton;
        public Button selectFruitButton;
        public Button selectDrinkButton;
        [Space(7f)]
        public Text characterLevelText;
        [Space(7f)]
        public Text upgradeCostText;
        public Text upgradeHintText;
        [Space(7f)]
        public Text currentPowerText;
        public Text currentSpeedText;
        public Text currentChanceText;
        [Space(7f)]
        public Text additionPowerText;
        public Text additionSpeedText;
        public Text additionChanceText;
        [Space(7f)]
        public Button upgradeButton;
        [Space(7f)]
        public string levelFa;
        public string coinFa;
        public string upgradeHintFa;
        /// <summary>
        /// The base context is cast once in Awake; if the context is a different type, the cast
        /// throws there.
        /// </summary>
        MrAsgharContext asgharContext;
        /// <summary>
        /// Each selection is null until picked and is cleared again by ResetMenu; the upgrade
        /// button needs all three to be set.
        /// </summary>
        FoodItem selectedSweety;
        FoodItem selectedDrink;
        FoodItem selectedFruit;
        /// <summary>
        /// Cached in Awake and replaced through the out argument after each upgrade, so the stats
        /// shown follow the upgraded record.
        /// </summary>
        CharacterAbilities currentCharacter;
        void Awake()
        {
            asgharContext = (MrAsgharContext)context;
            currentCharacter = asgharContext.gameService.charactersManager.currentCharacter;
            selectSweetyButton.onClick.AddListener(OpenSweetyList);
            selectFruitButton.onClick.AddListener(OpenFruitList);
            selectDrinkButton.onClick.AddListener(OpenDrinkList);
            upgradeButton.onClick.AddListener(UpgradeCharacter);
        }
        /// <summary>
        /// Returns the menu to its unpicked state and shows the character's current stats. The hint
        /// and cost refer to the next level: at level 3 the hint shows 4 and the cost is
        /// CharacterUpgradeCost.Get(4). The button is disabled because all three picks are now
        /// null.
        /// </summary>
        public void ResetMenu()
        {
            selectedSweety = null;
            selectedDrink = null;
            selectedFruit = null;

            additionChanceText.text = string.Empty;
            additionPowerText.text = string.Empty;
            additionSpeedText.text = string.Empty;

            selectedSweetyImage.enabled = false;
            selectedDrinkImage.enabled = false;
            selectedFruitImage.enabled = false;

            currentPowerText.text = currentCharacter.NonEfficentAttackPower.ToString();
            currentSpeedText.text = currentCharacter.NonEfficentWalkSpeed.ToString();
            currentChanceText.text = currentCharacter.TotalChance.ToString();

            characterLevelText.text = levelFa + " " + currentCharacter.level.ToString();
            upgradeHintText.text = upgradeHintFa + " " + (currentCharacter.level + 1).ToString();
            upgradeCostText.text = coinFa + " " + CharacterUpgradeCost.Get(currentCharacter.level + 1).ToString();
            upgradeButton.interactable = false;
        }
        /// <summary>
        /// Enables upgrading only below LevelCap with all three foods chosen; with a fruit and a
        /// drink but no sweety, the button stays off. This is re-run after every selection.
        /// </summary>
        private void CheckToActiveUpgradeButton()
        {
            if (currentCharacter.level < CharacterUpgradeCost.LevelCap && selectedDrink != null && selectedFruit != null && selectedSweety != null)
            {
                upgradeButton.interactable = true;
            }
            else
            {
                upgradeButton.interactable = false;
            }
        }
        /// <summary>
        /// Asks the item manager for the available sweety foods and resizes the list to that count.
        /// MakeItemButton returns exactly that many buttons, so index i matches sweetys[i]. With
        /// zero foods the list is emptied and the loop does not run.
        /// </summary>
        public void OpenSweetyList()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            listMenu.Open();
            List<FoodItem> sweetys = asgharContext.gameService.itemManager.GetAvailableFoods(FoodType.Sweety);
            List<Button> buttons = listMenu.MakeItemButton(sweetys.Count);
            for (int i = 0;i < buttons.Count;i++)
            {
                buttons[i].GetComponent<ItemButton>().Init(sweetys[i], this);
            }
        }
        /// <summary>
        /// Follows the same steps as OpenSweetyList, filtered to fruit foods.
        /// </summary>
        public void OpenFruitList()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            listMenu.Open();
            List<FoodItem> fruits = asgharContext.gameService.itemManager.GetAvailableFoods(FoodType.Fruit);
            List<Button> buttons = listMenu.MakeItemButton(fruits.Count);
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].GetComponent<ItemButton>().Init(fruits[i], this);
            }
        }
        /// <summary>
        /// Follows the same steps as OpenSweetyList, filtered to drink foods.
        /// </summary>
        public void OpenDrinkList()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            listMenu.Open();
            List<FoodItem> drinks = asgharContext.gameService.itemManager.GetAvailableFoods(FoodType.Drink);
            List<Button> buttons = listMenu.MakeItemButton(drinks.Count);
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].GetComponent<ItemButton>().Init(drinks[i],this);
            }
        }

        #region Item Utilize
        /// <summary>
        /// Replaces any earlier fruit pick and shows its energy as the power bonus. Closing the
        /// list here also plays its close sound.
        /// </summary>
        public void SetSelectedFruit(FoodItem item)
        {
            selectedFruit = item;
            selectedFruitImage.enabled = true;
            selectedFruitImage.sprite = item.spr;
            additionPowerText.text = "+"+item.energy.ToString();
            listMenu.Close();
            CheckToActiveUpgradeButton();
            if (OnFruitSelected != null)
            {
                OnFruitSelected.Invoke();
            }
        }
        /// <summary>
        /// Replaces any earlier drink pick; the drink's energy is shown as the speed bonus.
        /// </summary>
        public void SetSelectedDrink(FoodItem item)
        {
            selectedDrink = item;
            selectedDrinkImage.enabled = true;
            selectedDrinkImage.sprite = item.spr;
            additionSpeedText.text = "+" + item.energy.ToString();
            listMenu.Close();
            CheckToActiveUpgradeButton();
            if (OnDrinkSelected != null)
            {
                OnDrinkSelected.Invoke();
            }
        }
        /// <summary>
        /// Replaces any earlier sweety pick; the sweety's energy is shown as the chance bonus.
        /// </summary>
        public void SetSelectedSweety(FoodItem item)
        {
            selectedSweety = item;
            selectedSweetyImage.enabled = true;
            selectedSweetyImage.sprite = item.spr;
            additionChanceText.text = "+" + item.energy.ToString();
            listMenu.Close();
            CheckToActiveUpgradeButton();
            if (OnSweetySelected != null)
            {
                OnSweetySelected.Invoke();
            }
        }
        /// <summary>
        /// The coin check comes first, and nothing else changes unless the coins are taken. If they
        /// are not, the no-coin message is shown and the three picks are kept for another try.
        /// </summary>
        public void UpgradeCharacter()
        {
            // The "coin" property has to cover the cost of the next level; for example, a level 2
            // character is charged CharacterUpgradeCost.Get(3).
            if (asgharContext.playerPropertyService.TryConsumeItValue("coin", CharacterUpgradeCost.Get(currentCharacter.level + 1)))
            {
                AudioContext2D.Instance.PlaySFX("RareUI", 1);
                //Do Upgrade
                asgharContext.gameService.charactersManager.TryUpgradeCharacter(currentCharacter.character, selectedFruit.energy, selectedDrink.energy, selectedSweety.energy, out currentCharacter);
                asgharContext.saveLoadService.SaveCharacterAbility(currentCharacter.character, currentCharacter);
                //Remove Used items
                asgharContext.playerPropertyService.TryConsumeItValue(selectedFruit.fruitModel.ToString(), 1);
                asgharContext.playerPropertyService.TryConsumeItValue(selectedDrink.drinkModel.ToString(), 1);
                asgharContext.playerPropertyService.TryConsumeItValue(selectedSweety.sweetyModel.ToString(), 1);
                // Reads the remaining count back after the consume, defaulting to 0, and saves it
                // under the same key.
                int rest = asgharContext.playerPropertyService.GetItValue(selectedFruit.fruitModel.ToString(),0);
                asgharContext.saveLoadService.SaveProperty(selectedFruit.fruitModel.ToString(), rest);
                rest = asgharContext.playerPropertyService.GetItValue(selectedDrink.drinkModel.ToString(), 0);
                asgharContext.saveLoadService.SaveProperty(selectedDrink.drinkModel.ToString(), rest);
                rest = asgharContext.playerPropertyService.GetItValue(selectedSweety.sweetyModel.ToString(), 0);
                asgharContext.saveLoadService.SaveProperty(selectedSweety.sweetyModel.ToString(), rest);
                // Update HUD
                MainMenuUIContext.instance.mainMenuHUDManager.RefreshPlayerLevel();
                // Redraws from the replaced currentCharacter and disables the button until new
                // foods are picked.
                ResetMenu();
            }
            else
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }
        #endregion
    }
}
