/*
 * Ends the level when the player touches this object, whether through a trigger or a solid
 * collision. It freezes and disables the player, shakes the camera, starts the completion
 * particles and sound, stops the level timer and fires any EndEffects. It asks LevelManager to
 * call CompleteLevel after a fixed delay. Update lets the cancel button skip that wait.
 */
using UnityEngine;

public class End : MonoBehaviour {
    const float delay = 4f;
    const float camShakeRadius = .2f;
    
    public ParticleSystem[] completedParticleSystems;
    
    CameraShaker camshaker;
    
    /// <summary>
    /// Set only when CompleteLevel was scheduled, so the cancel shortcut in Update cannot complete
    /// a level that never ended.
    /// </summary>
    bool didInvokeEnd = false;
    
    EndEffects endEffects;

    void Start()
    {
        camshaker = Camera.main.GetComponent<CameraShaker>();
        endEffects = GetComponent<EndEffects>();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.rigidbody.isKinematic = true;
            Player otherPlayer = other.GetComponent<Player>();
            otherPlayer.ended = true;
            otherPlayer.enabled = false;
            camshaker.Shake(camShakeRadius);

            foreach(ParticleSystem ps in completedParticleSystems)
            {
                ps.enableEmission = true;

                ps.Play();
            }

            if (SFXManager.Instance != null)
                SFXManager.Instance.PlayOneTime("End");

            if (LevelManager.Instance != null)
            {
                // The flag is set only when LevelManager exists, which keeps Update from
                // dereferencing a missing instance.
                didInvokeEnd = true;
                LevelManager.Instance.Invoke("CompleteLevel", delay);
            }

            if (LevelTimer.Instance != null)
                LevelTimer.Instance.Stop();

            if (endEffects != null)
            {
                endEffects.Trigger();
            }

            // Run by name through Invoke rather than called directly.
            Invoke("DisableInGameButtons", 0f);
        }
    }

    int count;
    void Update()
    {
        // Before the end, each press takes count to 1 and then back to 0. After the end, the first
        // press finds count == 1 and skips the delay; later presses reach 2 and reset to 0.
        if (ControllerInputMapper.GetCancelButton() == true)
        {
            count++;

            if (didInvokeEnd == true && count == 1)
            {
                // CancelInvoke with no arguments drops every pending Invoke on LevelManager,
                // including the delayed CompleteLevel, so the level is not completed twice.
                LevelManager.Instance.CancelInvoke();
                LevelManager.Instance.CompleteLevel();
                didInvokeEnd = false;

            }
            else
            {
                count = 0;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Solid colliders reuse the trigger path, so both kinds of contact end the level the same
        // way.
        OnTriggerEnter(collision.collider);
    }

    void DisableInGameButtons()
    {
        InGameButtons btns = FindObjectOfType(typeof(InGameButtons)) as InGameButtons;
        
        if (btns != null)
        {
            NGUITools.SetActive(btns.gameObject, false);
        }
    }
}
