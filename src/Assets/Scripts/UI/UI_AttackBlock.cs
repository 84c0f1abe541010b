/*
 * Shows an attack block whose level 1–7 selects a background colour and dot-number sprite. Level 0
 * hides it, and a drop from a positive level to 0 plays a break burst tinted with the old level's
 * colour plus a sound. Tween helpers fly the block onto a board block, or drop the new number in
 * from above. Both return it to the local position saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_AttackBlock : MonoBehaviour
{
    public Sprite[] dotNumbers;

    public UnityEngine.UI.Image BackgroundImage;
    public UnityEngine.UI.Image NumberImage;

    public ParticleSystem OnBreakParticle;

    public int Level;

    Vector3 initLocalPosition;

    void Start()
    {
        initLocalPosition = transform.localPosition;
        gameObject.SetActive(false);
    }

    public void SetLevel(int level)
    {
        int prevLevel = Level;

        Level = level;

        // Level is stored before this check, so an out-of-range value stays in Level even though
        // nothing visible changes.
        if (level < 0 || level > 7)
        {
            Debug.LogWarning("NextBlock :: 잘못된 레벨 입력값 = " + level);
            return;
        }

        NumberImage.gameObject.SetActive(level != 0);

        if(level == 0)
        {
            if(prevLevel > 0)
            {
                for (int i = 0; i < OnBreakParticle.transform.childCount; i++)
                {
                    var ps = OnBreakParticle.transform.GetChild(i).GetComponent<ParticleSystem>();
                    if (ps == null) continue;

                    var pm = ps.main;
                    // Multiplying by 1.5 brightens every channel, alpha included.
                    pm.startColor =  Prefixes.LevelColors[prevLevel]* 1.5f;
                }
                OnBreakParticle.Play();
                Singleton<AudioManager>.Instance.PlaySFX(SFX.ATTACK_BLOCK_BREAK);
            }
            
            BackgroundImage.color = Color.gray;
            gameObject.SetActive(false);
        }
        else
        {
            BackgroundImage.color = Prefixes.LevelColors[level];
            NumberImage.sprite = dotNumbers[level];
            gameObject.SetActive(true);
        }
    }

    public void MoveToCurrentBlockPositionAnimation(HexagonBlock target, int ToLevel, System.Action<HexagonBlock, int> OnComplete)
    {
        transform.DOScale(1.6f, 0.25f);
        transform.DOMove(target.transform.position, 0.25f).OnComplete(() => {

            // Once the fly-to tween ends, the block snaps back to its saved slot and scale before
            // target and level go to the callback.
            transform.localPosition = initLocalPosition;
            transform.DOScale(1f, 0f);

            if (OnComplete != null)
                OnComplete(target, ToLevel);
        });
    }

    public void ShowNextNumberAnimation(int level, System.Action OnComplete = null)
    {
        SetLevel(level); 

        // Finishes any running tween first so an interrupted move or scale does not fight the new
        // one.
        transform.DOComplete();
        transform.localPosition = initLocalPosition;

        // From(true) treats 25 as a relative offset, so the block starts 25 units higher and falls
        // back into place.
        transform.DOLocalMoveY(25, 0.3f).From(true).OnComplete(() => {

            NumberImage.transform.DOScale(2f, 0.5f).SetLoops(2, LoopType.Yoyo);

            transform.localPosition = initLocalPosition;

            if (OnComplete != null)
                OnComplete();
        });



    }

}
