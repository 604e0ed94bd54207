/*
 * Animates one pet in the shelter: a looping squash-and-stretch idle, a jump driven by an
 * animation curve, and a buy-button fill bar whose label pulses once the bar is full. Idle and
 * jump share the jumping flag: while it is set, the idle loop only waits frames and its callback
 * stops, so the two never write the sprite's scale together. All scales are relative to the sprite
 * and bar scales captured in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelnelin;

public class ShelterPet : MonoBehaviour
{
    public SpriteRenderer petSpriteRenderer;
    public AnimationCurve yPosCurve;
    public TMPro.TextMeshPro countText;
    public GameObject hat;
    public Transform shadowTransform;
    public UnityEngine.UI.Button buyButton;
    public Transform buyButtonBarTransform;

    [System.NonSerialized]
    public PetDataObject petDataObject;
    [System.NonSerialized]
    public int numberOfPet;

    float initSpriteScale;
    float initBuyButtonBarScaleX;

    const float IdleAnimationDuration = 0.5f;
    
    bool jumping;
    Coroutine jumpRoutine;
    Coroutine buyActiveEffect;

    public Transform buyTextTransform;

    void Awake()
    {
        initSpriteScale = this.petSpriteRenderer.transform.localScale.x;
        initBuyButtonBarScaleX = this.buyButtonBarTransform.localScale.x;
    }

    void Start()
    {
        StartCoroutine(PlayIdleAnimation(IdleAnimationDuration));
    }

    IEnumerator PlayIdleAnimation(float duration)
    {
        DalInterpolation scaleOffsetInter = new DalInterpolation(0f, 0.05f, DalEasing.SmoothStop2);
        float initLocalY = petSpriteRenderer.transform.localPosition.y;
        // The loop ends once the component is destroyed or disabled. Each pass plays one idle
        // cycle, or waits a frame while a jump runs.
        while(this != null && this.enabled)
        {
            if(!jumping) {
                yield return DalCoroutines.PlayAnimationLoop(duration, (float nTime) => {
                    // Normalized time is doubled before the ping-pong lookup. For example, an
                    // offset of 0.05 makes X 1.05 times the base scale and Y about 0.952 times,
                    // keeping the area roughly constant.
                    float offsetY = scaleOffsetInter.InterpolatePingPong(nTime * 2);
                    var scaleY = 1f + offsetY;
                    var scaleX = initSpriteScale * scaleY;
                    var scaleY2 = 1f / scaleY * initSpriteScale;
                    petSpriteRenderer.transform.localScale = new Vector3(scaleX, scaleY2, 1);
                    float dy = (scaleY2 - initSpriteScale) / 2;
                    petSpriteRenderer.transform.SetLocalY(initLocalY + dy);
                    // The return value tells whether idle may continue: false once a jump has
                    // begun.
                    return !jumping;
                });
            } else {
                yield return null;
            }
        }
    }

    IEnumerator Jump(float duration)
    {
        var bounds = petSpriteRenderer.sprite.bounds;
        // Peak height equals the sprite's height at its base scale, multiplied by the curve value.
        float jumpHeight = bounds.size.y * initSpriteScale;
        float initLocalY = petSpriteRenderer.transform.localPosition.y;
        jumping = true;
        yield return DalCoroutines.PlayAnimationLoop(duration, (float nTime) => {
            var t = yPosCurve.Evaluate(nTime);
            float newYPos = t * jumpHeight;
            petSpriteRenderer.transform.SetLocalY(initLocalY + newYPos);

            // At or below the rest height the pet squashes; for example, t of -0.2 gives scale
            // 0.74. In the air, the stretch factor eases from 1.3 toward 0 as t rises.
            float scale = 1f + t * 1.3f;
            if(newYPos > 0) scale = 1f + t * DalEasing.Interpolate(1.3f, 0f, t, DalEasing.SmoothStop2);

            // X uses the inverse of the Y factor to keep the sprite's area, and the shadow takes
            // the same factor.
            petSpriteRenderer.transform.localScale = new Vector3(1f/scale * initSpriteScale, scale * initSpriteScale, 1f);
            shadowTransform.localScale = Vector3.one * scale;
            return true;
        });
        // Reached only when the jump completes; a restarted jump sets the flag again itself.
        jumping = false;
    }

    public void SetBuyButtonBar(float t)
    {
        buyButtonBarTransform.SetLocalScaleX(initBuyButtonBarScaleX * t);
        // A full bar starts a single pulse coroutine. Any lower value stops it and resets the
        // label scale, so repeated calls never stack pulses.
        if(t >= 1) {
            if(buyActiveEffect == null) buyActiveEffect = StartCoroutine(BuyActiveEffect());
        } else {
            if(buyActiveEffect != null) {
                buyTextTransform.localScale = Vector3.one;
                StopCoroutine(buyActiveEffect);
                buyActiveEffect = null;
            }
        }
    }

    IEnumerator BuyActiveEffect()
    {
        DalInterpolation scaleInter = new DalInterpolation(1f, 1.1f, DalEasing.SmoothStart2Stop2);
        yield return DalCoroutines.PlayAnimationLoopRepeat(0.25f, (nTime, counter) =>{
            buyTextTransform.localScale = Vector3.one * scaleInter.InterpolatePingPong(nTime, counter);
            return true;
        });
    }

    public void Jump()
    {
        // Stopping the running jump first means two jumps never move the sprite at once.
        if(jumpRoutine != null) StopCoroutine(jumpRoutine);
        jumpRoutine = StartCoroutine(Jump(0.25f));
    }

    public void SetPartyMode(bool partyMode)
    {
        hat.SetActive(partyMode);
    }
}
