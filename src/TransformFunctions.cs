/*
 * Runs timed tweens as coroutines on one scene-persistent component: world, local and
 * anchored-canvas position, scale, rotation, sprite and image color, and CanvasGroup alpha. Each
 * public method starts a coroutine and returns at once; the coroutine writes an interpolated value
 * each frame until elapsed time reaches the duration. Callers reach the component through the
 * static instance field, and the edge helpers need SetOrthoCam first. Tweens started on the same
 * target run side by side and overwrite each other every frame. Canvas-position and alpha tweens
 * use unscaled time, so they still advance while Time.timeScale is zero; the rest stall.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransformFunctions : MonoBehaviour {
    /// <summary>
    /// The first copy to wake claims the static field and later copies destroy their own
    /// GameObject, so one component owns all tweens; keeping it across scene loads lets running
    /// tweens survive a load.
    /// </summary>
    private void Awake() {
        //create static instance
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// Stays null until the first copy's Awake runs, so callers must not use it before then.
    /// </summary>
    public static TransformFunctions instance = null;
    /// <summary>
    /// Set only by SetOrthoCam; both edge helpers read it without a check and throw if it was never
    /// assigned.
    /// </summary>
    Camera orthoCam;

    public void StopAll() {
        // Stops every tween started here at once; targets stay at whatever value the last frame
        // wrote.
        StopAllCoroutines();
    }

    public void SetOrthoCam(Camera ocam) {
        orthoCam = ocam;
    }

    /// <summary>
    /// Viewport x 0 is the left edge and atHeight is viewport y (0 bottom, 1 top), so 0.5 gives the
    /// middle of the left edge, placed 10 world units in front of the camera.
    /// </summary>
    public Vector3 GetEdgeLeft(float atHeight) {
        Vector3 edgeLeft = orthoCam.ViewportToWorldPoint(new Vector3(0, atHeight, 10f));
        return edgeLeft;
    }

    public Vector3 GetEdgeRight(float atHeight) {
        Vector3 edgeRight = orthoCam.ViewportToWorldPoint(new Vector3(1, atHeight, 10f));
        return edgeRight;
    }

    public void Scale(Transform affectedObject, Vector3 fromScale, Vector3 toScale, float lerpTime) {
        StartCoroutine(LerpScale(affectedObject, fromScale, toScale, lerpTime));
    }

    public void Move(Transform affectedObject, Vector3 fromPos, Vector3 toPos, float lerpTime) {
        StartCoroutine(LerpPosition(affectedObject, fromPos, toPos, lerpTime));
    }

    public void MoveLocal(Transform affectedObject, Vector3 fromPos, Vector3 toPos, float lerpTime) {
        StartCoroutine(LerpPositionLocal(affectedObject, fromPos, toPos, lerpTime));
    }

    public void MoveInCanvas(RectTransform affectedObject, Vector2 fromPos, Vector2 toPos, float lerpTime) {
        StartCoroutine(LerpPositionCanvas(affectedObject, fromPos, toPos, lerpTime));
    }

    /// <summary>
    /// Turns by a target angle rather than for a time; see RotateSelfNow for how the last step is
    /// trimmed.
    /// </summary>
    public void RotateSelf(Transform affectedObject, Vector3 axises, float speedInDegreesPerSecond, float degrees) {
        StartCoroutine(RotateSelfNow(affectedObject, axises, speedInDegreesPerSecond, degrees));
    }

    public void RotateSelfForSeconds(Transform affectedObject, Vector3 axises, float speedInDegreesPerSecond, float timeInSeconds) {
        StartCoroutine(RotateSelfSecondsNow(affectedObject, axises, speedInDegreesPerSecond, timeInSeconds));
    }

    public void LerpSpriteColor(SpriteRenderer affectedObject, Color clrFrom, Color clrTo, float lerpTime) {
        StartCoroutine(LerpSpriteColorAnim(affectedObject, clrFrom, clrTo, lerpTime));
    }

    public void LerpImageColor(Image affectedObject, Color clrFrom, Color clrTo, float lerpTime) {
        StartCoroutine(LerpImageColorAnim(affectedObject, clrFrom, clrTo, lerpTime));
    }

    /// <summary>
    /// Input is cut off before the fade begins, so the group stops taking clicks at once while
    /// alpha eases to 0.3 over 0.3 unscaled seconds.
    /// </summary>
    public void DimCanvasGroupAlpha(CanvasGroup affectedObject) {
        float fromAlpha = affectedObject.alpha;
        float toAlpha = 0.3f;
        affectedObject.blocksRaycasts = false;
        affectedObject.interactable = false;
        StartCoroutine(LerpToggleCanvasGroupAlpha(affectedObject, fromAlpha, toAlpha, 0.3f));
    }

    /// <summary>
    /// Input is restored immediately, before alpha has finished rising to 1.
    /// </summary>
    public void UndimCanvasGroupAlpha(CanvasGroup affectedObject) {
        float fromAlpha = affectedObject.alpha;
        float toAlpha = 1;
        affectedObject.blocksRaycasts = true;
        affectedObject.interactable = true;
        StartCoroutine(LerpToggleCanvasGroupAlpha(affectedObject, fromAlpha, toAlpha, 0.3f));
    }

    /// <summary>
    /// Any alpha above 0 counts as shown and the fade starts from 1, not the current value: a group
    /// dimmed to 0.3 jumps to near 1 on the first frame, then fades to 0. Raycast and interactable
    /// flags are left as they are.
    /// </summary>
    public void ToggleCanvasGroupAlpha(CanvasGroup affectedObject, float lerpTime) {
        float fromAlpha = 0;
        float toAlpha = 1;
        if (affectedObject.alpha > 0) {
            fromAlpha = 1;
            toAlpha = 0;
        }
        StartCoroutine(LerpToggleCanvasGroupAlpha(affectedObject, fromAlpha, toAlpha, lerpTime));
    }

    /// <summary>
    /// Like ToggleCanvasGroupAlpha, but the raycast and interactable flags are switched at the
    /// start, so a fading-out group stops taking input before it is invisible.
    /// </summary>
    public void ToggleCanvasGroup(CanvasGroup affectedObject, float lerpTime) {
        float fromAlpha = 0;
        float toAlpha = 1;
        if (affectedObject.alpha > 0) {
            fromAlpha = 1;
            toAlpha = 0;
            affectedObject.blocksRaycasts = false;
            affectedObject.interactable = false;
        }
        else {
            affectedObject.blocksRaycasts = true;
            affectedObject.interactable = true;
        }

        StartCoroutine(LerpToggleCanvasGroupAlpha(affectedObject, fromAlpha, toAlpha, lerpTime));
    }

    /// <summary>
    /// With lerpTime 1 and frames of 0.4 unscaled seconds, perc runs 0.4, 0.8, then 1.2 clamped to
    /// 1, giving three writes.
    /// </summary>
    private IEnumerator LerpToggleCanvasGroupAlpha(CanvasGroup affectedObject, float lerpFrom, float lerpTo, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.unscaledDeltaTime;
            // Clamping makes the last frame land exactly on lerpTo. A time of zero or less skips
            // the loop, so alpha is not changed.
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.alpha = Mathf.Lerp(lerpFrom, lerpTo, perc);
            yield return null;
        }
    }

    /// <summary>
    /// The last frame is not trimmed, so rotation can overshoot by up to one frame's step: speed
    /// 90, time 1 and frames of 0.3 s give four steps of 27, which is 108 degrees.
    /// </summary>
    private IEnumerator RotateSelfSecondsNow(Transform affectedObject, Vector3 axises, float speedInDegreesPerSecond, float timeInSeconds) {
        float movedTime = 0;
        float timeToMove = timeInSeconds;
        float speed = speedInDegreesPerSecond;
        float moveNow = 0;
        while (movedTime < timeToMove) {
            moveNow = speed * Time.deltaTime;
            movedTime += 1f * Time.deltaTime;

            affectedObject.Rotate(axises, moveNow);
            yield return null;
        }
    }

    /// <summary>
    /// The loop ends only once the summed steps reach degrees, so speed and degrees must both be
    /// positive for it to finish. With degrees 90, speed 100 and frames of 0.5 s, the first step is
    /// 50; the second would reach 100, so it is cut by 10 to 40, ending at exactly 90.
    /// </summary>
    private IEnumerator RotateSelfNow(Transform affectedObject, Vector3 axises, float speedInDegreesPerSecond, float degrees) {
        float movedDegrees = 0;
        float degreesToMove = degrees;
        float speed = speedInDegreesPerSecond;
        float moveNow = 0;
        while (movedDegrees < degreesToMove) {
            moveNow = speed * Time.deltaTime;
            movedDegrees += moveNow;
            if (movedDegrees > degreesToMove) {
                moveNow -= (movedDegrees - degreesToMove);
            }

            affectedObject.Rotate(axises, moveNow);
            yield return null;
        }
    }

    /// <summary>
    /// Uses scaled time, so it pauses when Time.timeScale is zero; a lerpTime of zero or less skips
    /// the loop and leaves the color unchanged.
    /// </summary>
    private IEnumerator LerpImageColorAnim(Image affectedObject, Color clrFrom, Color clrTo, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.color = Color.Lerp(clrFrom, clrTo, perc);
            yield return null;
        }
    }

    /// <summary>
    /// Same timing as the image version, writing SpriteRenderer.color instead.
    /// </summary>
    private IEnumerator LerpSpriteColorAnim(SpriteRenderer affectedObject, Color clrFrom, Color clrTo, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.color = Color.Lerp(clrFrom, clrTo, perc);
            yield return null;
        }
    }

    /// <summary>
    /// Moves anchoredPosition, which is measured from the anchors, not in world space; time is
    /// unscaled, like the alpha fades.
    /// </summary>
    private IEnumerator LerpPositionCanvas(RectTransform affectedObject, Vector2 fromPos, Vector2 toPos, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.unscaledDeltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.anchoredPosition = Vector2.Lerp(fromPos, toPos, perc);
            yield return null;
        }
    }

    /// <summary>
    /// Writes localScale, so the parent's scale still multiplies the result.
    /// </summary>
    private IEnumerator LerpScale(Transform affectedObject, Vector3 fromScale, Vector3 toScale, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.localScale = Vector3.Lerp(fromScale, toScale, perc);
            yield return null;
        }
    }

    /// <summary>
    /// The start comes from the caller, not the object, so the object snaps toward fromPos on the
    /// first frame if it was elsewhere.
    /// </summary>
    private IEnumerator LerpPosition(Transform affectedObject, Vector3 fromPos, Vector3 toPos, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.position = Vector3.Lerp(fromPos, toPos, perc);
            yield return null;
        }
    }

    public void MoveX(Transform affectedObject, float toPosX, float lerpTime) {
        StartCoroutine(LerpPositionX(affectedObject, toPosX, lerpTime));
    }

    /// <summary>
    /// Only x is captured once at the start; y and z are reread each frame, so other code can move
    /// those axes during the tween without being overwritten.
    /// </summary>
    private IEnumerator LerpPositionX(Transform affectedObject, float toPosX, float lerpTime) {
        float currentLerpTime = 0;
        float fromPosX = affectedObject.position.x;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.position = new Vector3(Mathf.Lerp(fromPosX, toPosX, perc), affectedObject.position.y, affectedObject.position.z);
            yield return null;
        }
    }

    /// <summary>
    /// Same as LerpPosition but relative to the parent, so moving the parent carries the tweened
    /// object along.
    /// </summary>
    private IEnumerator LerpPositionLocal(Transform affectedObject, Vector3 fromPos, Vector3 toPos, float lerpTime) {
        float currentLerpTime = 0;
        while (currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            //lerp!
            float perc = currentLerpTime / lerpTime;
            affectedObject.localPosition = Vector3.Lerp(fromPos, toPos, perc);
            yield return null;
        }
    }
}
