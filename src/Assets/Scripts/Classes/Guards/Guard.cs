/*
 * Spawns a skin prefab under the guard, sets up its movement and keeps a hidden standby guard that
 * can be sent to a target and catch the player. Init must run first, since it fills the humanoid,
 * the collider and renderer arrays and the start pose used by every other method. Resume puts the
 * guard back at that start pose, hidden, in WAIT. LaunchPNJAttack reveals it and walks it to a
 * target, Loop moves it each frame and plays its idle on arrival, and OnPlayerCollision catches
 * the player while it is chasing.
 */
using UnityEngine;

public class Guard : MonoBehaviour
{
    public PNJSkinType skinType;
    public int skinVariationId;
    public int iddleId;
    public BlinkType blinkType;
    public HumanoidAnimatorType animatorType;
    private bool isHide;
    private Collider[] colliders;
    private Renderer[] renderers;
    private Vector3 initialPosition;
    /// <summary>
    /// Start pose saved by Init; only the forward direction's x and z are kept, as a flat heading.
    /// </summary>
    private Vector2 initialDirection;

    private HumanoidMove humanoid;

    private GuardState state;

    public void Init(Door portalDoor) {
        PNJSkin pnjPrefab = Instantiate(GameController.GetInstance().pnjSkinLoader.GetSkin(this.skinType), this.transform);
        pnjPrefab.transform.localPosition = Vector3.zero;
        pnjPrefab.transform.localRotation = Quaternion.identity;
        pnjPrefab.Init(this.skinVariationId, false);
        pnjPrefab.gameObject.SetActive(true);

        this.humanoid = this.GetComponentInChildren<HumanoidMove>();
        this.humanoid.canRun = true;
        this.humanoid.Init(new WalkSpot(this.transform.position, this.humanoid, false, false), false, true, 2f, this.animatorType, 0, UnityEngine.AI.ObstacleAvoidanceType.HighQualityObstacleAvoidance);
        this.humanoid.AddDoorLayer(portalDoor.doorLayerId);

        this.initialPosition = humanoid.transform.position;
        this.initialDirection = new Vector2(humanoid.transform.forward.x, humanoid.transform.forward.z);

        this.colliders = this.GetComponentsInChildren<Collider>();
        // Colliders come from the whole guard but renderers only from the spawned skin, so hiding
        // switches off every collider yet only the skin's visuals.
        this.renderers = pnjPrefab.GetComponentsInChildren<Renderer>();
        this.isHide = false;
    }

    public void Resume()
    {
        // Showing first re-enables the agent and obstacle, so the move back to the start pose runs
        // with them on before HideSkin turns them off.
        this.ShowSkin();
        this.humanoid.ChangePosition(this.initialPosition, this.initialDirection, true);
        this.state = GuardState.WAIT;
        this.HideSkin();
    }

    public void Loop()
    {
        this.humanoid.Loop(true, false, false, this.animatorType);
        // While the state is GO_TO_POSITION, each call after the guard stops moving stops it and
        // starts its idle.
        if (this.state == GuardState.GO_TO_POSITION && !this.humanoid.IsMoving()) {
            this.humanoid.Stop(false,false,false);
            this.humanoid.StartIddle(this.iddleId, true);
        }
    }

    private void ShowSkin() {
        // The guard is only restored when hidden, so calling this on a visible guard changes
        // nothing.
        if(this.isHide) {
            foreach (Collider collider in this.colliders) {
                collider.enabled = true;
            }

            foreach (Renderer renderer in this.renderers) {
                renderer.enabled = true;
            }

            this.humanoid.EnableAgent(true);
            this.humanoid.SetObtacleCarving(true);
            this.humanoid.SetObtacle(true);
            this.humanoid.GetAnimator().Restart(this.humanoid);
            this.isHide = false;
        }
    }
    private void HideSkin() {
        foreach (Collider collider in this.colliders) {
            collider.enabled = false;
        }

        foreach (Renderer renderer in this.renderers) {
            renderer.enabled = false;
        }

        this.humanoid.SetObtacleCarving(false);
        this.humanoid.SetObtacle(false);
        this.humanoid.EnableAgent(false);
        this.isHide = true;
    }

    public void LaunchPNJAttack(Vector3 targetPosition) {
        // Only a waiting guard reacts, so a guard that is already moving or has caught the player
        // ignores new targets.
        if(this.state == GuardState.WAIT) {
            this.humanoid.ChangeSpot(new WalkSpot(targetPosition, this.humanoid, false, false), false);
            this.ShowSkin();
            this.state = GuardState.GO_TO_POSITION;
        }
    }

    public void OnPlayerCollision() {
        GameController game = GameController.GetInstance();
        HumanoidMove player = GameController.GetInstance().GetPlayerController().GetHumanoid();
        Place place = game.GetPlaceController().GetCurrentPlace();

        // A guard in WAIT or CAUGHT ignores the collision, so a hidden guard cannot catch and a
        // catch happens only once.
        if(this.state == GuardState.GO_TO_POSITION || this.state == GuardState.ON_POSITION) {
            if (place.CanCatchPlayer())
            {
                player.ChangeSpot(new CaughtSpot(player.GetAgentPosition(), this.blinkType), false);
                this.humanoid.Stop(false,false,false);
                this.state = GuardState.CAUGHT;
                place.SetOnCatch();
            }
        }
    }

	public enum PNJState
	{
		IDDLE,
        BEFORE_TALK,
        TALK,
		AFTER_TALK
	}

    private enum GuardState {
        WAIT,
        GO_TO_POSITION,
        ON_POSITION,
        CAUGHT
    }
}
