/*
 * Makes a spawned loot item collectable by click. After Init supplies the property, save and level
 * services, the first mouse-down credits the item by type. It adds to the level's found counts and
 * the player's stored values, saves them and plays a pickup sound. The item is then flung upward
 * with heavy gravity, and 0.35 s later physics is turned off so Update can pull it toward the
 * object tagged PlayerCenter and destroy it on arrival. A pointer assigned by LootItemPointer is
 * hidden on collection, and mission items notify the level controller.
 */
using OpenFramework;
using Sky.Audio;
using UnityEngine;

namespace MrAsghar2.GamePlay
{
    public class LootItemController : MonoBehaviour
    {
        /// <summary>
        /// Amount credited per pickup for counted types; a coin prefab set to 3 adds 3 coins.
        /// </summary>
        public int itemCount = 1;

        /// <summary>
        /// Selects which of the model fields below is read on pickup; the others are ignored.
        /// </summary>
        public LootItemType type;
        public FoodType foodType;
        public FruitItem fruitModel;
        public DrinkItem drinkModel;
        public SweetyItem sweetyModel;
        public WeaponPartsItem weaponPartModel;
        public WeaponsItem weaponModel;
        public OtherIntItem otherIntModel;
        public OtherBoolItem otherBoolModel;

        /// <summary>
        /// Set by SetMissionItem; makes collection call the level controller's mission hook.
        /// </summary>
        private bool missionItem;

        private PlayerPropertyService propService;
        private SaveLoadService saveLoadService;
        private LevelController levelController;

        /// <summary>
        /// Clicks are ignored until Init has run.
        /// </summary>
        private bool inited;
        /// <summary>
        /// Stops the same item from being credited twice, and LootItemPointer reads it through
        /// Clicked to skip collected items.
        /// </summary>
        private bool clicked;

        /// <summary>
        /// Turned on by MoveToCharacter once physics is off; from then on Update moves the item.
        /// </summary>
        private bool moveToCharacter;
        private Transform characterCenter;
        private GameObject myPointer;

        public bool Clicked { get { return clicked; } }

        /// <summary>
        /// Each frame moves the item 15% of the remaining way to the character, so a gap of 10
        /// units becomes 8.5, then 7.225. Once the gap is 1 unit or less (squared distance 1), the
        /// item is destroyed.
        /// </summary>
        void Update()
        {
            if (moveToCharacter && characterCenter != null)
            {
                if ((transform.position - characterCenter.position).sqrMagnitude >  1)
                {
                    transform.position = Vector3.Lerp(transform.position, characterCenter.position, 0.15f);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        public void Init(PlayerPropertyService propService, SaveLoadService saveLoadService ,LevelController levelController)
        {
            this.saveLoadService = saveLoadService;
            this.propService = propService;
            this.levelController = levelController;

            // The object tagged PlayerCenter is looked up once here and is the target of the
            // collected item's flight.
            characterCenter = GameObject.FindWithTag("PlayerCenter").transform;
            inited = true;
        }

        public void SetPointer(GameObject pointer)
        {
            myPointer = pointer;
        }

        public void SetMissionItem()
        {
            missionItem = true;
        }

        /// <summary>
        /// Runs on a click or tap on the item's collider; the body runs at most once per item.
        /// </summary>
        void OnMouseDown()
        {
            if (inited && !clicked)
            {
                switch (type)
                {
                    case LootItemType.Food:
                        // Integer Random.Range excludes 4, so sound index 2 or 3 is played.
                        AudioContext2D.Instance.PlaySFX("TakeItem", Random.Range(2, 4)); // take food

                        if (foodType == FoodType.Drink)
                        {
                            levelController.AddToFoundedCounts(FoundableItems.Drink, itemCount);

                            // Stored values are keyed by the enum name, and the value saved is the
                            // updated total read back from the service, not the increment.
                            propService.AddItValue(drinkModel.ToString(), itemCount);
                            saveLoadService.SaveProperty(drinkModel.ToString(), propService.GetItValue(drinkModel.ToString()));
                        }
                        else if (foodType == FoodType.Fruit)
                        {
                            levelController.AddToFoundedCounts(FoundableItems.Fruit, itemCount);

                            propService.AddItValue(fruitModel.ToString(), itemCount);
                            saveLoadService.SaveProperty(fruitModel.ToString(), propService.GetItValue(fruitModel.ToString()));
                        }
                        else if (foodType == FoodType.Sweety)
                        {
                            levelController.AddToFoundedCounts(FoundableItems.Sweety, itemCount);

                            propService.AddItValue(sweetyModel.ToString(), itemCount);
                            saveLoadService.SaveProperty(sweetyModel.ToString(), propService.GetItValue(sweetyModel.ToString()));
                        }
                        break;
                    case LootItemType.WeaponPart:
                        AudioContext2D.Instance.PlaySFX("TakeItem", 4); // take weapon part

                        levelController.AddToFoundedCounts(FoundableItems.WeaponPart, itemCount);

                        propService.AddItValue(weaponPartModel.ToString(), itemCount);
                        saveLoadService.SaveProperty(weaponPartModel.ToString(), propService.GetItValue(weaponPartModel.ToString()));
                        break;
                    case LootItemType.Weapon:
                        AudioContext2D.Instance.PlaySFX("TakeItem", 4); // take weapon

                        // Weapons are not added to the found counts. If the weapon manager knows
                        // the model, the weapon is unlocked, refilled to full strength, and both
                        // states are saved.
                        var wManager = ((MrAsgharContext)MonoService.context).gameService.weaponManager;
                        WeaponSystem.Weapon weapon = null;
                        if (wManager.TryGetWeapon(weaponModel, ref weapon))
                        {
                            wManager.SetWeaponUnlocked(weaponModel);
                            weapon.currentStrenght = weapon.strenght;
                            saveLoadService.SaveWeaponUnlocked(weapon, true);
                            saveLoadService.SaveWeaponStrength(weapon);
                        }
                        break;
                    case LootItemType.OtherInt:
                        switch (otherIntModel)
                        {
                            case OtherIntItem.Chip:
                                AudioContext2D.Instance.PlaySFX("TakeItem", 5); // take chip

                                levelController.AddToFoundedCounts(FoundableItems.Chip, itemCount);
                                propService.AddItValue("pChip", itemCount);
                                saveLoadService.SaveProperty("pChip", propService.GetItValue("pChip", 0));
                                break;
                            case OtherIntItem.Coin:
                                AudioContext2D.Instance.PlaySFX("TakeItem", Random.Range(0,2)); // take coin

                                levelController.AddToFoundedCounts(FoundableItems.Coin, itemCount);
                                propService.AddItValue("coin", itemCount);
                                saveLoadService.SaveProperty("coin", propService.GetItValue("coin", 0));
                                break;
                            case OtherIntItem.Fuel:
                                AudioContext2D.Instance.PlaySFX("TakeItem", 4); // take something

                                levelController.AddToFoundedCounts(FoundableItems.Fuel, itemCount);
                                // Fuel is stored as a float value, unlike chips and coins.
                                propService.AddFatValue("fuel", itemCount);
                                saveLoadService.SaveProperty("fuel", propService.GetFatValue("fuel", 0f));
                                break;
                        }
                        break;
                    case LootItemType.OtherBool:
                        AudioContext2D.Instance.PlaySFX("TakeItem", 4); // take something else

                        // Boolean items just set their flag to true, so repeats change nothing and
                        // itemCount is not used.
                        propService.SetBlValue(otherBoolModel.ToString(), true);
                        saveLoadService.SaveProperty(otherBoolModel.ToString(), true);
                        break;
                }

                if (missionItem)
                {
                    levelController.TookMissionItem();
                }

                // The fling needs a Rigidbody2D. Gravity scale 28 plus an upward impulse of
                // 190..229 make the item arc up and drop fast before MoveToCharacter takes over.
                if (characterCenter != null)
                {
                    var rigidBody = GetComponent<Rigidbody2D>();
                    rigidBody.gravityScale = 28;

                    var force = new Vector2(0, Random.Range(190, 230));
                    rigidBody.AddForce(force, ForceMode2D.Impulse);
                    rigidBody.AddTorque(25, ForceMode2D.Impulse);

                    Invoke("MoveToCharacter", 0.35f);
                }
                else
                {
                    // Without a character target, the item is removed at once.
                    Destroy(gameObject);
                }

                if (myPointer != null)
                {
                    myPointer.SetActive(false);
                }
                // Set last, after crediting and effects, so any later click does nothing.
                clicked = true;
            }
        }

        /// <summary>
        /// Disabling simulation stops gravity and forces, so Update's lerp alone positions the
        /// item.
        /// </summary>
        void MoveToCharacter()
        {
            GetComponent<Rigidbody2D>().simulated = false;
            moveToCharacter = true;
        }
    }
}
