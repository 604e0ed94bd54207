/*
 * Asset for one character: its id, the level that unlocks it, normal and party sprite pairs per
 * direction, a hat and a preview.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character", menuName = "Fiesta/Character")]
public class CharacterDataObject : ScriptableObject
{
    public enum CharacterId
    {
        /// <summary>
        /// The enum values cast to -1 through 3 and are the ints stored as the saved character id.
        /// </summary>
        None = -1, Char1, Char2, Char3, Char4
    }

    public CharacterId id = CharacterId.None;
    public int unlockLevel;
    
    [Header("2 Sprites Each : 0 -> Normal 1 -> Party Mode")]
    public Sprite[] characterIdle;
    public Sprite[] characterLeft;
    public Sprite[] characterRight;
    public Sprite[] characterUp;
    public Sprite[] characterDown;
    public Sprite[] characterDead;
    public Sprite animalHat;
    public Sprite previewSprite;
}
