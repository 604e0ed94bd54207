/*
 * Links one picker entry to its character asset, preview image and current flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMenuItem : MonoBehaviour
{
    public CharacterDataObject charData;
    public Image charPreviewImage;
    public bool isCurrent;
}
