/*
 * Pet pickup that shows its asset's in-game sprite and bounces endlessly with squash and stretch.
 * Picked turns true on contact and, since exit does nothing, stays true. Awake sets the sprite
 * before Start reads its height. ActivatePartyMode puts the current character's hat on the pet and
 * grows it from zero scale over a quarter second.
 */
using System.Collections;
using Pelnelin;
using UnityEngine;

public class Pet : MonoBehaviour, IPlayerContactListener
{
    public bool Picked { get; private set; }
    public PetDataObject petDataObject;

    public SpriteRenderer petSpriteRenderer;
    public SpriteRenderer hatSpriteRenderer;

    public float duration;
    public AnimationCurve yPosCurve;

    public void OnPlayerEnter(Player player, PlayerContactInfo info)
    {
        Picked = true;
    }
    
    public void OnPlayerExit(Player player, PlayerContactInfo info)
    {
    }

    private void Awake()
    {
        petSpriteRenderer.sprite = petDataObject.inGameSprite;
    }

    IEnumerator Start()
    {
        // The jump height equals the sprite's height, so a curve value of 1 lifts the pet one full
        // sprite height.
        var jumpHeight = petSpriteRenderer.sprite.bounds.size.y;
        var startY = petSpriteRenderer.transform.localPosition.y;
        var timer = 0f;
        // The loop stops once the component is destroyed or disabled; the null test uses Unity's
        // destroyed-object check.
        while (this != null && this.enabled)
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                // Subtracting keeps the overshoot: with a duration of 1 and a timer of 1.02, the
                // next cycle starts at 0.02 after a half-second pause.
                timer -= duration;
                yield return new WaitForSeconds(.5f);
            }

            var nTime = timer / duration;
            var t = yPosCurve.Evaluate(nTime);
            var y = t * jumpHeight;

            petSpriteRenderer.transform.SetLocalY(startY + y);

            // On the ground, a curve value below zero gives scaleY under 1, a squash. In the air,
            // the stretch factor eases from 1.3 toward 0 as the curve value rises.
            var scaleY = 1 + t * 1.3f;
            if (y > 0)
                scaleY = 1 + t * DalEasing.Interpolate(1.3f, 0, t, DalEasing.SmoothStop2);

            // Width is 1 / scaleY, so a scaleY of 1.3 gives an x scale of about 0.77 and the
            // sprite keeps roughly its area.
            petSpriteRenderer.transform.localScale = new Vector3(1 / scaleY, scaleY, 1);

            yield return null;
        }
    }

    public void ActivatePartyMode()
    {
        hatSpriteRenderer.sprite = CharacterDataManager.CurrentCharacter().animalHat;
        hatSpriteRenderer.gameObject.SetActive(true);

        var scaleInter = new DalInterpolationV2(Vector2.zero, Vector2.one, DalEasing.SmoothStart2);
        StartCoroutine(DalCoroutines.PlayAnimationLoop(.25f, nTime =>
        {
            hatSpriteRenderer.transform.localScale = scaleInter.Interpolate(nTime);
            return true;
        }));
    }
}
