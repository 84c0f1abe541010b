/*
 * Tints a MeshRenderer with flashColor through a MaterialPropertyBlock and then clears it,
 * flashCount times, with each on and off phase lasting interval seconds. With the defaults that is
 * 2 × 2 × 0.05 = 0.2 s.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 피격 시 캐릭터를 잠깐 점멸시키는 효과
/// </summary>
public class HurtFlashEffect : MonoBehaviour
{
    private const string colorProperty = "_Color";

    public int flashCount = 2;
    public Color flashColor = new Color(1f, 0.3f, 0.3f, 1f);
    public float interval = 0.05f;

    public bool IsFlashing { get; private set; }

    public void Flash()
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Calling Flash again mid-flash cancels the running flash and starts over, so IsFlashing
        // stays true until the newest flash ends.
        StopAllCoroutines();
        StartCoroutine(ieFlash());
    }

    IEnumerator ieFlash()
    {
        var meshRenderer = GetComponent<MeshRenderer>();
        var flashBlock = new MaterialPropertyBlock();
        flashBlock.SetColor(Shader.PropertyToID(colorProperty), flashColor);

        IsFlashing = true;
        for (int i = 0; i < flashCount; i++)
        {
            meshRenderer.SetPropertyBlock(flashBlock);
            yield return new WaitForSeconds(interval);
            // An empty block removes the override, so the material's own color shows again.
            meshRenderer.SetPropertyBlock(new MaterialPropertyBlock());
            yield return new WaitForSeconds(interval);
        }
        IsFlashing = false;
    }
}
