/*
 * Replaces the player's car model. SpawnCar finds the object tagged with carTag and creates the
 * car's normal and crashed prefabs at that object's position and rotation under carParent. It
 * hides the crashed one and passes both to the car controller, which destroys the earlier models.
 * If no tagged object exists, it only logs an error.
 */
using UnityEngine;
using OpenFramework;

namespace MrAsghar2
{
    public class CarsManager : MonoService
    {
        #region Singletone
        /// <summary>
        /// Set in Awake, so the last CarsManager to wake is the one reached through this field.
        /// </summary>
        public static CarsManager instance;
        #endregion

        #region Publics
        public Transform carParent;
        public PlayerCarController carController;

        #endregion

        #region Privates
        public string carTag = "PlayerCar";
        #endregion

        #region Monobehaviours
        private void Awake()
        {
            instance = this;
        }

        #endregion

        #region Methods
        public void SpawnCar(Car car)
        {
            GameObject _old = GameObject.FindWithTag(carTag);

            if (_old != null)
            {
                GameObject _normalCar = Instantiate(car.carObject_normal, _old.transform.position, _old.transform.rotation, carParent);
                GameObject _crashedCar = Instantiate(car.carObject_crashed, _old.transform.position, _old.transform.rotation, carParent);

                _crashedCar.SetActive(false);
                
                carController.SetMyCar(car, _normalCar, _crashedCar);
            }
            else
            {
                Debug.LogError("Something is wrong here");
            }
        }

        #endregion /*************************/

    }
}
