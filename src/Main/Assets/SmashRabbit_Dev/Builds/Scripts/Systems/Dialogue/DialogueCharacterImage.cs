/*
 * Animates one dialogue portrait. When the speaker image changes, it loads the new sprite from
 * Resources and slides the portrait off and back on screen with a fade. It brightens and raises
 * the portrait while its character talks, and greys and lowers it otherwise. Awake records the
 * starting local position as the rest point, and SetPosition rebuilds that point together with
 * ActiveLocalPosition and DeactiveLocalPosition. IsAppeared gates Disappearing and Appearing so
 * each runs only from the opposite state, and DOTween tweens on the transform are completed or
 * killed before new ones start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class DialogueCharacterImage : MonoBehaviour
{
    private Image characterImage;      // image component of this
    /// <summary>
    /// Rest point that slide-in tweens return to and slide-out offsets are measured from.
    /// </summary>
    private Vector3 originalLocalPosition;

    public DialogCharacterImageData data;

    public string imagePath;

    public Vector3 DeactiveLocalPosition;
    public Vector3 ActiveLocalPosition;

    /// <summary>
    /// Changes only when a fade finishes, or at once on an immediate disappearance, so calls made
    /// mid-fade still see the old state.
    /// </summary>
    private bool IsAppeared = true;

    public float appearingTime = 0.3f;
    public float disappearingDelayTime = 0.2f;

    private void Awake()
    {
        characterImage = GetComponent<Image>();
        originalLocalPosition = transform.localPosition;
        // The inactive pose sits 25 units below the rest point.
        DeactiveLocalPosition = originalLocalPosition - Vector3.up * 25f;
        ActiveLocalPosition = originalLocalPosition;
        // Starts hidden; SetVisible turns it on.
        characterImage.enabled = false;
    }

    public void ChangeCharacterImage(DialogCharacterImageData _data, bool AppearTweeningSkip = false)
    {
        data = _data;

        // An inactive object cannot run coroutines, so in that case the sprite is only swapped,
        // with no animation.
        if (this.gameObject.activeSelf)
        {
            if (AppearTweeningSkip)
            {
                CharacterAppearing();
            }
            else
            {
                // AppearTweeningSkip is always false on this branch, so the coroutine plays the
                // full slide.
                StartCoroutine(ieCharacterAppearing(AppearTweeningSkip));
            }
        }
        else
        {
            Sprite s = Resources.Load<Sprite>(data.imagePath);
            characterImage.sprite = s;
        }
    }
    
    public void SetImage(string path)
    {
        Sprite s = Resources.Load<Sprite>(path);
        characterImage.sprite = s;
    }
    void OnDisable()
    {
        StopAllCoroutines();
        // Disabling also halts a swap in progress, and the image stays off until SetVisible(true)
        // enables it again.
        characterImage.enabled = false;
    }
    void CharacterAppearing()
    {
        Sprite s = Resources.Load<Sprite>(data.imagePath);
        characterImage.sprite = s;
    }

    IEnumerator ieCharacterAppearing(bool skip)
    {
        Sprite s = Resources.Load<Sprite>(data.imagePath);
        if (skip)
        {
            characterImage.sprite = s;
        }
        else
        {
            Disappearing(false);
            // Example with defaults: waits 0.3 + 0.2 = 0.5 s, longer than the 0.3 s fade-out, so
            // IsAppeared is already false when Appearing checks it.
            yield return new WaitForSeconds(appearingTime + disappearingDelayTime);
            // Forces the slide-out to its end position before the sprite changes.
            transform.DOComplete();
            characterImage.sprite = s;
            Appearing();
            yield return new WaitForSeconds(appearingTime);
            transform.DOComplete();
        }

        yield return null;
    }

    public void TestDiappearAndAppear()
    {
        StartCoroutine(ieCharacterAppearing(false));
    }
    public void Disappearing(bool immediate = false)
    {
        if (data != null && IsAppeared)
        {
            if (immediate)
            {
                // Example: a left-side portrait resting at x = -300 jumps to -600, and a
                // right-side one at 300 jumps to 600.
                transform.localPosition = new Vector3(originalLocalPosition.x + 300f * (data.positionLeft ? -1 : 1), transform.localPosition.y, transform.localPosition.z);
                characterImage.color = Prefixes.TransparentColor;
                IsAppeared = false;
            }
            else
            {
                // Resets x to the rest point first so the slide-out always starts from the same
                // place.
                transform.localPosition = new Vector3(originalLocalPosition.x, transform.localPosition.y, transform.localPosition.z);
                transform.DOLocalMove(originalLocalPosition + Vector3.right * (300f * (data.positionLeft ? -1 : 1)), appearingTime);
                characterImage.DOFade(0, appearingTime).OnComplete(
                    delegate
                        {
                            IsAppeared = false;
                        });
            }

        }
    }

    public void Appearing()
    {
        if (data != null && !IsAppeared)
        {
            transform.localPosition = new Vector3(originalLocalPosition.x + 300f * (data.positionLeft ? -1 : 1), transform.localPosition.y, transform.localPosition.z);
            transform.DOLocalMove(originalLocalPosition, appearingTime).OnComplete(
                delegate
                {
                    transform.localPosition = originalLocalPosition;
                });
            characterImage.DOFade(1, appearingTime).OnComplete(
                delegate
                {
                    IsAppeared = true;
                });
        }
    }

    public void SetAsLastSibling()
    {
        characterImage.color = Color.white;
        transform.SetAsLastSibling();

        transform.DOComplete();
        transform.DOLocalMove(ActiveLocalPosition, 0.3f).OnComplete(
            delegate {
                // After reaching the active pose the portrait bobs 5 units up and back every 3 s
                // until a tween kill stops it.
                transform.DOLocalMoveY(5, 3f).SetRelative().SetLoops(-1, LoopType.Yoyo);
            }
            );
    }

    public void SetAsFirstSibling()
    {
        characterImage.color = Color.gray;
        transform.SetAsFirstSibling();

        transform.DOComplete();
        // DOKill ends the endless bob started in SetAsLastSibling before the portrait drops to the
        // inactive pose.
        transform.DOKill();
        transform.DOLocalMove(DeactiveLocalPosition, 0.3f);
    }

    public void SetVisible(bool visible)
    {
        // Only state changes act: hiding an enabled image fades it over 0.5 s and then disables
        // it, showing a disabled one enables it and fades it in, and other calls do nothing.
        if (characterImage.enabled)
        {
            if (!visible)
                characterImage.DOFade(0, 0.5f).OnComplete(
                    delegate
                        {
                            characterImage.enabled = false;
                        }
                    );
        }
        else
        {
            if (visible)
            {
                characterImage.enabled = visible;
                characterImage.DOFade(1, 0.5f);
            }
        }
    }

    public void SetPosition(float x, bool worldPosition)
    {
        if (worldPosition)
        {
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
        else
        {
            transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        }
        // For world positions the transform converts x into local space, so the rest, active and
        // inactive points are always stored in local coordinates.
        originalLocalPosition = transform.localPosition;
        DeactiveLocalPosition = originalLocalPosition - Vector3.up * 25f;
        ActiveLocalPosition = originalLocalPosition;
    }
}
