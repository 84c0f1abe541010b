using UnityEngine;


/// <summary>
/// 플레이어 캐릭터이 스상에 적용할 수 있는 효과각 효과 구현
/// </summary>
public abstract class BaseEffectObject : MonoBehaviour
{
    public MeshRenderer currentRenderer;
    public bool Initialized = false;
    public bool IsActive = false;

    public Spine.Unity.SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// 자신의 효과 종류
    /// </summary>
    public abstract CharacterEffects EffectType { get; }
    /// <summary>
    /// 변경할 셰이더 파일 (런타임 load 방식)
    /// </summary>
    public abstract string ShaderName { get; }
    /// <summary>
    /// 피격 점멸 효과를 사용할 수 있는지 여부
    /// </summary>
    public abstract bool IsHurtFlashAvailable { get; }

    protected Shader shader;
    protected Shader originalShader;

    /// <summary>
    /// 이펙트중 색상 변화가 필요한경우 사용
    /// </summary>
    protected MaterialPropertyBlock mpb;
    protected MaterialPropertyBlock originalMpb;


    /// <summary>
    /// Only missing pieces are created here, so property blocks or a renderer set in the inspector
    /// are kept. The shader is looked up by name at runtime.
    /// </summary>
    private void Awake()
    {
        if (mpb == null)
        {
            mpb = new MaterialPropertyBlock();
        }

        if (originalMpb == null)
        {
            originalMpb = new MaterialPropertyBlock();
        }

        if (currentRenderer == null)
        {
            currentRenderer = GetComponent<MeshRenderer>();
        }

        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        shader = Shader.Find(ShaderName);
    }

    /// <summary>
    /// 이펙트 효과 초기 실행시
    /// </summary>
    public virtual void Activate()
    {

        if (!Initialized)
        {
            Initialize();
        }

        // Copies the renderer's current block into mpb, so subclasses change values on top of it
        // instead of clearing what is already set.
        currentRenderer.GetPropertyBlock(mpb);

        IsActive = true;
    }
    /// <summary>
    /// 이펙트 적용 최종 중단시
    /// </summary>
    public virtual void Deactive()
    {
        IsActive = false;
    }

    /// <summary>
    /// 완전히 해제하고 정리해야 하는 경우
    /// </summary>
    public virtual void EndEffect()
    {
        // Clearing Initialized means the next Activate captures the original shader and block
        // again.
        Initialized = false;
        Deactive();
        currentRenderer.sharedMaterial.shader = originalShader;
        currentRenderer.SetPropertyBlock(originalMpb);
    }

    /// <summary>
    /// 효과 처음 적용시 초기화 작업
    /// </summary>
    public virtual void Initialize()
    {
        // Without a SkeletonAnimation, Initialized stays false, so every Activate runs this check
        // and logs again.
        if (skeletonAnimation == null)
        {
            Debug.LogError("스파인 스켈레톤 애니메이션을 지닌 게임오브젝트에 스크립트가 있어야합니다.");
            return;
        }

        // The original shader and block are saved before the swap so EndEffect can restore them.
        // The shader is set on sharedMaterial, so every renderer using that material changes too.
        originalShader = currentRenderer.sharedMaterial.shader;
        currentRenderer.GetPropertyBlock(originalMpb);
        currentRenderer.sharedMaterial.shader = Shader.Find(ShaderName);

        Initialized = true;
    }
}
