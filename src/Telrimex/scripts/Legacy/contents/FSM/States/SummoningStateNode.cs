/*
 * Plays the summoning effect for a character and grows it back to full size. The effect is the
 * same block-level-coloured particle set used for returning. The character's scale tweens to
 * (1,1,1) over 0.2 seconds. Update exits the state after summoningTime seconds.
 */
using DG.Tweening;
using UnityEngine;

public class SummoningStateNode : StateNode
{
    public EffectType effect = EffectType.PUZZLE_SUMMONING_IMPACT;
   

    public float summoningTime = 0.35f;
    private float delta = 0;

    public override CharacterState State
    {
        get
        {
            return CharacterState.SUMMONING;
        }
    }

    public override void Run(System.Action endCallback)
    {
        base.Run(endCallback);

        delta = 0f;

        ParticleSystem summoningParticle = Singleton<Effects>.Instance.GetEffect(effect);

        if (summoningParticle != null)
        {
            // 블럭에 부여된 레벨에 따른 이펙트 색상 변경 작용.
            Color c = Prefixes.LevelColors[runner.ability.status.BlockLevel];
            Debug.Log("Summoning Block Level : " + runner.ability.status.BlockLevel);
            var main = summoningParticle.GetComponent<ParticleSystem>().main;
            main.startColor = c;
            var main2 = summoningParticle.transform.GetChild(0).GetComponent<ParticleSystem>().main;
            // The first child is tinted with half alpha, unlike the other two layers.
            main2.startColor = new Color(c.r,c.g,c.b,0.5f);
            var main3 = summoningParticle.transform.GetChild(1).GetComponent<ParticleSystem>().main;
            main3.startColor = c;
            summoningParticle.gameObject.SetActive(true);
            summoningParticle.transform.position = runner.transform.position;
            summoningParticle.Play();
        }

        // Restores the full size that the returning state squashed to zero height.
        runner.transform.DOScale(new Vector3(1,1,1), 0.2f);
    }

    void Update()
    {
        if (isRunning)
        {
            // delta is reset in Run, so each run times from zero.
            delta += Time.deltaTime;

            if (delta >= summoningTime)
            {
                 OnStateExit();
            }
        }
    }
}
