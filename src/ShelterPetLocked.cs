/*
 * A pet in the shelter that is not unlocked yet.
 */
using UnityEngine;

public class ShelterPetLocked : MonoBehaviour
{
    public SpriteRenderer petSpriteRenderer;
}
