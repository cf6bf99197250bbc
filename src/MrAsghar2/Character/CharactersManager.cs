/*
 * Loads the character ability assets from the "Characters" resources folder, remembers which
 * character is selected, and changes each character's bonus stats and level in place. Each lookup
 * scans the array for the entry whose character field equals the requested model. The Try methods
 * return false when no entry matches. Appearance texture paths are kept per model and can be
 * replaced with SetAppearanceAddress. GetAppearanceTexture loads the texture from the path that is
 * current at the time of the call.
 */
using UnityEngine;

namespace MrAsghar2.Character
{
    public class CharactersManager
    {
        public CharactersManager()
        {
            // The array order is whatever Resources.LoadAll returns. Every later lookup depends on
            // each CharacterModel having a matching entry here.
            characters = Resources.LoadAll<CharacterAbilities>("Characters");
        }

        /// <summary>
        /// These default resource paths are used until SetAppearanceAddress replaces them.
        /// </summary>
        string hooshiAppearanceTexAddress = "AppearanceTexture/Hooshi/Tex_HooshiCloth_1";
        string asgharAppearanceTexAddress = "AppearanceTexture/Hooshi/Tex_AsgharCloth_1";

        public CharacterAbilities[] characters { get; private set; }

        public CharacterAbilities currentCharacter { get; private set; }
        public CharacterModel currentCharacterModel { get; private set; }

        /// <summary>
        /// The model is stored even if no entry matches, and in that case currentCharacter keeps
        /// its previous value. The scan runs forward and stops at the first match. The Try methods
        /// scan from the end, so with duplicate entries the two can settle on different assets.
        /// </summary>
        public void SetCurrentCharacter(CharacterModel model)
        {
            currentCharacterModel = model;
            for (int i = 0; i <= characters.Length - 1; i++)
            {
                if (characters[i].character == model)
                {
                    currentCharacter = characters[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Models other than Hooshangi and Asghar leave both paths unchanged.
        /// </summary>
        public void SetAppearanceAddress(CharacterModel model,string address)
        {
            switch (model)
            {
                case CharacterModel.Hooshangi:
                    hooshiAppearanceTexAddress = address;
                    break;
                case CharacterModel.Asghar:
                    asgharAppearanceTexAddress = address;
                    break;
            }
        }

        public Texture2D GetAppearanceTexture(CharacterModel model)
        {
            // Assets that are no longer referenced are released before each load.
            Resources.UnloadUnusedAssets();
            // A null or empty path for the model returns null. Every model other than Asghar
            // checks and loads the Hooshi path, including the default case.
            if (string.IsNullOrEmpty(model == CharacterModel.Asghar ? asgharAppearanceTexAddress : hooshiAppearanceTexAddress) == false)
            {
                switch (model)
                {
                    case CharacterModel.Hooshangi:
                        return Resources.Load<Texture2D>(hooshiAppearanceTexAddress);
                    case CharacterModel.Asghar:
                        return Resources.Load<Texture2D>(asgharAppearanceTexAddress);
                    default:
                        return Resources.Load<Texture2D>(hooshiAppearanceTexAddress);
                }
            }
            return null;
        }

        /// <summary>
        /// Adds all three increments to the matching entry and raises its level by one. For
        /// example, level 3 with extraMoveSpeed 0.5 and speedA 0.25 becomes level 4 with 0.75. On
        /// failure, ability is null.
        /// </summary>
        public bool TryUpgradeCharacter(CharacterModel character, float powerA, float speedA, float chanceA, out CharacterAbilities ability)
        {
            ability = null;
            for (int i = characters.Length - 1; i >= 0; i--)
            {
                if (characters[i].character == character)
                {
                    characters[i].extraAttackPower += powerA;
                    characters[i].extraMoveSpeed += speedA;
                    characters[i].extraLuckChance += chanceA;
                    characters[i].level += 1;
                    ability = characters[i];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Replaces the array slot itself rather than copying fields into it. currentCharacter is
        /// not updated, so it can still point at the old asset.
        /// </summary>
        public bool TrySetCharacterAbilities(CharacterModel character, CharacterAbilities ability)
        {
            for (int index = characters.Length - 1; index >= 0; index--)
            {
                if (characters[index].character == character)
                {
                    characters[index] = ability;
                    return true;
                }
            }
            return false;
        }
        public bool TryGetCharacterAbilities(CharacterModel character, out CharacterAbilities ability)
        {
            // On failure the caller gets this fresh, empty instance rather than null. On success
            // the instance is simply dropped.
            ability = ScriptableObject.CreateInstance<CharacterAbilities>();
            for (int index = characters.Length - 1; index >= 0; index--)
            {
                if (characters[index].character == character)
                {
                    ability = characters[index];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same pattern as the other Try methods, but only extraMoveSpeed changes and the level is
        /// not raised.
        /// </summary>
        public bool TryAddMoveSpeedValue(CharacterModel character, float value, out CharacterAbilities ability)
        {
            ability = ScriptableObject.CreateInstance<CharacterAbilities>();
            for (int i = characters.Length - 1; i >= 0; i--)
            {
                if (characters[i].character == character)
                {
                    characters[i].extraMoveSpeed += value;
                    ability = characters[i];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Changes only extraLuckChance. On failure, ability is a new empty instance.
        /// </summary>
        public bool TryAddLuckChanceValue(CharacterModel character, float value, out CharacterAbilities ability)
        {
            ability = ScriptableObject.CreateInstance<CharacterAbilities>();
            for (int i = characters.Length - 1; i >= 0; i--)
            {
                if (characters[i].character == character)
                {
                    characters[i].extraLuckChance += value;
                    ability = characters[i];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Changes only extraAttackPower. On failure, ability is a new empty instance.
        /// </summary>
        public bool TryAddAttackPowerValue(CharacterModel character, float value, out CharacterAbilities ability)
        {
            ability = ScriptableObject.CreateInstance<CharacterAbilities>();
            for (int i = characters.Length - 1; i >= 0; i--)
            {
                if (characters[i].character == character)
                {
                    characters[i].extraAttackPower += value;
                    ability = characters[i];
                    return true;
                }
            }
            return false;
        }
    }
}
