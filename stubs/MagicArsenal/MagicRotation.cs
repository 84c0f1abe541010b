// Stand-in for Magic Arsenal's MagicRotation: turns its object by rotateVector degrees a second of game time.
using UnityEngine;

namespace MagicArsenal
{
    public class MagicRotation : MonoBehaviour
    {
        public Vector3 rotateVector = Vector3.zero;

        void Update() => transform.Rotate(rotateVector * Time.deltaTime);
    }
}
