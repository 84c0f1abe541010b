/*
 * Flies a pooled projectile effect from a puzzle block to a summoning point in the 3D view, then
 * shows the character there. The step finishes as soon as the projectile starts, so the queue goes
 * on while it flies. Activating the character and calling OnSummoningComplete happen later, in the
 * projectile's completion handler.
 */
using UnityEngine;

public class HXCMD_Summoning : HXCommand
{
    public HXCharacterController character;
    public HexagonBlock block;
    public int StartLevel;
    public Vector3 destination;
    public System.Action OnSummoningComplete;

    public HXCMD_Summoning(HXCharacterController _character, HexagonBlock _block, int _startLevel, Vector3 summoningPosition, System.Action onSummoningComplete = null)
    {
        character = _character;
        block = _block;
        destination = summoningPosition;
        OnSummoningComplete = onSummoningComplete;
        StartLevel = _startLevel;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        ParticleSystem puzzleSummoningProjectile = Singleton<Effects>.Instance.GetEffect(EffectType.PUZZLE_SUMMONING_PROJECTILE);
        PuzzleSummoningProjectileEffect pje = puzzleSummoningProjectile.GetComponent<PuzzleSummoningProjectileEffect>();
        // Without the effect component nothing is shown, but the completion action and Finished
        // still run so neither the caller nor the queue is left waiting.
        if (pje == null)
        {
            Debug.LogError("퍼즐 소환 이펙트 컴포넌트가 없음!");
            if (OnSummoningComplete != null)
                OnSummoningComplete();
            Finished();
            return;
        }
        Camera camera3d = Singleton<CameraController>.Instance.GameViewCamera.GetComponent<Camera>();
        Camera canvasCamera = Singleton<UIController>.Instance.FindUI("main").PairCamera;

        puzzleSummoningProjectile.transform.SetParent(Singleton<GameUIManager>.Instance.TileParent);
        puzzleSummoningProjectile.transform.localScale = Vector3.one * 0.2f;

        pje.gameObject.SetActive(true);

        // The destination is a 3D world point. It goes to screen space through the game camera and
        // back to world space through the canvas camera, so the projectile, parented to the UI
        // tile layer, lands over that point.
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera3d, destination);
        Vector3 destination2d = canvasCamera.ScreenToWorldPoint(screenPos);

        var main = puzzleSummoningProjectile.GetComponent<ParticleSystem>().main;
        // StartLevel indexes the level color table for both the projectile and its first child
        // effect, so it must be a valid index into that table.
        main.startColor = Prefixes.LevelColors[StartLevel];

        var heal = puzzleSummoningProjectile.transform.GetChild(0).GetComponent<ParticleSystem>().main;
        heal.startColor = Prefixes.LevelColors[StartLevel];

        // The first point is a random offset, with x from 0.3 to 0.5 and y from -0.75 to -0.5,
        // before a random direction is applied.
        pje.SetOrigin(block.transform.position)
            .SetDestination(destination2d)
            .SetFirstPoint(new Vector2(Random.Range(0.3f, 0.5f), Random.Range(-0.75f, -0.5f)))
            .SetRandomDirection();

        pje.OnComlete((GameObject obj) =>
        {
            ParticleSystem impack = Singleton<Effects>.Instance.GetEffect(EffectType.PUZZLE_SUMMONING_IMPACT);

            // The projectile returns itself to the pool before the character appears.
            pje.GetComponent<PoolObjectBehaviour>().Pooling();

            character.gameObject.SetActive(true);
            character.transform.position = destination;
            // Sorting order comes from the absolute y times 100; a character at y -2.35 gets order
            // 235.
            character.GetComponent<MeshRenderer>().sortingOrder = (int)Mathf.Abs(character.transform.position.y * 100);
            character.Summoning();
            if (OnSummoningComplete != null)
                OnSummoningComplete();
        });

        pje.Play(.6f);

        Finished();
    }
}
