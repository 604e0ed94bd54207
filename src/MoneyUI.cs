/*
 * Shows the current money total, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyUI : MonoBehaviour
{
    public Text moneyText;

    void Start() {
        moneyText.text = MoneyManager.Money.ToString();
    }

    void Update() {
        moneyText.text = MoneyManager.Money.ToString();
    }
}
