/*
 * Asset holding a character's base movement, luck and attack values plus extras set by Init; the
 * efficent properties add only a fraction of each extra, the NonEfficent ones add it whole.
 */
using UnityEngine;

namespace MrAsghar2.Character {
    [CreateAssetMenu( fileName = "Ability")]
    public class CharacterAbilities : ScriptableObject {

        public CharacterModel character;

        [Space(8)]
        [SerializeField] private float walkSpeed = 8;
        [SerializeField] private float runSpeed = 13;
        [SerializeField] private float luckChance = 1;
        [SerializeField] private float attackPower = 1;

        [Space(8)]
        [Range(0.01f, 1)]
        public float attackPowerEfficency = 0.1f;
        [Space(8)]
        [Range(0.01f, 1)]
        public float extraMoveSpeedEfficency = 0.07f;

        /// <summary>
        /// Hidden from the inspector; filled by Init.
        /// </summary>
        [HideInInspector] public float extraMoveSpeed;
        [HideInInspector] public float extraAttackPower;
        [HideInInspector] public float extraLuckChance;
        
        [HideInInspector]
        public int level = 1;

        /// <summary>
        /// E.g. walk 8, extraMoveSpeed 10, efficiency 0.07: efficentWalkSpeed is 8.7 while
        /// NonEfficentWalkSpeed is 18; luck extras always count in full through TotalChance.
        /// </summary>
        public float efficentAttackPower { get { return attackPower + (extraAttackPower * attackPowerEfficency); } }
        public float efficentWalkSpeed { get { return walkSpeed + (extraMoveSpeed * extraMoveSpeedEfficency); } }
        public float efficentRunSpeed { get { return runSpeed + (extraMoveSpeed * extraMoveSpeedEfficency); } }

        public float NonEfficentWalkSpeed { get { return walkSpeed + extraMoveSpeed; } }
        public float NonEfficentRunSpeed { get { return runSpeed + extraMoveSpeed; } }
        public float NonEfficentAttackPower { get { return attackPower + extraAttackPower; } }

        public float TotalChance { get { return luckChance + extraLuckChance; } }

        /// <summary>
        /// Overwrites the character, extras and level on this asset; the serialized base values and
        /// efficiencies stay as set in the inspector.
        /// </summary>
        public void Init(CharacterModel character, float extraMoveSpeed, float extraLuckChance, float extraAttackPower, int level) {
            this.character = character;
            this.extraMoveSpeed = extraMoveSpeed;
            this.extraLuckChance = extraLuckChance;
            this.extraAttackPower = extraAttackPower;
            this.level = level;
        }

    }
}
