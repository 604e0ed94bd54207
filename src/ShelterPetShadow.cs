/*
 * Shrinks a shadow sprite along a curve for about one second when ShadowAnim is called, then holds
 * for half a second before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShelterPetShadow : MonoBehaviour
{
    SpriteRenderer shadowSprite;
    public AnimationCurve shadowCurve;

    void Awake() {
        shadowSprite = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        
    }
    
    public void ShadowAnim() {
        StartCoroutine(ScaleAnimation());
    }

    IEnumerator ScaleAnimation()
    {
        float timer = 0;
        bool jumpComplete = false;
        while(!jumpComplete) {
            timer += Time.deltaTime;
            // After one second the timer wraps, the routine waits 0.5 seconds, and one last frame
            // is drawn at the wrapped time.
            if(timer > 1) {
                timer = timer - 1;
                yield return new WaitForSeconds(0.5f);
                jumpComplete = true;
            }
            var nTime = timer / 1f;
            var t = shadowCurve.Evaluate(nTime);
            var scaleX = 1 - t * 0.5f;
            shadowSprite.transform.localScale = new Vector3((1f * scaleX), 1f * scaleX, 1f);
            yield return null;
        }
    }
}
