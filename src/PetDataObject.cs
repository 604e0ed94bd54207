/*
 * Defines a pet's sprites, income and price, with each owned copy raising the price by 15 percent.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Pet", menuName = "Fiesta/Pet")]
public class PetDataObject : ScriptableObject
{
    public enum PetId {
        None = -1,
        Pet1,
        Pet2,
        Pet3,
        Pet4,
        Pet5,
        Pet6,
        Pet7,
        Pet8,
        Pet9,
        Pet10
    }

    public PetId id = PetId.None;
    public Sprite inGameSprite;
    public Sprite shelterSprite;
    public int income;
    public int baseCost;
    const float Multiplier = 1.15f;
    public int GetPrice(int currentNumber) {
        // baseCost 100 with 2 owned: 100 × 1.3225 = 132.25, cut to 132.
        return (int)(baseCost * Mathf.Pow(Multiplier, currentNumber));
    }
}
