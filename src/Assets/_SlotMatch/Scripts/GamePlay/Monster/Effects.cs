using System;
using UnityEngine;

/// <summary>
/// 게임에서 쓰는 파티클 이펙트 모음. 종류별 프리팹을 오브젝트 풀에서 꺼내 준다.
/// </summary>
public class Effects : Singleton<Effects>
{
    [Serializable]
    public class EffectItem
    {
        public EffectType type;
        public ParticleSystem Prefab;   // 오브젝트 풀에 등록된 프리팹
    }

    public EffectItem[] EffectList = new EffectItem[0];

    /// <summary>
    /// 콤보 수별 콤보 텍스트 색상
    /// </summary>
    public Color[] ComboTextColors = (Color[])Prefixes.LevelColors.Clone();

    /// <summary>
    /// 마지막 레벨 블록 테두리 색이 한 바퀴 도는 시간(초)
    /// </summary>
    public float LastLevelColorCycle = 1f;

    /// <summary>
    /// 이펙트를 풀에서 꺼내 활성화해서 준다. 등록되지 않은 종류면 null.
    /// </summary>
    public ParticleSystem GetEffect(EffectType type)
    {
        for (int i = 0; i < EffectList.Length; i++)
        {
            if (EffectList[i].type == type)
            {
                GameObject effect = ObjectPool.current.GetObject(EffectList[i].Prefab.gameObject);
                effect.SetActive(true);
                return effect.GetComponent<ParticleSystem>();
            }
        }

        Debug.LogWarning("등록되지 않은 이펙트입니다 : " + type);
        return null;
    }

    /// <summary>
    /// 마지막 레벨 블록 테두리 색 (시간에 따라 무지개색으로 바뀜)
    /// </summary>
    public Color GetLastLevelColor()
    {
        return Color.HSVToRGB(Mathf.Repeat(Time.time / LastLevelColorCycle, 1f), 1f, 1f);
    }
}
