/*
 * Runs one battle character's Spine skeleton and its action states. Awake gives the character its
 * own material and skeleton data copy; InitSkeltonAni must then run to collect the StateNode
 * components on the "States" child into States, because Summoning, Returnning, MoveTo and Attack
 * each return early when their state is missing. Those actions share StateCallback, which the
 * node's end handler runs before returning to Idle. The *Animation methods play clips directly and
 * stop any running node, and once DeadAnimation sets DEAD each of them does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(CharacterAbility))]
public class HXCharacterController : MonoBehaviour
{
    public bool IsPlayerCharacter = false;
    public CharacterAbility ability;

    /// <summary>
    /// One entry per AnimationStates value, read by casting the enum to an index, so the array must
    /// be long enough for the highest value used.
    /// </summary>
    [SpineAnimation("", "", true, false)]
    public String[] spineAnimationNames = new string[14];

    public SkeletonAnimation spineAnimation;
    public Spine.AnimationState spineAniState;
    public Skeleton skeleton;
    const string DefaultShaderName = "Spine/Skeleton Fill";
    public MeshRenderer meshRenderer;
    public AnimationCurve damageCurve;

    public Vector3 BasePosition;
    public GameObject StateNodeObject;
    public Transform muzzle;

    private StateNode currentStateNode;
    private CharacterState currentState;
    public CharacterState CurrentState { get { return currentState; } }

    /// <summary>
    /// Filled by InitSkeltonAni and keyed by each node's State; Dictionary.Add throws if two nodes
    /// report the same state.
    /// </summary>
    public Dictionary<CharacterState, StateNode> States = new Dictionary<CharacterState, StateNode>();
    public Action<CharacterState> OnStateChanged;
    protected bool LeftSight = true;
    public bool UsePlayerSight = true;
    public SpriteRenderer shadow;

    /// <summary>
    /// Shared end callback: starting another action or animation that stores one replaces a pending
    /// callback that has not yet run.
    /// </summary>
    private System.Action StateCallback;

    private bool initSkelAni = false;

    public Action OnHit;
    private void Awake()
    {
        // meshRenderer must be set before CreateAtlasAseetInstance, which copies the texture of
        // its first material.
        meshRenderer = GetComponent<MeshRenderer>();
        ability = GetComponent<CharacterAbility>();
        muzzle = transform.Find("Muzzle");
        CreateAtlasAseetInstance();

        // Looks up the clip by its literal name; when it exists, Idle chooses battle idles instead
        // of the plain idle clip.
        var _idleBattleAni = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).Animations.Find(x => x.Name == "idle_battle");
        idleBattleAniExist = _idleBattleAni != null;
    }

    private bool idleBattleAniExist = false;
    protected virtual void CreateAtlasAseetInstance()
    {
        spineAnimation = GetComponent<SkeletonAnimation>();

        // Builds a private atlas asset that reuses the shared atlas file but owns a new Skeleton
        // Fill material with the current texture, then points a cloned skeleton data asset's first
        // atlas entry at it, so material changes stay on this character only; Initialize(true)
        // rebuilds the skeleton from the clone.
        SpineAtlasAsset atlasAsset = ScriptableObject.CreateInstance<SpineAtlasAsset>();
        atlasAsset.atlasFile = (spineAnimation.skeletonDataAsset.atlasAssets[0] as SpineAtlasAsset).atlasFile;

        Material[] mats = new Material[1];
        Material mat = new Material(Shader.Find(DefaultShaderName));
        mat.mainTexture = meshRenderer.materials[0].mainTexture;
        mat.name = "MaterialInstance";
        mats[0] = mat;
        atlasAsset.materials = mats;

        SkeletonDataAsset skeletonDataAsset = Instantiate(spineAnimation.SkeletonDataAsset);
        skeletonDataAsset.atlasAssets[0] = atlasAsset;

        spineAnimation.skeletonDataAsset = skeletonDataAsset;
        spineAnimation.Initialize(true);


    }

    public void InitSkeltonAni()
    {
        // initSkelAni is set only at the end, so an object without a "States" child returns early
        // below each time and can call this again.
        if (initSkelAni) return;

        try
        {
            spineAnimation = GetComponent<SkeletonAnimation>();
            spineAniState = spineAnimation.AnimationState;
            skeleton = spineAnimation.Skeleton;
            // Player-tagged characters get ScaleX -1 and all others 1, mirroring the two sides
            // horizontally.
            if (UsePlayerSight)
            {
                if (gameObject.CompareTag("Player"))
                {
                    skeleton.ScaleX = -1.0f;
                }
                else
                {
                    skeleton.ScaleX = 1.0f;
                }
            }
        }
        catch
        {
            Debug.LogWarning(gameObject.name + "캐릭터의 스파인 애니메이션이 설정되지 않음");
        }

        Transform states = transform.Find("States");
        StateNodeObject = states != null ? states.gameObject : null;

        if (StateNodeObject == null)
        {
            return;
        }
        // state nodes additional setup
        var nodes = StateNodeObject.GetComponents<StateNode>();
        if (nodes != null)
        {
            for (int i = 0; i < nodes.Length; ++i)
            {
                nodes[i].SetRunner(this);
                nodes[i].Initialize();
                States.Add(nodes[i].State, nodes[i]);
                if (nodes[i].GetComponent<BaseAttackStateNode>() != null)
                {
                    // Adds the delegate OnHit holds at this moment; handlers attached to OnHit
                    // after this call are not forwarded to the attack node.
                    nodes[i].GetComponent<BaseAttackStateNode>().OnHit += OnHit;
                }
            }
        }

        SetBasePosition(transform.position);

        initSkelAni = true;
    }

    void OnWillRenderObject()
    {
        // Lower characters draw on top: y = 1.5 gives order -150, y = -2 gives 200.
        meshRenderer.sortingOrder = (int)(-transform.position.y * 100);
    }

    public void SetBasePosition(Vector3 position)
    {
        // Only x is taken from the argument; y and z stay where the character already is, and
        // BasePosition records the result.
        transform.position = new Vector3(position.x, transform.position.y, transform.position.z);
        BasePosition = transform.position;
    }

    public void InitState()
    {
        currentState = CharacterState.IDLE;
        spineAnimation.skeleton.A = 1.0f;
    }

    public Vector3 GetCharacterCenterPosition()
    {
        return meshRenderer.bounds.center;
    }

    public void Summoning()
    {
        if (!States.ContainsKey(CharacterState.SUMMONING))
        {
            return;
        }

        // Alpha is reset to 1, undoing any fade left by ieDeadEffect.
        shadow.enabled = true;
        spineAnimation.skeleton.A = 1.0f;
        var node = (States[CharacterState.SUMMONING] as SummoningStateNode);
        TransitionState(node);

        Idle();
    }

    public void Returnning(Action callback = null)
    {
        if (!States.ContainsKey(CharacterState.RETURNING))
        {
            return;
        }
        var node = (States[CharacterState.RETURNING] as ReturningStateNode);
        StateCallback = callback;
        // OnReturningEnd runs the stored callback first and only then deactivates the GameObject,
        // so the callback runs while the character is still active.
        TransitionState(node, OnReturningEnd);
    }

    private void OnReturningEnd()
    {
        if (StateCallback != null)
            StateCallback();
        gameObject.SetActive(false);
    }

    public void MoveTo(Transform destination, Action callback = null)
    {
        if (!States.ContainsKey(CharacterState.RUN))
        {
            return;
        }

        shadow.enabled = true;
        StateCallback = callback;
        var node = (States[CharacterState.RUN] as MoveStateNode);
        // Faces the destination: ScaleX is -1 when it lies at a larger x and 1 otherwise, matching
        // the player facing set in InitSkeltonAni.
        skeleton.ScaleX = transform.position.x < destination.position.x ? -1 : 1;
        node.SetDestination(transform, destination.position);
        TransitionState(node, OnEnd);
    }

    public void MoveTo(Vector3 destination, Action callback = null, float speed = 1f)
    {
        if (!States.ContainsKey(CharacterState.RUN))
        {
            Debug.LogWarning("캐릭터 상태 [달리기]가 초기화되지 않았습니다.");
            return;
        }
        shadow.enabled = true;
        StateCallback = callback;
        var node = (States[CharacterState.RUN] as MoveStateNode);
        skeleton.ScaleX = transform.position.x < destination.x ? -1 : 1;
        node.SetDestination(transform, destination, speed);
        TransitionState(node, OnEnd);
    }

    public void Attack(AttackParameter param)
    {
        if (!States.ContainsKey(CharacterState.ATTACK))
        {
            return;
        }
        shadow.enabled = true;
        // The end goes through OnAttackEnd, whose Idle(true) makes a player character show the
        // wait idle rather than the battle idle right after attacking.
        StateCallback = param.StateEndCallback;
        CheckMuzzleDirection();
        var node = (States[CharacterState.ATTACK] as BaseAttackStateNode);
        param.attacker = this;
        node.SetAttackParameter(param);
        TransitionState(node, OnAttackEnd);
    }

    private void TransitionState(StateNode stateNode, Action callback = null)
    {
        // Only one node runs at a time; the previous one is stopped before the new one starts with
        // its end callback.
        if (currentStateNode != null && currentStateNode.IsRunning)
        {
            currentStateNode.Stop();
        }
        currentStateNode = stateNode;
        currentStateNode.Run(callback);
    }

    private void OnAttackEnd()
    {
        if (StateCallback != null)
        {
            StateCallback();
        }
        Idle(true);
    }

    private void StopState()
    {
        if (currentStateNode != null && currentStateNode.IsRunning)
        {
            currentStateNode.Stop();
        }
    }

    private void OnEnd()
    {
        if (StateCallback != null)
        {
            StateCallback();
        }
        Idle();
    }

    public void Idle(bool afterAttack = false)
    {
        StopState();

        if (UsePlayerSight)
        {

            if (gameObject.CompareTag("Player"))
            {
                skeleton.ScaleX = -1.0f;
            }
            else
            {
                skeleton.ScaleX = 1.0f;
            }
        }

        CheckMuzzleDirection();

        shadow.enabled = true;
        if (idleBattleAniExist)
        {
            if (IsPlayerCharacter)
            {
                // Player characters with battle idles show IdleBattle only when AttackBlockManager
                // allows an attack and this is not right after an attack, otherwise IdleWait;
                // enemies use the literal clips idle_atk when ready and idle_battle otherwise.
                if (Singleton<AttackBlockManager>.Instance.CanPlayerAttack() && !afterAttack)
                    spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.IdleBattle], true);
                else
                    spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.IdleWait], true);
            }
            else
            {
                if (ability.IsAttackReady())
                    spineAniState.SetAnimation(0, "idle_atk", true);
                else
                    spineAniState.SetAnimation(0, "idle_battle", true);
            }
        }
        else
        {
            spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Idle], true);
        }
    }

    public bool IsAttackPrepare()
    {
        return ability.currentAP == ability.maxAP;
    }
    public void DamageAnimation()
    {
        if (currentState == CharacterState.DEAD) return;

        StopState();
        spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Damage], false);
        // The follow-up idle is queued with the damage clip's duration as its delay, so it starts
        // once that clip has played.
        float delay = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(spineAnimationNames[(int)AnimationStates.Damage]).Duration;
        if (IsPlayerCharacter)
        {
            spineAniState.AddAnimation(0, spineAnimationNames[(int)AnimationStates.IdleWait], true, delay);
        }
        else
        {
            spineAniState.AddAnimation(0, spineAnimationNames[(int)AnimationStates.Idle], true, delay);
        }
        // Within this class currentState returns to IDLE only through InitState.
        currentState = CharacterState.DAMAGE;
        Singleton<AudioManager>.Instance.PlaySFX(SFX.DAMAGE);
    }

    public void AttackAnimation()
    {
        if (currentState == CharacterState.DEAD) return;

        StopState();
        if (spineAniState == null)
            spineAniState = spineAnimation.AnimationState;
        float delay = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(spineAnimationNames[(int)AnimationStates.Attack]).Duration;
        spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Attack], false);
        if (IsPlayerCharacter)
        {
            spineAniState.AddAnimation(0, spineAnimationNames[(int)AnimationStates.IdleWait], true, delay);
        }
        else
        {
            spineAniState.AddAnimation(0, spineAnimationNames[(int)AnimationStates.Idle], true, delay);
        }
    }

    public void VictoryAnimation()
    {
        if (currentState == CharacterState.DEAD) return;

        StopState();
        spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Victory], false);
        currentState = CharacterState.VICTORY;
    }

    public void SpellCastAnimation(System.Action onAnimationEndCallback)
    {
        if (currentState == CharacterState.DEAD) return;

        this.StateCallback = onAnimationEndCallback;
        StopState();
        // The magic clip loops, so its length only sets the wait, with a floor of 1 second: a 0.6
        // s clip still calls OnEnd at 1.0 s.
        float ani_time = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(spineAnimationNames[(int)AnimationStates.Magic]).Duration;
        if (ani_time < 1.0f)
            ani_time = 1.0f;

        spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Magic], true);
        currentState = CharacterState.CASTING;
        // Invoke finds OnEnd by its string name, so renaming OnEnd stops these delayed callbacks;
        // DeadAnimation cancels it by the same name.
        Invoke("OnEnd", ani_time);
    }

    public void SkillAnimation(System.Action onAnimationEndCallback)
    {
        if (currentState == CharacterState.DEAD) return;

        this.StateCallback = onAnimationEndCallback;
        StopState();
        spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Skill], false);
        //스킬 커스텀 애니메이션을 모션에 추가하면 이 문제 해결. 지금은 공용 모션이라서 타이밍이 안맞음.

        float ani_time = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(spineAnimationNames[(int)AnimationStates.Skill]).Duration +
         0.35f;

        Debug.Log("Duration = " + ani_time);

        currentState = CharacterState.SKILL;
        Invoke("OnEnd", ani_time);
    }

    public void DeadAnimation()
    {
        if (currentState == CharacterState.DEAD) return;

        shadow.enabled = false;
        // The death clip is queued after the damage clip's duration, so a hit reaction plays
        // first.
        var delay = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(spineAnimationNames[(int)AnimationStates.Damage]).Duration;
        StopState();
        // Cancelling the pending OnEnd keeps a cast or skill callback, and the return to Idle,
        // from running after death.
        CancelInvoke("OnEnd");
        spineAniState.SetAnimation(0, spineAnimationNames[(int)AnimationStates.Damage], false);
        spineAniState.AddAnimation(0, spineAnimationNames[(int)AnimationStates.Death], false, delay);
        currentState = CharacterState.DEAD;
        if (!IsPlayerCharacter)
        {
            StartCoroutine(ieDeadEffect());
        }
        // Listeners such as a player AI tracking this character learn of the death only through
        // this notification.
        if (OnStateChanged != null)
        {
            OnStateChanged(currentState);
        }
    }

    private void DeadEffect()
    {

    }

    IEnumerator ieDeadEffect()
    {
        // After a 1 s pause alpha falls linearly to 0 over about 1 s of frames; the loop can exit
        // with alpha slightly above 0, for example 0.02 when _delta goes from 0.98 past 1, so it
        // is set to 0 explicitly.
        yield return new WaitForSeconds(1.0f);
        float _delta = 0.0f;
        while (_delta <= 1.0f)
        {
            spineAnimation.skeleton.A = Mathf.Lerp(1.0f, 0.0f, _delta);
            yield return null;
            _delta += Time.deltaTime;
        }
        spineAnimation.skeleton.A = 0;
    }

    private void CheckMuzzleDirection()
    {
        // Keeps the muzzle on the side the skeleton faces: negative ScaleX puts it at +|x|,
        // otherwise at -|x|, so local x 0.5 becomes -0.5 when ScaleX is 1.
        if (skeleton.ScaleX < 0)
        {
            muzzle.localPosition = new Vector3(Mathf.Abs(muzzle.localPosition.x), muzzle.localPosition.y, muzzle.localPosition.z);
        }
        else
        {
            muzzle.localPosition = new Vector3(-Mathf.Abs(muzzle.localPosition.x), muzzle.localPosition.y, muzzle.localPosition.z);
        }
    }

    public void DamageMotion()
    {
        DamageAnimation();
        // Shakes the renderer 0.1 units along x for 0.3 s with 10 vibrations and elasticity 1,
        // shaped by damageCurve.
        meshRenderer.transform.DOPunchPosition(Vector3.right * 0.1f, 0.3f, 10, 1).SetEase(damageCurve);
    }

    public void PlayMotion(CharacterState motion)
    {
    }
}
