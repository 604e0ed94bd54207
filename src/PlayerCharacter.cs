/*
 * A coroutine started on Awake picks the character sprite from the current input each frame,
 * indexing the current character's sprite arrays by sprite mode. It also applies the hit tint and
 * scale, the dead face and an electric shake. Later checks override earlier ones, so dead beats
 * push, push beats pull, and so on.
 */
using Pelnelin;
using System.Collections;
using UnityEngine;

public class PlayerCharacter : MonoBehaviour {
    public SpriteRenderer characterSpriteRenderer;
    public Transform bootTransform;
    public Color hitColor;
    
    private Sprite[] characterIdle;
    private Sprite[] characterLeft;
    private Sprite[] characterRight;
    private Sprite[] characterUp;
    private Sprite[] characterDown;
    private Sprite[] characterDead;

    /// <summary>
    /// The mode indexes every sprite array, so after ActivatePartyMode each array needs an entry at
    /// index 1.
    /// </summary>
    const int SpriteModeNormal = 0;
    const int SpriteModeParty = 1;
    int spriteMode = SpriteModeNormal;

    bool hitEffect;
    bool dead;

    public PlayerController.PlayerInput input;

    private Coroutine hitEffectRoutine;

    private void Awake () {
        SetupSprites ();
        characterSpriteRenderer.sprite = characterIdle[spriteMode];
        StartCoroutine (UpdateSpriteState ());
    }

    private void SetupSprites () {
        CharacterDataObject dataObject = CharacterDataManager.CurrentCharacter ();
        characterIdle = dataObject.characterIdle;
        characterLeft = dataObject.characterLeft;
        characterRight = dataObject.characterRight;
        characterUp = dataObject.characterUp;
        characterDown = dataObject.characterDown;
        characterDead = dataObject.characterDead;
    }

    private IEnumerator UpdateSpriteState () {
        // The loop stops once the component is disabled or destroyed, and re-enabling does not
        // restart it because only Awake starts it.
        while (this != null && enabled) {
            characterSpriteRenderer.sprite = characterIdle[spriteMode];
            if (input.moveLeft) {
                characterSpriteRenderer.sprite = characterLeft[spriteMode];
            }
            if (input.moveRight) {
                characterSpriteRenderer.sprite = characterRight[spriteMode];
            }
            if (input.pull) {
                characterSpriteRenderer.sprite = characterUp[spriteMode];
            }
            if (input.push) {
                characterSpriteRenderer.sprite = characterDown[spriteMode];
            }
            if (dead) {
                characterSpriteRenderer.sprite = characterDead[spriteMode];
            }

            if (hitEffect) {
                characterSpriteRenderer.color = hitColor;
                characterSpriteRenderer.transform.localScale = Vector2.one * 1.1f;
            } else {
                characterSpriteRenderer.color = Color.white;
                characterSpriteRenderer.transform.localScale = Vector2.one;
            }

            yield return null;
        }
    }

    public void ActivateDeadFace () {
        dead = true;
    }

    public void ActivatePartyMode () {
        spriteMode = SpriteModeParty;
    }

    /// <summary>
    /// Swings the sprite's z rotation ±10 degrees around its current angle, ping-ponging every 0.05
    /// s, until duration seconds of Time.deltaTime have passed. It then resets the rotation to
    /// identity, not to the starting angle.
    /// </summary>
    public IEnumerator ElectricShake (float duration) {
        float angle = characterSpriteRenderer.transform.localRotation.eulerAngles.z;
        float timer = duration;
        DalInterpolation angleInter = new DalInterpolation (angle - 10, angle + 10, DalEasing.Linear);
        yield return DalCoroutines.PlayAnimationLoopRepeat (0.05f, (nTime, counter) => {

            timer -= Time.deltaTime;

            characterSpriteRenderer.transform.localRotation = Quaternion.Euler (0, 0, angleInter.InterpolatePingPong (nTime, counter));
            return timer > 0;
        });

        characterSpriteRenderer.transform.localRotation = Quaternion.identity;
    }


    /// <summary>
    /// Stopping the running routine means a new hit lasts its full duration from now and is not
    /// cleared early by an older one.
    /// </summary>
    public void ActivateHitEffect (float duration) {

        if (hitEffectRoutine != null) {
            StopCoroutine (hitEffectRoutine);
        }
        hitEffectRoutine = StartCoroutine (CHit (duration));
    }

    private IEnumerator CHit (float duration) {
        hitEffect = true;
        yield return new WaitForSeconds (duration);
        hitEffect = false;
        hitEffectRoutine = null;
    }
}
