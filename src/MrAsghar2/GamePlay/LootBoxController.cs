/*
 * Spawns randomized loot from a box. SplashLoots rolls an item count and starts a coroutine. For
 * each splash, the coroutine picks a category by weighted chance, then picks an item inside it by
 * its own weight, instantiates it at lootSplashPoint and throws it with a random impulse. Init
 * must supply the level controller first, and Start zeroes the chances of empty categories and
 * sums each category's item weights. Per-category caps retire a category once reached, and a
 * picked coin spawns several copies. After the last splash the end callback fires and pointers are
 * placed over the loot; mission-only mode spawns just the mission item.
 */
using OpenFramework;
using Sky.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MrAsghar2.GamePlay
{
    public class LootBoxController : MonoService
    {
        /// <summary>
        /// Raised as soon as SplashLoots is called, before the item count is rolled, even when no
        /// loot follows.
        /// </summary>
        public UnityAction OnScavengeStart;
        /// <summary>
        /// Raised only from the regular loot path after the last splash; mission-only boxes and
        /// boxes that roll zero items never raise it.
        /// </summary>
        public UnityAction OnScavengeEnd;

        /// <summary>
        /// When set, the box spawns only missionItem and skips the random loot, and a zero item
        /// roll does not make SplashLoots return false.
        /// </summary>
        public bool justMissionItem;
        public LootBoxItem missionItem;

        [Space(8)]
        public float scavengingTime = 2;
        [Space(8)]
        public float splashDelay = 0.15f;
        [Space(8)]
        public float foodChance = 0.45f;
        public float weaponPartsChance = 0.45f;
        public float weaponChance = 0.05f;
        public float otherItemsChance = 0.05f;

        [Space(8)]
        public int includeItemsCount_min;
        public int includeItemsCount_max = 3;

        [Space(8)]
        public int foodCount_max = 1;
        [Space(8)]
        public List<LootBoxItem> foodItems;
        [Space(4)]
        public int weaponPartCount_max = 2;
        public List<LootBoxItem> weaponPartsItems;
        [Space(4)]
        public int weaponCount_max = 1;
        public List<LootBoxItem> weaponItems;
        [Space(4)]
        public int otherItemsCount_max = 1;
        public List<LootBoxItem> otherItems;

        [Space(8)]
        public int minCoinCount = 3;
        public int maxCoinCount = 8;
        /// <summary>
        /// Copy count rolled for the current coin pick and read by the multi-copy spawn loop.
        /// </summary>
        private int coinCount = 1;


        [Space(8)]
        public Transform lootSplashPoint;
        private bool init;

        /// <summary>
        /// Sum of itemChance over foodItems, giving the roll range for picking within the food
        /// category; the next three totals do the same for their lists.
        /// </summary>
        private float totalFoodsChance;

        private float totalWeaponPartsChance;

        private float totalWeaponsChance;

        private float totalOtherItemsChance;

        private LevelController levelController;

        private MrAsgharContext asgharContext;
        /// <summary>
        /// Set when the current splash picked a coin, which switches the spawn step to the
        /// multi-copy loop; it is cleared at the start of every splash.
        /// </summary>
        private bool coinSelected;

        void Start()
        {
            asgharContext = (MrAsgharContext)context;

            // Zeroing empty categories keeps the top-level roll from landing in a category with
            // nothing to pick.
            foodChance = foodItems.Count > 0 ? foodChance : 0;
            weaponPartsChance = weaponPartsItems.Count > 0 ? weaponPartsChance : 0;
            weaponChance = weaponItems.Count > 0 ? weaponChance : 0;
            otherItemsChance = otherItems.Count > 0 ? otherItemsChance : 0;

            // The totals are added onto the fields with +=, so they hold the list sums only
            // because this runs once, from Start.
            CalculateTotalChances();
        }

        /// <summary>
        /// Supplies the level controller handed to every spawned item; until this runs, SplashLoots
        /// only logs a warning and spawns nothing.
        /// </summary>
        public void Init(LevelController levelController)
        {
            this.levelController = levelController;
            init = true;
        }

        /// <summary>
        /// Returns false only when not in mission mode and the roll is zero. It still returns true
        /// when Init has not been called, even though nothing spawns.
        /// </summary>
        public bool SplashLoots()
        {
            if (OnScavengeStart != null)
                OnScavengeStart();

            int itemsCount = Random.Range(includeItemsCount_min, includeItemsCount_max + 1);
            if (!justMissionItem && itemsCount == 0)
            {
                return false;
            }

            if (init)
            {
                // Started by name so the rolled count can be passed as the coroutine argument.
                StartCoroutine("cSplashLoots", itemsCount);
            }
            else
            {
                Debug.LogWarning("loot box not inited!");
            }
            return true;
        }

        /// <summary>
        /// Spawns over several frames. Each splash first retires capped categories and stops early
        /// once every weight is zero, so fewer than splashCount items can appear.
        /// </summary>
        IEnumerator cSplashLoots(int splashCount)
        {
            GameObject selectedItem;
            // Fallback pick: when no item range matches a roll, the spawn reuses the current
            // selection, which starts as the first food item.
            selectedItem = foodItems.Count > 0 ? foodItems[0].itemObject : null;

            if (justMissionItem)
            {
                // A mission box without a mission object spawns nothing, and it never enters the
                // loot loop below.
                if (missionItem.itemObject != null)
                {
                    var spawned = Instantiate(missionItem.itemObject, lootSplashPoint.position, Quaternion.identity);

                    var lootController = spawned.GetComponent<LootItemController>();
                    lootController.Init(asgharContext.playerPropertyService, asgharContext.saveLoadService, levelController);
                    lootController.SetMissionItem();

                    Rigidbody2D rigidBody = spawned.GetComponent<Rigidbody2D>();
                    // Integer Random.Range excludes its upper bound, so the impulse is -30..29
                    // sideways and 75..124 upward.
                    Vector2 force = new Vector2(Random.Range(-30, 30), Random.Range(75, 125));
                    rigidBody.AddForce(force, ForceMode2D.Impulse);
                }
            }
            if (!justMissionItem && splashCount > 0)
            {
                int counter = 0;
                int foodCount = 0;
                int weaponPartsCount = 0;
                int weaponCount = 0;
                int otherCount = 0;

                float chance = 0;
                float ic = 0;

                while (counter < splashCount)
                {
                    coinSelected = false;
                    // These lines write the instance fields, so a weight zeroed here stays zero
                    // for the rest of the loop.
                    foodChance = foodCount >= foodCount_max ? 0 : foodChance;
                    weaponPartsChance = weaponPartsCount >= weaponPartCount_max ? 0 : weaponPartsChance;
                    weaponChance = weaponCount >= weaponCount_max ? 0 : weaponChance;
                    otherItemsChance = otherCount >= otherItemsCount_max ? 0 : otherItemsChance;
                    // With every category capped or empty, the loop ends before reaching
                    // splashCount.
                    if (foodChance + weaponPartsChance + weaponChance + otherItemsChance <= 0)
                        break;

                    ic = 0;
                    // Float Random.Range includes both ends, so the roll lies in [0, sum of active
                    // weights]. The else-if chain maps it onto consecutive ranges in the order
                    // food, weapon parts, weapons, other.
                    chance = Random.Range(0f, foodChance + weaponPartsChance + weaponChance + otherItemsChance);

                    if (chance >= 0 && chance < foodChance) // Food
                    {
                        // A second roll is made within the category. The loop walks the list,
                        // adding each itemChance to ic, until the roll falls in [ic, ic +
                        // itemChance). With weights 2 and 1 (total 3), a roll of 2.4 misses [0,2),
                        // ic becomes 2, and the roll hits [2,3), so the second item is chosen.
                        chance = Random.Range(0f, totalFoodsChance);

                        for (int i = 0; i <= foodItems.Count - 1; i++)
                        {
                            if (chance >= ic && chance < ic + foodItems[i].itemChance)
                            {
                                selectedItem = foodItems[i].itemObject;
                                break;
                            }
                            ic += foodItems[i].itemChance;
                        }
                        // Counted even when no item range matched, so the cap still advances.
                        foodCount += 1;
                    }
                    else if (chance >= foodChance && chance < foodChance + weaponPartsChance) // Weapon Part
                    {
                        chance = Random.Range(0f, totalWeaponPartsChance);

                        for (int i = 0; i <= weaponPartsItems.Count - 1; i++)
                        {
                            if (chance >= ic && chance < ic + weaponPartsItems[i].itemChance)
                            {
                                selectedItem = weaponPartsItems[i].itemObject;
                                break;
                            }
                            ic += weaponPartsItems[i].itemChance;
                        }
                        weaponPartsCount += 1;
                    }
                    else if (chance >= foodChance + weaponPartsChance && chance < (foodChance + weaponPartsChance + weaponChance)) // Weapon
                    {
                        chance = Random.Range(0f, totalWeaponsChance);

                        for (int i = 0; i <= weaponItems.Count - 1; i++)
                        {
                            if (chance >= ic && chance < ic + weaponItems[i].itemChance)
                            {
                                selectedItem = weaponItems[i].itemObject;
                                break;
                            }
                            ic += weaponItems[i].itemChance;
                        }
                        weaponCount += 1;
                    }
                    else if (chance >= (foodChance + weaponPartsChance + weaponChance) && chance < (foodChance + weaponPartsChance + weaponChance + otherItemsChance)) // Other
                    {
                        chance = Random.Range(0f, totalOtherItemsChance);

                        for (int i = 0; i <= otherItems.Count - 1; i++)
                        {
                            if (chance >= ic && chance < ic + otherItems[i].itemChance)
                            {
                                selectedItem = otherItems[i].itemObject;

                                // Picked entries from otherItems are checked for the coin type, so
                                // their prefab must carry a LootItemController.
                                var lootItemController = selectedItem.GetComponent<LootItemController>();
                                if (lootItemController.otherIntModel == OtherIntItem.Coin)
                                {
                                    coinSelected = true;
                                    coinCount = Random.Range(minCoinCount, maxCoinCount + 1);
                                }

                                break;
                            }

                            ic += otherItems[i].itemChance;
                        }
                        otherCount += 1;
                    }

                    if (coinSelected)
                    {
                        // Each coin copy is instantiated, initialized and thrown separately, 0.05
                        // s apart, before the regular splashDelay wait.
                        for (int i = 0; i < coinCount; i++)
                        {
                            var spaw = Instantiate(selectedItem, lootSplashPoint.position, Quaternion.identity);
                            var lootController = spaw.GetComponent<LootItemController>();
                            lootController.Init(asgharContext.playerPropertyService, asgharContext.saveLoadService, levelController);

                            Rigidbody2D rigidBody = spaw.GetComponent<Rigidbody2D>();
                            Vector2 force = new Vector2(Random.Range(-30, 30), Random.Range(75, 125));
                            rigidBody.AddForce(force, ForceMode2D.Impulse);
                            yield return new WaitForSeconds(.05f);
                        }
                    }
                    else
                    {
                        // Non-coin picks spawn one instance, initialized with the property and
                        // save services so it can credit the player when clicked.
                        var spawned = Instantiate(selectedItem, lootSplashPoint.position, Quaternion.identity);
                        var lootController = spawned.GetComponent<LootItemController>();
                        lootController.Init(asgharContext.playerPropertyService, asgharContext.saveLoadService, levelController);

                        Rigidbody2D rigidBody = spawned.GetComponent<Rigidbody2D>();
                        Vector2 force = new Vector2(Random.Range(-30, 30), Random.Range(75, 125));
                        rigidBody.AddForce(force, ForceMode2D.Impulse);
                    }

                    counter += 1;
                    yield return new WaitForSeconds(splashDelay);
                }

                if (OnScavengeEnd != null)
                    OnScavengeEnd();

                // Pointers take each item's position at the moment PointItems runs, which is one
                // second after the last splash.
                yield return new WaitForSeconds(1.0f);
                // With no LootItemPointer in the scene, this step is skipped.
                if (LootItemPointer.instance != null)
                {
                    LootItemPointer.instance.PointItems();
                }
            }
        }

        /// <summary>
        /// If a list's weights sum to zero, every roll within that category is 0, no range matches,
        /// and the previous selection is reused.
        /// </summary>
        void CalculateTotalChances()
        {
            for (int i = 0; i < foodItems.Count; i++) // calculate foods chance
            {
                totalFoodsChance += foodItems[i].itemChance;
            }
            for (int i = 0; i < weaponPartsItems.Count; i++) // calculate weapon parts chance
            {
                totalWeaponPartsChance += weaponPartsItems[i].itemChance;
            }
            for (int i = 0; i < weaponItems.Count; i++) // calculate weapon chance
            {
                totalWeaponsChance += weaponItems[i].itemChance;
            }
            for (int i = 0; i < otherItems.Count; i++) // calculate otherItems chance
            {
                totalOtherItemsChance += otherItems[i].itemChance;
            }
        }
    }

    /// <summary>
    /// Inspector-editable entry pairing a loot prefab with its relative weight within its category
    /// list.
    /// </summary>
    [System.Serializable]
    public class LootBoxItem
    {
        public GameObject itemObject;
        public float itemChance;
    }
}
