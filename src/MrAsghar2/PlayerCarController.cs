/*
 * Controls the player's car on the map: its health, its normal and crashed models, and its health
 * bar. It starts with the car selected in the game service's car data and changes currentHealth on
 * that same Car object. Hitting a zombie spot trigger with live zombies kills them, applies their
 * damage, refreshes the bar and saves the car. When health reaches zero, the map car stops, the
 * crashed model appears and the repair panel opens.
 */
using UnityEngine;
using OpenFramework;
using MrAsghar2.UI;
using Sky.Audio;

namespace MrAsghar2
{
    /// <summary>
    /// Awake fetches CarUIController with GetComponent, so it must sit on the same object.
    /// </summary>
    [RequireComponent(typeof(CarUIController))]
    public class PlayerCarController : MonoService
    {
        #region Singletone
        public static PlayerCarController instance;
        #endregion

        #region Publics
        [Space(8)]
        public GameObject normalCarObj;
        public GameObject crashedCarObj;
        #endregion

        #region Privates
        private CarUIController carUI;
        private MrAsgharContext asgharContext;

        [SerializeField]
        private string zombieSpotTag = "ZombieSpot";
        #endregion

        #region Monobehaviours
        private void Awake()
        {
            instance = this;

            asgharContext = (MrAsgharContext)context;

            carUI = GetComponent<CarUIController>();
        }

        // Use this for initialization
        void Start()
        {
            myCar = asgharContext.gameService.carsDatas.currentSelectedCar;
        } 
        #endregion

        #region Methods

        public Car myCar { get; private set; }

        public int Health
        {
            get { return myCar.currentHealth; }
        }

        /// <summary>
        /// A car that arrives with zero or less health goes straight to the wrecked state.
        /// </summary>
        public void SetMyCar(Car car, GameObject normalCar, GameObject crashedCar)
        {
            myCar = car;

            carUI.SetHealthBar(car.currentHealth, car.currentOptions.health);

            if(normalCar != null)
            {
                Destroy(normalCarObj);
            }
            if (crashedCar != null)
            {
                Destroy(crashedCarObj);
            }

            normalCarObj = normalCar;
            crashedCarObj = crashedCar;

            if(myCar.currentHealth <= 0)
            {
                Dead();
            }
        }

        public void RefreshHealthBar(int cuHP,int maxHP)
        {
            carUI.SetHealthBar(cuHP, maxHP);
        }

        /// <summary>
        /// Damage equal to or above current health sets it to 0 and calls Dead, so 50 health and 50
        /// damage gives 0. The bar is not refreshed here.
        /// </summary>
        public void TakeDamage(int damage)
        {
            if(myCar.currentHealth > damage)
            {
                myCar.currentHealth -= damage;
            }
            else
            {
                myCar.currentHealth = 0;
                Dead();
            }
        }

        /// <summary>
        /// A positive amount on a wrecked car first swaps back to the normal model. The result is
        /// capped at full health: with 100 full, 0 plus 30 gives 30, and 90 plus 30 gives 100.
        /// </summary>
        public void TakeHealth(int health)
        {
            if(myCar.currentHealth <= 0)
            {
                if(health > 0)
                {
                    normalCarObj.SetActive(true);
                    crashedCarObj.SetActive(false);
                }
            }

            myCar.currentHealth += health;
            if (myCar.currentHealth > myCar.currentOptions.health)
            {
                myCar.currentHealth = myCar.currentOptions.health;
            }
            
            carUI.SetHealthBar(myCar.currentHealth, myCar.currentOptions.health);
        }

        /// <summary>
        /// Stores the value clamped between 0 and full health, so -5 becomes 0; the Dead check uses
        /// the unclamped argument.
        /// </summary>
        public void SetHealth(int health)
        {
            if (myCar.currentHealth <= 0 && health > 0)
            {
                normalCarObj.SetActive(true);
                crashedCarObj.SetActive(false);
            }

            myCar.currentHealth = Mathf.Clamp(health, 0, myCar.currentOptions.health);

            carUI.SetHealthBar(myCar.currentHealth, myCar.currentOptions.health);

            if (health <= 0)
                Dead();
        }

        /// <summary>
        /// The map car stops before the models swap and the repair panel opens.
        /// </summary>
        private void Dead()
        {
            MapController.instance.StopMovigCar();

            normalCarObj.SetActive(false);
            crashedCarObj.SetActive(true);

            MainMenuUIContext.instance.repairMissionPanel.Open(1f);
        }

        private void SaveHealth()
        {
            asgharContext.saveLoadService.SaveCarStatus(myCar);
        }

        #endregion /**********************************************/

        /// <summary>
        /// Damage applies only while the spot's zombies are alive, and the same hit kills them.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if(other.tag == zombieSpotTag)
            {
                // apply damages on car and collect player tokens
                MapZombieSpotController _mSpot = other.GetComponent<MapZombieSpotController>();

                if (_mSpot.ZombiesIsAlive)
                {
                    AudioContext2D.Instance.PlaySFX("Miscellaneous",3);

                    _mSpot.KillZombies();

                    TakeDamage(_mSpot.DamageAmount);

                    carUI.SetHealthBar(myCar.currentHealth, myCar.currentOptions.health);

                    // Saving after every hit keeps the stored car status in step with the new
                    // health.
                    SaveHealth();
                }
            }
        }
    }
}
