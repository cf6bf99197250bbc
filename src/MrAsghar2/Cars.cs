/*
 * Defines car assets that carry six levels of stats, plus a loader that keeps those assets in
 * memory. CarsDatas loads every Car asset from the Resources folder named cars and starts each one
 * at its level 1 stats with full level 1 health. It then finds cars by CarType to select them,
 * mark them bought, upgrade them or restore a saved status. Every method writes straight into the
 * loaded Car objects, so any code holding the same Car reference sees the change, such as the
 * player car controller.
 */
using UnityEngine;
using OpenFramework;

namespace MrAsghar2
{
    [CreateAssetMenu(fileName ="Car")]
    public class Car : ScriptableObject
    {
        /// <summary>
        /// Key for every CarsDatas lookup; when two cars share a type, the first one in the loaded
        /// array wins.
        /// </summary>
        public CarType myType;

        /***********************************************/

        [Space(8)]
        public GameObject carObject_normal;
        /// <summary>
        /// Prefab shown when health reaches zero; it is spawned beside the normal prefab and kept
        /// inactive until then.
        /// </summary>
        public GameObject carObject_crashed;

        /***********************************************/

        [Space(8)]
        public CarOptions options_lvl1;
        /// <summary>
        /// Stats for each level; CarsDatas uses options_lvlN as currentOptions when the level is N,
        /// for N from 1 to 6.
        /// </summary>
        [Space(4)]
        public CarOptions options_lvl2;
        [Space(4)]
        public CarOptions options_lvl3;
        [Space(4)]
        public CarOptions options_lvl4;
        [Space(4)]
        public CarOptions options_lvl5;
        [Space(4)]
        public CarOptions options_lvl6;

        /***********************************************/
        [Space(8)]
        public bool bought;
        public bool defaultCar;

        /***********************************************/

        [HideInInspector]
        public CarOptions currentOptions;
        /// <summary>
        /// Runtime health; it is refilled to the level's full health on load and on each upgrade,
        /// and SetCarStatus sets it directly.
        /// </summary>
        [HideInInspector]
        public int currentHealth;
        /// <summary>
        /// UpgradeCar keeps this between 1 and 6, but SetCarStatus writes it exactly as given.
        /// </summary>
        [HideInInspector]
        public int level = 1;
        
    }

    /// <summary>
    /// Stats for one car level; health is the full value that currentHealth is refilled to and
    /// capped at.
    /// </summary>
    [System.Serializable]
    public class CarOptions
    {
        public int health;
        public int speed;
        public float fuelUsage;
        public float fuelUsageEfficency;

        public CarOptions()
        { }

        public CarOptions(int health,int speed,float fuelUsage,float efficency)
        {
            this.health = health;
            this.speed = speed;
            this.fuelUsage = fuelUsage;
            this.fuelUsageEfficency = efficency;
        }
    }

    public class CarsDatas
    {
        #region Publics
        public Car[] cars;
        #endregion

        /// <summary>
        /// Highest level UpgradeCar allows, matching the six options_lvl fields.
        /// </summary>
        private int maxLevel = 6;
        public CarsDatas()
        {
            // The array order from this load decides which car wins when two share a CarType.
            cars = Resources.LoadAll<Car>("cars");

            for (int i = 0; i <= cars.Length - 1; i++)
            {
                cars[i].currentOptions = cars[i].options_lvl1;
                cars[i].currentHealth = cars[i].options_lvl1.health;
            }
        }

        public Car currentSelectedCar { get; private set; }

        /// <summary>
        /// Selects the first car of the given type; if none matches, the previous selection stays
        /// (null at first).
        /// </summary>
        public void SetCurrentSelectedCar(CarType type)
        {
            for(int i=0;i<=cars.Length - 1;i++)
            {
                if(cars[i].myType == type)
                {
                    currentSelectedCar = cars[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the bought flag on the first car of the type; an unknown type changes nothing.
        /// </summary>
        public void SetBoughtCar(CarType type,bool bought)
        {
            for (int i = 0; i <= cars.Length - 1; i++)
            {
                if (cars[i].myType == type)
                {
                    cars[i].bought = bought;
                    break;
                }
            }
        }

        public void UpgradeCar(CarType type)
        {
            for (int i = 0; i <= cars.Length - 1; i++)
            {
                if (cars[i].myType == type)
                {
                    // Raises the level by one but never past maxLevel: a car at level 3 goes to 4
                    // and takes options_lvl4, while a car at 6 stays at 6 and keeps options_lvl6.
                    cars[i].level = Mathf.Clamp(cars[i].level + 1, 1, maxLevel);
                    switch (cars[i].level)
                    {
                        case 2:
                            cars[i].currentOptions = cars[i].options_lvl2;
                            break;
                        case 3:
                            cars[i].currentOptions = cars[i].options_lvl3;
                            break;
                        case 4:
                            cars[i].currentOptions = cars[i].options_lvl4;
                            break;
                        case 5:
                            cars[i].currentOptions = cars[i].options_lvl5;
                            break;
                        case 6:
                            cars[i].currentOptions = cars[i].options_lvl6;
                            break;
                    }

                    // Each upgrade call refills health to the new level's full value, even when
                    // the level was already at the maximum.
                    cars[i].currentHealth = cars[i].currentOptions.health;

                    break;
                }
            }
        }


        /// <summary>
        /// Restores saved health and level for the first car of the type. Health is stored without
        /// clamping, and a level outside 1 to 6 leaves currentOptions unchanged.
        /// </summary>
        public void SetCarStatus(CarType type,int health,int level)
        {
            for (int i = 0; i <= cars.Length - 1; i++)
            {
                if (cars[i].myType == type)
                {
                    cars[i].currentHealth = health;
                    cars[i].level = level;

                    switch(level)
                    {
                        case 1:
                            cars[i].currentOptions = cars[i].options_lvl1;
                            break;
                        case 2:
                            cars[i].currentOptions = cars[i].options_lvl2;
                            break;
                        case 3:
                            cars[i].currentOptions = cars[i].options_lvl3;
                            break;
                        case 4:
                            cars[i].currentOptions = cars[i].options_lvl4;
                            break;
                        case 5:
                            cars[i].currentOptions = cars[i].options_lvl5;
                            break;
                        case 6:
                            cars[i].currentOptions = cars[i].options_lvl6;
                            break;
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Looks up a car by type; when nothing matches, car is left untouched and false is
        /// returned.
        /// </summary>
        public bool TryGetCar(CarType type,ref Car car)
        {
            for (int i = 0; i <= cars.Length - 1; i++)
            {
                if (cars[i].myType == type)
                {
                    car = cars[i];
                    return true;
                }
            }
            return false;
        }
    }
}
