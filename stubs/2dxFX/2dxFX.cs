// Stand-in for 2DxFX sprite effects: nothing is drawn; each effect component holds the values the code sets.
using UnityEngine;

public class _2dxFX_Blur : MonoBehaviour
{
    public float _Alpha = 1f;
    public float Blur = 1f;
}

public class _2dxFX_Distortion_Additive : MonoBehaviour
{
    public float _Alpha = 1f;
}
