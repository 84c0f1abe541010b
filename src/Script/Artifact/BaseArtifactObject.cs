/*
 * A scene object holding an artifact id and an owner structure id, shown or hidden by Initialize.
 */
using UnityEngine;

public class BaseArtifactObject : MonoBehaviour
{
    public string       ArtifactId;     // artifact raw data database id
    public string       OwnerStructureId;

    public void Initialize(bool activate)
    {
        gameObject.SetActive(activate);
    }
}
