/*
 * Hands out animal slot positions on the van, one per call, marking each slot filled; nothing here
 * frees a slot.
 */
using UnityEngine;

public class Van : MonoBehaviour
{
    public Transform ropeAnchorTransform;
    public Transform playerPosTransform;
    public Transform vanRightMostTransform;

    [SerializeField]
    Transform[] animalPositions;

    bool[] animalPositionsFilled;

    void Awake()
    {
        // New bool arrays start false, so every slot begins empty.
        animalPositionsFilled = new bool[animalPositions.Length];
        for (int i = 0;i < animalPositionsFilled.Length; i++)
        {
            animalPositionsFilled[i] = false;
        }
    }

    public Vector2 GetEmptyAnimalPos()
    {
        for (int i = 0; i < animalPositionsFilled.Length; i++)
        {
            if (!animalPositionsFilled[i])
            {
                animalPositionsFilled[i] = true;
                return animalPositions[i].position;
            }
        }
        Debug.LogError("No Empty Space Left");
        // Once every slot is taken, it logs an error and returns slot 0 again.
        return animalPositions[0].position;
    }

    void OnDrawGizmos()
    {
    }
}
