/*
 * Singleton loaded from resources that holds every character asset and the saved character choice.
 * The chosen id is stored under "character_id", and every write is also tracked through Firebase.
 * Lookups scan the array for a matching id.
 */
using System;
using Pelnelin;
using UnityEngine;

[UnitySingleton(UnitySingletonAttribute.Type.LoadedFromResources, false, "CharacterDataManager")]
public class CharacterDataManager : UnitySingleton<CharacterDataManager>
{
    [SerializeField] private CharacterDataObject[] characterDataObjects;

    public static int CharacterId
    {
        get => DalDataManager.GetInt("character_id");
        set
        {
            DalDataManager.SetInt("character_id", value);
            FirebaseSDKManager.TrackCharacter();
        }
    }

    public static CharacterDataObject[] GetAllCharacters()
    {
        return Instance.characterDataObjects;
    }

    public static CharacterDataObject CurrentCharacter()
    {
        return GetCharacterData(CharacterId);
    }

    public static CharacterDataObject GetCharacterData(int id)
    {
        foreach (var characterData in Instance.characterDataObjects)
        {
            if ((int) characterData.id == id)
                return characterData;
        }

        // An unknown id, including -1, logs a warning and returns the first entry, so callers get
        // a character whenever the array is not empty.
        Debug.LogWarning("No Character Width Id: " + id);
        return Instance.characterDataObjects[0];
    }

    /// <summary>
    /// Finds the first character, in array order, whose unlock level lies above oldLevel and at or
    /// below newLevel. Going from 4 to 6 matches an unlock at 5 or 6 but not 4, and only one id is
    /// reported even if several qualify.
    /// </summary>
    public static bool IsNewCharacterUnlocked(int oldLevel, int newLevel, out int charId)
    {
        charId = -1;
        var characterDataObjects = GetAllCharacters();
        foreach (var characterData in characterDataObjects)
        {
            if (characterData.unlockLevel > oldLevel && characterData.unlockLevel <= newLevel)
            {
                charId = (int) characterData.id;
                return true;
            }
        }

        return false;
    }
}
