/*
 * Holds one weapon's settings as an asset that can be created from the editor's asset menu.
 * WeaponsManager loads these assets and tracks wear through currentStrenght.
 */
using UnityEngine;
namespace MrAsghar2.WeaponSystem
{
    [CreateAssetMenu(fileName = "Weapon")]
    public class Weapon : ScriptableObject
    {
        public WeaponsItem weaponModel;

        [Space(8)]
        public string enName;
        public string faName;
        public Texture2D texture;
        public Sprite uiSpr;
        public short modelNumber;

        [Space(8)]
        public bool invulnerable;
        public WeaponSpeedType speed;

        [HideInInspector]
        public int currentStrenght;

        [Space(8)]
        public bool defaultWeapon;
        public bool unlocked;

        [Space(8), Range(1, 200)]
        public float power = 5;
        public int strenght = 5;

        [Space(8), Range(1, 10)]
        public int weakness = 1;
    }
}
