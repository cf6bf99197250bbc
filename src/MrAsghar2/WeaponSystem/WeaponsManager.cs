/*
 * Loads every Weapon asset under the Resources "Weapons" folder, picks the default and current
 * weapon, and tracks wear on the current one. The constructor resets each weapon's runtime
 * strength to its configured strength. It also fills blank English names from the asset names, so
 * name-based selection can still match those weapons. The selection methods change currentWeapon
 * by model, by name or by reference, and ConsumeWeaponStrength then spends that weapon's strength.
 */
using UnityEngine;

namespace MrAsghar2.WeaponSystem
{
    public class WeaponsManager
    {
        public Weapon defaultWeapon { get; private set; }
        public Weapon[] weapons { get; private set; }
        public Weapon currentWeapon { get; private set; }

        public WeaponsManager()
        {
            weapons = Resources.LoadAll<Weapon>("Weapons");

            for (int i = 0; i <= weapons.Length - 1; i++)
            {
                weapons[i].currentStrenght = weapons[i].strenght;
                if (string.IsNullOrEmpty(weapons[i].enName)) weapons[i].enName = weapons[i].name;

                // Set Get Default Weapon
                if (weapons[i].defaultWeapon && defaultWeapon == null)
                {
                    // The first weapon in load order flagged as default wins. If none is flagged,
                    // defaultWeapon and currentWeapon both stay null and only an error is logged.
                    defaultWeapon = weapons[i];
                    currentWeapon = defaultWeapon;
                }
            }

            if (weapons.Length <= 0) Debug.LogError("No Weapon Defined");
            if (defaultWeapon == null) Debug.LogError("No Default Weapon Defined");
        }

        // This Method Try Consume Strength Weapon , If Weapon Is Gone Return False
        public bool ConsumeWeaponStrength()
        {
            // Return True Invulnerable Weapon
            if (currentWeapon.invulnerable)
                return true;

            //Consume currentWeapon Strength
            if (currentWeapon.currentStrenght > 0)
            {
                // Strength drops by weakness on each call and may fall below zero. With strength 5
                // and weakness 2, it goes 3, 1, -1 and the calls return true, true, false; with
                // weakness 1, the fifth call is the first to return false.
                currentWeapon.currentStrenght -= currentWeapon.weakness;

                // If Weapon is Gone Return False
                if (currentWeapon.currentStrenght <= 0)
                    return false;
                else
                    return true;
            }

            // Reached when strength is already zero or less, so a spent weapon keeps returning
            // false.
            return false;
        }

        // This Method Return Weapon As Model
        public bool TryGetWeapon(WeaponsItem model, ref Weapon weapon)
        {
            // The search runs from the end, so if two weapons share a model, the later one in the
            // array is returned; weapon is left as passed when nothing matches.
            for (int i = weapons.Length - 1; i >= 0; i--)
            {
                if (weapons[i].weaponModel == model)
                {
                    weapon = weapons[i];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// If no weapon has this model, nothing is unlocked and no error is raised.
        /// </summary>
        public void SetWeaponUnlocked(WeaponsItem model)
        {
            for (int i = weapons.Length - 1; i >= 0; i--)
            {
                if (weapons[i].weaponModel == model)
                {
                    weapons[i].unlocked = true;
                    break;
                }
            }
        }

        public void SelectWeapon(WeaponsItem model)
        {
            for (int i = weapons.Length - 1; i >= 0; i--)
            {
                if (weapons[i].weaponModel == model)
                {
                    currentWeapon = weapons[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Compares enName exactly and case-sensitively; names filled in from asset names by the
        /// constructor match too.
        /// </summary>
        public void SelectWeapon(string weaponName)
        {
            for (int i = weapons.Length - 1; i >= 0; i--)
            {
                if (weapons[i].enName == weaponName)
                {
                    currentWeapon = weapons[i];
                    break;
                }
            }
        }

        /// <summary>
        /// The reference is stored as given, with no check that it is one of the loaded weapons.
        /// </summary>
        public void SelectWeapon(Weapon weapon)
        {
            currentWeapon = weapon;
        }
    }
}
