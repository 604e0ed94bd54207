/*
 * Shows a new high score for a moment, then goes away.
 */
using UnityEngine;

public class NewHighScoreEffect : MonoBehaviour
{
    public TMPro.TextMeshPro scoreText;
    public float lifeTime = 2f;

    public void Setup(int score)
    {
        scoreText.text = "x" + score;
        Destroy(gameObject, lifeTime);
    }
}
