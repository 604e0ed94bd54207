/*
 * Popup whose shelter button, wired on Awake, loads the shelter scene.
 */
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;

public class NoMoneyLeftPopup : MonoBehaviour {

	public Button shelterButton;
	
	void Awake () {
		shelterButton.onClick.AddListener (OnShelterButtonClicked);
	}

	void OnShelterButtonClicked () {
		CustomSceneManager.LoadShelter ();
	}
}
