/*
 * Freezes the scene for pauses. Particle systems that are playing are paused, every Animator's
 * speed is set to 0 with its old speed stored, and NavMeshAgent velocities are recorded. ExitPause
 * restores everything from those collections and empties them. Init must run before anything else
 * because it creates the collections. While paused, PhysicLoop keeps forcing animator speeds and
 * agent velocities back to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseController {
    private List<ParticleSystem> particleToResume;
    private Dictionary<Animator, float> animatorToResume;
    private Dictionary<UnityEngine.AI.NavMeshAgent, Vector3> navMeshAgentToResume;

    private bool inPause;

    private bool soundInPause;
    public void Init() {
        particleToResume = new List<ParticleSystem>();
        animatorToResume = new Dictionary<Animator, float>();
        navMeshAgentToResume = new Dictionary<UnityEngine.AI.NavMeshAgent, Vector3>();
        inPause = false;

        soundInPause = false;
    }
    public void Clear() {
        particleToResume.Clear();
        animatorToResume.Clear();
        navMeshAgentToResume.Clear();
        inPause = false;

        soundInPause = false;
    }
    /// <summary>
    /// Stored animators and agents are added with Dictionary.Add, so each EnterPause must be
    /// followed by an ExitPause or Clear before the next one.
    /// </summary>
    public void EnterPause(bool journal, bool inventory, bool pauseSound) {
        GameController gameController = GameController.GetInstance();
        UIController uiController = gameController.GetUIController();
        soundInPause = pauseSound;
        if(soundInPause) {
            gameController.PlayGlobalSound("Global_pause", false);
            gameController.GetPlaceController().TryPauseMusic();
        }

        // Only systems that are playing are recorded, so ExitPause does not start ones that were
        // already stopped.
        foreach(ParticleSystem ps in GameObject.FindObjectsOfType<ParticleSystem>()) {
            if(ps.isPlaying) {
                particleToResume.Add(ps);
                ps.Pause();
            }
        }
        foreach(Animator animator in GameObject.FindObjectsOfType<Animator>()) {
            animatorToResume.Add(animator, animator.speed);
            animator.speed = 0;
        }
        // In journal or inventory pauses, the tooltip animator is taken out of the frozen set and
        // gets its speed back, so it keeps animating and PhysicLoop and ExitPause leave it alone.
        if((journal || inventory) && animatorToResume.Remove(uiController.toolTipUI.GetAnimator(), out float toolTipSpeed))
            uiController.toolTipUI.GetAnimator().speed = toolTipSpeed;

        foreach(UnityEngine.AI.NavMeshAgent navMeshAgent in GameObject.FindObjectsOfType<UnityEngine.AI.NavMeshAgent>()) {
            // Agents are not stopped here; their velocity is zeroed by PhysicLoop while paused.
            navMeshAgentToResume.Add(navMeshAgent, navMeshAgent.velocity);
        }

        inPause = true;
    }

    public void ExitPause() {
        GameController gameController = GameController.GetInstance();
        foreach(ParticleSystem ps in particleToResume) {
            ps.Play();
        }
        particleToResume.Clear();
        foreach(KeyValuePair<Animator, float> pair in animatorToResume) {
            pair.Key.speed = pair.Value;
        }
        animatorToResume.Clear();


        foreach(KeyValuePair<UnityEngine.AI.NavMeshAgent, Vector3> pair in navMeshAgentToResume) {
            pair.Key.velocity = pair.Value;
        }
        navMeshAgentToResume.Clear();
        if(soundInPause) {
            soundInPause = false;
            gameController.PlayGlobalSound("Global_resume", false);
        }
        // Music resume is attempted even when the pause did not pause the sound.
        gameController.GetPlaceController().TryResumeMusic();

        inPause = false;
    }

    public void Loop() {
        PhysicLoop();
    }

    public void PhysicLoop() {
        // On bloque les navMesh et les animateurs après le physic update
        if(inPause) {
            // Only objects recorded at EnterPause are held; objects created during the pause keep
            // running.
            foreach(Animator animator in animatorToResume.Keys) {
                animator.speed = 0;
            }
            foreach(UnityEngine.AI.NavMeshAgent navMeshAgent in navMeshAgentToResume.Keys) {
                navMeshAgent.velocity = Vector3.zero;
            }
        }
    }

    public bool InPause() {
        return inPause;
    }
}
