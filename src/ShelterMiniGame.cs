/*
 * A timing mini game. An aim marker bounces between two movement limits at a speed chosen by the
 * current combo, and each tap that is not on UI starts a stick swing. If the marker lies between
 * the two target bounds when the swing lands, the combo rises, the drum squashes, and
 * EarnMoneyEvent reports the new combo; a miss resets the combo to zero. hitRoutine keeps swings
 * from overlapping.
 */
using System.Collections;
using DG.Tweening;
using Pelnelin;
using TMPro;
using UnityEngine;

public class ShelterMiniGame : MonoBehaviour
{
    private int comboCounter = 0;
    public Transform aimTransform;
    public Transform targetLeft;
    public Transform targetRight;
    private int dir = 1;
    public Transform movementLeft;
    public Transform movementRight;
    public Transform targetTransform;
    public TextMeshPro comboText;
    public Transform stickRotationTransform;
    public event EarnMoneyCallback EarnMoneyEvent;
    public float[] movementSpeeds;
    

    private Coroutine scaleEffect = null;
    private Coroutine hitRoutine = null;

    /// <summary>
    /// Called with the combo count after each successful hit.
    /// </summary>
    public delegate void EarnMoneyCallback(int comboNumber);

    private void Awake()
    {

        UpdateComboText();
    }

    private bool InsideTarget(Vector2 pos)
    {
        // Inclusive on X only; the marker's Y is ignored.
        return targetLeft.position.x <= pos.x && pos.x <= targetRight.position.x;
    }

    private void Update()
    {
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                // Only touches that begin this frame count, and each one is checked for UI
                // separately.
                if (touch.phase == TouchPhase.Began)
                {
                    if (!DaInput.IsOnUI(touch.fingerId))
                        HandleTouch(touch.position);
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!DaInput.IsOnUI(-1))
                    HandleTouch(Input.mousePosition);
            }
        }

        // The combo picks the speed entry, clamped to the last one. With three speeds, combo 0
        // uses the first and combos of 2 or more use the last, so movementSpeeds must not be
        // empty.
        var index = Mathf.Min(comboCounter, movementSpeeds.Length - 1);  
        var speed = movementSpeeds[index];

        
        
        
        Vector2 newPos = aimTransform.position;

        newPos.x += dir * speed * Time.deltaTime;
        var leftEnd = movementLeft.position.x;
        var rightEnd = movementRight.position.x;
        // Overshoot past an end is reflected back inside and the direction flips. For example,
        // left end 0 and new x -0.3 becomes 0.3 moving right.
        if (newPos.x < leftEnd)
        {
            dir = 1;
            newPos.x = leftEnd + (leftEnd - newPos.x);
        }
        else if (newPos.x > rightEnd)
        {
            dir = -1;
            newPos.x = rightEnd - (newPos.x - rightEnd);

        }
        aimTransform.position = newPos;
    }

    private void HandleTouch(Vector2 touchPos)
    {
        // Taps during a swing are dropped, because hitRoutine is cleared only when the swing
        // finishes.
        if (hitRoutine == null)
        {
            hitRoutine = StartCoroutine(Hit(0.1f));
        }
    }

    private IEnumerator Hit(float duration)
    {
        var rotInter = new DalInterpolation(0, 45, DalEasing.SmoothStart2);
        yield return DalCoroutines.PlayAnimationLoop(duration / 2,
            (nTime) =>
            {
                stickRotationTransform.localRotation = Quaternion.Euler(0, 0, rotInter.Interpolate(nTime));
                return true;
            });
        // The hit is judged when the stick reaches 45 degrees, halfway through the swing.
        Vector2 aimPos = aimTransform.position;
        
        if (InsideTarget(aimPos))
        {
            comboCounter++;
            // The squash runs alongside the return swing and lasts the same half duration.
            StartCoroutine(DrumHit(duration / 2));
            EarnMoney(comboCounter);


        }
        else
        {
            comboCounter = 0;
        }
        UpdateComboText();

        yield return DalCoroutines.PlayAnimationLoop(duration / 2,
            (nTime) =>
            {
                stickRotationTransform.localRotation = Quaternion.Euler(0, 0, rotInter.InterpolateReverse(nTime));
                return true;
            });

        hitRoutine = null;
    }

    private void UpdateComboText()
    {
        comboText.text = "x" + comboCounter;
    }


    private IEnumerator DrumHit(float duration)
    {
        Vector2 scale = targetTransform.localScale;
        Vector2 endScale = scale;
        // The squash is 1.2 wide and 0.8 tall relative to the target's scale at the moment of the
        // hit.
        endScale.Scale(new Vector2(1.2f, 0.8f));
        var scaleInter = new DalInterpolationV2(scale, endScale, DalEasing.SmoothStop2);
        yield return DalCoroutines.PlayAnimationLoop(duration,
            (nTime) =>
            {
                Vector2 scaleNow = scaleInter.InterpolatePingPong(nTime * 2);
                targetTransform.SetLocalScaleXY(scaleNow.x, scaleNow.y);
                return true;
            });
    }

    private void EarnMoney(int combo)
    {
        // No listener may be subscribed, hence the null check.
        if (EarnMoneyEvent != null)
        {
            EarnMoneyEvent(combo);
        }
    }
}
