/*
 * Moves a text label, with an optional icon, from a start position along a direction for a set
 * time, can fade it out, then reports that it finished. Callers run Setup, and UseIcon if wanted,
 * before Play. Update then moves the object each frame until playedTime reaches playingTime and
 * passes this GameObject to the OnEnd callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class RaisingText : MonoBehaviour {

    public Image IconImage;
    public Text text;
    private Vector3 startPosition;
    private Vector3 normalVector;

    private bool IsPlaying;
    private float playedTime;
    private float playingTime = 1f;
    private float movingSpeed = 1f;

    private Action<GameObject> OnEnd;

    private bool UseFadeout = true;

    private bool useIcon = false;

    private void Awake()
    {
        IconImage.gameObject.SetActive(false);
    }

    public void Setup( string content, Vector3 _startPosition , Vector3 normal, Color _color, float speed = 1.0f, float time = 1f, bool _useFadeout = true, int size = 20)
	{
        text.text = content;
        text.color = _color;
        text.fontSize = size;
        startPosition = _startPosition;
        normalVector = normal;
        movingSpeed = speed;
        playingTime = time;
        UseFadeout = _useFadeout;
        transform.localScale = Vector3.one;
    }

    public void UseIcon( Sprite sprite)
    {
        IconImage.sprite = sprite;
        useIcon = true;
    }

    private void OnEnable()
    {
        // The icon shows only if UseIcon ran before the object was enabled; OnDisable clears the
        // flag, so a reused instance starts without an icon.
        IconImage.gameObject.SetActive(useIcon);
    }

    private void OnDisable()
    {
        useIcon = false;
        IconImage.gameObject.SetActive(useIcon);
    }

    public void Play(Action<GameObject> _OnEnd = null)
    {
        // 재생중인 상태에서 다시 Play를 호출하면 return
        if (IsPlaying)
        {
            return;
        }

        OnEnd = _OnEnd;
        // Alpha is reset to 1 so that a fade left over from an earlier run does not carry over.
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);

        if (UseFadeout)
        {
            // The fade starts halfway: with time 1, the text stays opaque for 0.5s, then fades to
            // 0 over the last 0.5s.
            text.DOFade(0, playingTime / 2f).SetDelay(playingTime / 2f);
        }
        transform.position = startPosition;

        IsPlaying = true;
        playedTime = 0f;
        
    }

	void Update () {

        // 플레이중이 아님.
        if (playedTime > playingTime)
            return;
        
        if ( IsPlaying)
        {
            playedTime += Time.deltaTime;
            // Translate moves in local space at movingSpeed units per second along normalVector.
            transform.Translate(normalVector * movingSpeed * Time.deltaTime);
            if ( playedTime >= playingTime)
            {
                IsPlaying = false;
              
                if (OnEnd != null)
                {
                    OnEnd(this.gameObject);
                }
            }
        }
            
	}
}
