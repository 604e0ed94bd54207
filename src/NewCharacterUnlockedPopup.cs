/*
 * Holds a reference to a main menu button and has no behaviour of its own.
 */
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;

public class NewCharacterUnlockedPopup : MonoBehaviour {

    public Button mainMenuButton;

}
