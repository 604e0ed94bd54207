/*
 * Shows the stored player level once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelLabelUI : MonoBehaviour
{
    public Text LevelText;

	void Start ()
    {
        LevelText.text = LevelSystem.Level.ToString();
    }
	
	void Update ()
    {
		
	}
}
