/*
 * Shows the first OrbitBallCount balls of chargeBalls, spaced evenly around a circle, and hides
 * the rest. LateUpdate rebuilds the balls whenever OrbitBallCount changes. Update copies
 * TargetSortingOrder into every ball each frame while ReorderByTarget is set.
 */
using UnityEngine;

public class OrbitController : MonoBehaviour
{
    public SwordChargeBall[] chargeBalls;

    public int OrbitBallCount = 0;
    private int currentOrbitBallCount = 0;

    public int TargetSortingOrder;
    public bool ReorderByTarget = false;

    public Vector3 InitOrbitLocalPosition = new Vector3(0.25f,0f,0f);

    // Start is called before the first frame update
    void Start()
    {
        // currentOrbitBallCount starts at 0, so every ball is hidden until OrbitBallCount is
        // changed.
        InitChargeBalls(currentOrbitBallCount);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (currentOrbitBallCount != OrbitBallCount){
            currentOrbitBallCount = OrbitBallCount;
            InitChargeBalls(currentOrbitBallCount);
        }
    }

    private void Update() {
        if (ReorderByTarget) {
            for (int i = 0; i < chargeBalls.Length; i++) {
                chargeBalls[i].TargetSortingOrder = TargetSortingOrder;
            }
        }
    }

    public void InitChargeBalls(int count){   
        for (int i = 0; i < chargeBalls.Length; i++){
            if (i < count){
                chargeBalls[i].gameObject.SetActive(true);
                chargeBalls[i].initLocalPosition = InitOrbitLocalPosition;
                // The start angles are evenly spaced: a count of 3 gives 0, 120 and 240 degrees. A
                // count above the array length only fills the array.
                chargeBalls[i].Initialize(360f / count * i);
                chargeBalls[i].ReorderByTarget = ReorderByTarget;
                chargeBalls[i].TargetSortingOrder = TargetSortingOrder;
            }
            else{
                chargeBalls[i].gameObject.SetActive(false);
            }
        }
    }
}
