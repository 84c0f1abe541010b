/*
 * Workshop structure with one Spine worker whose animation and dust effect follow a worker state,
 * plus an optional remaining-time label. Initialize hides the worker and clears the label after
 * the base setup. UpdateWorkerState plays a one-shot "die" for FINISHED and a looping "atk" with
 * dust for WORKING, and hides the worker for any other state. SetWorker swaps the skeleton asset,
 * loaded from Resources by id.
 */
using UnityEngine;
using Spine.Unity;
using TMPro;

public class DS_Workshop : BaseDungeonStructure
{
    public SkeletonAnimation TargetWorker;
    public TextMeshProUGUI RemainTimeText;
    public ParticleSystem DustParticle;

    public override void Initialize(DungeonStructureData _data)
    {
        base.Initialize(_data);

        TargetWorker.gameObject.SetActive(false);
        SetRemainTimeText(string.Empty);
    }

    public void UpdateWorkerState(WorkerState workerState)
    {
        if(workerState == WorkerState.FINISHED)
        {
            TargetWorker.gameObject.SetActive(true);
            TargetWorker.AnimationState.SetAnimation(0, "die", false);
            // The isPlaying checks keep the dust from restarting or being stopped twice on
            // repeated calls with the same state.
            if(DustParticle.isPlaying)
            {
                DustParticle.Stop();
            }
        }
        else if (workerState == WorkerState.WORKING)
        {
            TargetWorker.gameObject.SetActive(true);
            TargetWorker.AnimationState.SetAnimation(0, "atk", true);
            if (!DustParticle.isPlaying)
            {
                DustParticle.Play();
            }
        }
        else
        {
            TargetWorker.gameObject.SetActive(false);
            if (DustParticle.isPlaying)
            {
                DustParticle.Stop();
            }
        }
    }

    public void SetWorker(string worker_id)
    {
        // If the id has no asset, an error is logged and the asset at "303" is used instead;
        // Initialize(true) rebuilds the skeleton from the new data.
        SkeletonDataAsset sda = Resources.Load<SkeletonDataAsset>(worker_id);
        if (sda == null)
        {
            Debug.LogError($"Worker ID = {worker_id}는 존재하지 않습니다.");
            sda = Resources.Load<SkeletonDataAsset>("303");
        }
        TargetWorker.skeletonDataAsset = sda;
        TargetWorker.Initialize(true);
    }

    public void SetRemainTimeText(string timeText)
    {
        // The label is optional, so an unassigned RemainTimeText is skipped.
        if (RemainTimeText != null)
        {
            RemainTimeText.text = timeText;
        }
    }
}
