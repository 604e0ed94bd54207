/*
 * Holds references to the shelter screen's home, party mode and slow-time buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShelterUI : MonoBehaviour
{

    public Button homeButton;
    public Button partyModeButton;
    public Button slowTimeButton;

}
