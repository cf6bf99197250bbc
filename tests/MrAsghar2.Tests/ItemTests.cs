// Job 13's energy making through the booted game and its item lists, and ItemManager's rules on
// which foods are offered and which weapon parts are available.
using System.Linq;
using MrAsghar2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    public class ItemTests : GameTest
    {
        [Fact]
        public void EnergyMakingTurnsThreeHeldFoodsIntoTheirEnergySumUsesThemUpAndSaves()
        {
            // Held counts are saved before Boot so the booted game loads them; Banana at 0 shows
            // the menu's filtering.
            var save = new SaveLoadService();
            save.SaveProperty("Apple", 1);     // fruit, energy 1
            save.SaveProperty("Banana", 0);
            save.SaveProperty("MilkShake", 2); // drink, energy 3
            save.SaveProperty("Donut", 1);     // sweety, energy 2
            MrAsgharContext context = Boot();  // a first run: energy 9

            // The menu as the map's canvas holds it.
            var root = new GameObject("EnergyMaking");
            // The root stays inactive while every field is wired and is activated only once the
            // whole menu is in place.
            root.SetActive(false);
            var menu = root.AddComponent<EnergyMakingMenuController>();
            menu.openButton = Make<Button>("Open", root.transform);
            menu.panel = new GameObject("Panel");
            menu.panel.transform.SetParent(root.transform);
            menu.panel.SetActive(false);
            Transform panel = menu.panel.transform;
            menu.closeButton = Make<Button>("Close", panel);
            menu.selectSweetyButton = Make<Button>("Sweety", panel);
            menu.selectFruitButton = Make<Button>("Fruit", panel);
            menu.selectDrinkButton = Make<Button>("Drink", panel);
            menu.selectedSweetyImage = Make<Image>("SweetyImage", panel);
            menu.selectedFruitImage = Make<Image>("FruitImage", panel);
            menu.selectedDrinkImage = Make<Image>("DrinkImage", panel);
            menu.makeButton = Make<Button>("Make", panel);
            menu.makeButtonText = Make<Text>("MakeText", panel);
            ItemListMenu list = menu.listMenu = Make<ItemListMenu>("List", root.transform);
            list.menuPanel = new GameObject("ListPanel");
            list.menuPanel.transform.SetParent(list.transform);
            list.menuPanel.SetActive(false);
            list.closeButton = Make<Button>("ListClose", list.menuPanel.transform);
            list.scrollRect = Make<ScrollRect>("Scroll", list.menuPanel.transform);
            // One RectTransform serves as container, list rect and centre, so the buttons made for
            // each list are counted under the ScrollRect.
            list.buttonContainer = list.listRectTransform = list.scrollRect.GetComponent<RectTransform>();
            list.listCenterPos = list.scrollRect.GetComponent<RectTransform>();
            var item = Make<ItemButton>("ItemButton", list.menuPanel.transform);
            item.myBtn = list.itemButton = item.gameObject.AddComponent<Button>();
            list.itemButtonRect = item.GetComponent<RectTransform>();
            item.energyText = Make<Text>("Energy", item.transform);
            item.nameText = Make<Text>("Name", item.transform);
            item.itemImage = Make<Image>("Icon", item.transform);
            root.SetActive(true);

            Tap(menu.openButton);
            // Fruit, drink and sweety are chosen in turn, each by tapping the one item offered.
            foreach (Button select in new[] { menu.selectFruitButton, menu.selectDrinkButton, menu.selectSweetyButton })
            {
                Tap(select);
                Assert.Equal(1, list.buttonContainer.childCount);  // Banana, held 0 times, is not offered
                Tap(list.buttonContainer.GetChild(0).GetComponent<Button>());
            }
            // With all three slots filled, Make is usable.
            Assert.True(menu.makeButton.interactable);
            Tap(menu.makeButton);

            PlayerPropertyService props = context.playerPropertyService;
            // Energy 9 + Apple 1 + MilkShake 3 + Donut 2 = 15; each used food drops by one, and
            // the saved values match, -1 marking a key that was never written.
            Assert.Equal(15, props.GetItValue("energy"));
            Assert.Equal(new[] { 0, 1, 0 }, new[] { props.GetItValue("Apple"), props.GetItValue("MilkShake"), props.GetItValue("Donut") });
            Assert.Equal(new[] { 15, 0, 1, 0 }, new[] { "energy", "Apple", "MilkShake", "Donut" }.Select(n => save.LoadProperty(n, -1)));
            // Making also closes the menu's panel.
            Assert.False(menu.panel.activeSelf);
        }

        [Fact]
        public void OffersOnlyFoodsHeldAndAPartIsAvailableOnlyWhenHeld()
        {
            // Counts set directly: a food or part held 0 times, or never set like Wire or any
            // drink, counts as not held.
            var props = new PlayerPropertyService();
            props.SetItValue("Apple", 0);
            props.SetItValue("Lemon", 2);
            props.SetItValue("Screw", 1);
            props.SetItValue("Nail", 0);
            var items = new ItemManager(props);

            // Of the fruits only Lemon, held twice, is offered; Apple at 0 is left out, and no
            // drink is offered at all.
            Assert.Equal(new[] { "Lemon" }, items.GetAvailableFoods(FoodType.Fruit).Select(f => f.name));
            Assert.Empty(items.GetAvailableFoods(FoodType.Drink));
            Assert.True(items.CheckWeaponPartAvailable(WeaponPartsItem.Screw));
            Assert.False(items.CheckWeaponPartAvailable(WeaponPartsItem.Nail));
            Assert.False(items.CheckWeaponPartAvailable(WeaponPartsItem.Wire));
        }
    }
}
