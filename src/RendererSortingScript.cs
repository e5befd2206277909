using UnityEngine;

//This script sets the passed in particle system effects to the VFX layer
public class RendererSortingScript : MonoBehaviour
{
    private void Awake()
    {
        var particleSystemRenderer = gameObject.GetComponent<ParticleSystemRenderer>();
        particleSystemRenderer.sortingLayerName = "VFX";

        // Only renderers under the first child are included, so the object must have at least one
        // child.
        var particleSystems = gameObject.transform.GetChild(0).GetComponentsInChildren<ParticleSystemRenderer>();

        foreach (var system in particleSystems)
        {
            system.sortingLayerName = "VFX";
        }
    }
}
