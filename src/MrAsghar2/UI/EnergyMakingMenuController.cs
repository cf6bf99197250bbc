/*
 * Lets the player combine one sweety, one fruit and one drink into energy. Each select button
 * opens the shared item list filled with the owned foods of one type, and each item button gets
 * this controller as its IItemUser. A SetSelected method stores the choice, shows its sprite,
 * closes the list and recomputes the energy total. Only when all three slots are filled does the
 * make button become usable; MakeEnergy then credits the summed energy, takes one of each food
 * from the player's properties, saves the new counts and resets the menu.
 */
using System;
using Minigame;
using Sky.Audio;
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    /// <summary>
    /// Service references are read from the context in Awake, so the context has to be assigned
    /// before this object wakes.
    /// </summary>
    public class EnergyMakingMenuController : MonoService, IItemUser
    {
        public ItemListMenu listMenu;

        [Space(5)]
        public GameObject panel;
        public Button openButton;
        public Button closeButton;

        [Space(5)]
        public Image selectedSweetyImage;
        public Image selectedFruitImage;
        public Image selectedDrinkImage;

        [Space(5)]
        public Button selectSweetyButton;
        public Button selectFruitButton;
        public Button selectDrinkButton;

        [Space(5)]
        public Button makeButton;
        public Text makeButtonText;

        
        [Space(5)]
        public string faEnergy;

        private GameService gameService;
        private PlayerPropertyService propertyService;
        private SaveLoadService saveLoadService;

        /// <summary>
        /// Current picks, null until chosen; ResetMenu clears all three.
        /// </summary>
        private FoodItem selectedSweety;
        private FoodItem selectedDrink;
        private FoodItem selectedFruit;

        /// <summary>
        /// Sum of the energy of the chosen foods, rebuilt by CheckToActiveMakeEnergyButton and
        /// credited by MakeEnergy.
        /// </summary>
        private int totalEnergy;

        private void Awake()
        {
            gameService = ((MrAsgharContext) context).gameService;
            propertyService = ((MrAsgharContext) context).playerPropertyService;
            saveLoadService = ((MrAsgharContext) context).saveLoadService;
            
            makeButton.onClick.AddListener(MakeEnergy);
            openButton.onClick.AddListener(OpenPanel);
            closeButton.onClick.AddListener(ClosePanel);
            selectSweetyButton.onClick.AddListener(OpenSweetyList);
            selectFruitButton.onClick.AddListener(OpenFruitList);
            selectDrinkButton.onClick.AddListener(OpenDrinkList);
        }

        /// <summary>
        /// Returns the menu to its empty state: no picks, hidden slot images, total 0 and a
        /// disabled make button. It runs on every open and after each make, so stale picks never
        /// carry over.
        /// </summary>
        void ResetMenu()
        {
            makeButton.interactable = false;
            // Zero placeholder shown before any pick.
            makeButtonText.text = faEnergy + " 0";
            selectedSweety = null;
            selectedDrink = null;
            selectedFruit = null;
            selectedSweetyImage.enabled = false;
            selectedDrinkImage.enabled = false;
            selectedFruitImage.enabled = false;
            totalEnergy = 0;
        }

        public void OpenPanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panel.SetActive(true);
            // Reset comes after activation, so the panel always opens empty even if it was closed
            // mid-selection.
            ResetMenu();
        }

        public void ClosePanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panel.SetActive(false);
        }

        public void OpenSweetyList()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            listMenu.Open();
            // Only foods of the sweety type that the item manager reports as available are
            // offered.
            var items = gameService.itemManager.GetAvailableFoods(FoodType.Sweety);
            // Exactly items.Count buttons are requested, so button i is paired with item i.
            var buttons = listMenu.MakeItemButton(items.Count);
            for (var i = 0; i < buttons.Count; i++)
            {
                var item = items[i];

                // Passing this controller lets the item button report the chosen item back to it.
                buttons[i].GetComponent<ItemButton>().Init(item,this);
            }
        }

        public void OpenFruitList()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            listMenu.Open();
            // Same flow as the sweety list, with fruit items.
            var items = gameService.itemManager.GetAvailableFoods(FoodType.Fruit);
            var buttons = listMenu.MakeItemButton(items.Count);
            for (var i = 0; i < buttons.Count; i++)
            {
                var item = items[i];

                buttons[i].GetComponent<ItemButton>().Init(item,this);
            }
        }

        public void OpenDrinkList()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            listMenu.Open();
            // Same flow as the sweety list, with drink items.
            var items = gameService.itemManager.GetAvailableFoods(FoodType.Drink);
            var buttons = listMenu.MakeItemButton(items.Count);
            for (var i = 0; i < buttons.Count; i++)
            {
                var item = items[i];

                buttons[i].GetComponent<ItemButton>().Init(item,this);
            }
        }


        /// <summary>
        /// Rebuilds the total from scratch on each pick, so replacing a choice does not double
        /// count. With a drink of 2, a fruit of 3 and no sweety yet, totalEnergy is 5 and the
        /// button reads "5" plus the label but stays disabled.
        /// </summary>
        void CheckToActiveMakeEnergyButton()
        {
            totalEnergy = 0;
            if (selectedDrink != null)
            {
                totalEnergy += selectedDrink.energy;
            }
            if (selectedFruit != null)
            {
                totalEnergy += selectedFruit.energy;
            }
            if (selectedSweety != null)
            {
                totalEnergy += selectedSweety.energy;
            }
            
            makeButtonText.text = totalEnergy.ToString() + " " + faEnergy;

            // The button is only switched on here and only switched off in ResetMenu, so once all
            // three slots are filled it stays usable until the next reset.
            if (selectedDrink != null && selectedFruit != null && selectedSweety != null)
            {
                makeButton.interactable = true;
            }
        }


        public void SetSelectedFruit(FoodItem item)
        {
            selectedFruit = item;
            selectedFruitImage.enabled = true;
            // The sprite comes from the picked item, so item must not be null.
            selectedFruitImage.sprite = item.spr;
          
            // Closing the list after a pick returns the player to the three slots.
            listMenu.Close();
            CheckToActiveMakeEnergyButton();
        }

        public void SetSelectedDrink(FoodItem item)
        {
            selectedDrink = item;
            selectedDrinkImage.enabled = true;
            selectedDrinkImage.sprite = item.spr;
         
            listMenu.Close();
            CheckToActiveMakeEnergyButton();
        }

        public void SetSelectedSweety(FoodItem item)
        {
            selectedSweety = item;
            selectedSweetyImage.enabled = true;
            selectedSweetyImage.sprite = item.spr;
          
            listMenu.Close();
            CheckToActiveMakeEnergyButton();
        }

        /// <summary>
        /// Runs from the make button, which is enabled only once all three foods are chosen; the
        /// code reads all three picks.
        /// </summary>
        public void MakeEnergy()
        {
            AudioContext2D.Instance.PlaySFX("RareUI",1);
            // The total is credited first, then one unit of each chosen food is consumed.
            gameService.OnProductProduced("energy",totalEnergy,DateTime.UtcNow);
            
            // Each food is stored as an integer property keyed by its model enum's name, so the
            // same key is used to consume, read back and save.
            propertyService.TryConsumeItValue(selectedFruit.fruitModel.ToString(),1);
            propertyService.TryConsumeItValue(selectedDrink.drinkModel.ToString(),1);
            propertyService.TryConsumeItValue(selectedSweety.sweetyModel.ToString(),1);
            
            // After consuming, the current count is read back (0 if missing) and written to
            // storage so the saved amount matches memory.
            var count = propertyService.GetItValue(selectedFruit.fruitModel.ToString(),0);
            saveLoadService.SaveProperty(selectedFruit.fruitModel.ToString(),count);
            
            count = propertyService.GetItValue(selectedDrink.drinkModel.ToString(),0);
            saveLoadService.SaveProperty(selectedDrink.drinkModel.ToString(),count);
            
            count = propertyService.GetItValue(selectedSweety.sweetyModel.ToString(),0);
            saveLoadService.SaveProperty(selectedSweety.sweetyModel.ToString(),count);
            
            // Resetting before hiding leaves the menu empty for the next OpenPanel.
            ResetMenu();
            panel.SetActive(false);
        }
    }
}
