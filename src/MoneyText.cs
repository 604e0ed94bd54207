/*
 * Floating money label. ShowMoneyText fades the TextMeshPro text out while tweening the object
 * upward, and the object destroys itself five seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class MoneyText : MonoBehaviour
{
    public TextMeshPro tmPro;

    public string text;

    private void Awake()
    {
        tmPro = GetComponent<TextMeshPro>();
    }

    void Start()
    {
        Destroy(gameObject, 5f);
    }

    void Update()
    {
    }

    public void ShowMoneyText(string Text)
    {
        StartCoroutine(StartText(Text));
        MoveUp();
    }

    private IEnumerator StartText(string moneyText)
    {
        tmPro.text = moneyText;
        float t = 0;
        Color32 startColor = new Color32(255, 255, 255, 255);
        Color32 endColor = new Color32(255, 255, 255, 0);
        tmPro.color = startColor;
        while (t < 1)
        {
            tmPro.color = Color.Lerp(startColor, endColor, t);
            // Halving deltaTime makes t reach 1 after about two seconds, so the fade ends before
            // the three-second rise does.
            t += Time.deltaTime / 2;
            yield return null;
        }
    }

    private void MoveUp()
    {
        transform.DOMoveY(transform.position.y + 2, 3f);
    }
}
