/*
 * Destroys the game object once its particle system has no live particles left, then raises
 * OnDestroy in the same frame.
 */
using UnityEngine;
using System;

public class ParticleAutodestroy : MonoBehaviour
{
    private ParticleSystem _system;

    private ParticleSystem system
    {
        get
        {
            // Looks up the component on first use and caches it for later frames.
            if (_system == null)
            {
                _system = gameObject.GetComponent<ParticleSystem>();
            }

            return _system;
        }
    }

    private void LateUpdate()
    {
        if (system.IsAlive()) return;

        // Unity carries out the destruction later in the frame, so the handler below still runs.
        Destroy(gameObject);

        if (OnDestroy != null)
        {
            OnDestroy();
        }
    }

    public Action OnDestroy;
}
