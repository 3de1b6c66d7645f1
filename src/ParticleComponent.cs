/*
 * Places a particle effect at a point and depth, removes it after one duration, and unregisters it
 * from the effect limiter when destroyed.
 */
using UnityEngine;

public class ParticleComponent : MonoBehaviour
{
    public void Setting(Vector3 point, float zPoint)
    {
        var particle = GetComponent<ParticleSystem>();
        Object.Destroy(gameObject, particle.main.duration);
        var tempPos = point;
        tempPos.z = zPoint;
        transform.position = tempPos;
    }

    private void OnDestroy()
    {
        Core.GraphicLimited.RemoveFX(gameObject);
    }
}
