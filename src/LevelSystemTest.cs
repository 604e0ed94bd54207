/*
 * Debug panel that shows level and experience every frame and offers buttons to add 100 or 500 XP.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelSystemTest : MonoBehaviour
{
    public Text levelText;
    public Text experienceText;
    public Button give100XP;
    public Button give500XP;

    void Start ()
    {
        Debug.Log(LevelSystem.Level.ToString());

    }

    void Update ()
    {
        levelText.text = LevelSystem.Level.ToString();
        experienceText.text = LevelSystem.Experience.ToString();
    }

    public void giveXP100()
    {
        // Goes through the Experience setter, so adding XP here can also raise the level.
        LevelSystem.Experience += 100;
    }

    public void giveXP500()
    {
        LevelSystem.Experience += 500;
    }
}
