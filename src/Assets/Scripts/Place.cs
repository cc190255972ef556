/*
 * Root component of a place scene. On Awake it calls TryRemove on the asset bundle controller with
 * its scene name, then gathers its interactives, operateds, puzzles, portals, zones and loop
 * sounds. TryInit initializes them once and can hide them. Resume applies the slot's saved states
 * and restarts them, while Loop, PhysicLoop and LateLoop drive them, skipping everything but
 * sounds while no player exists. Destinations requested during the physics step are buffered per
 * humanoid and applied once at its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;

public class Place : MonoBehaviour
{
    /// <summary>
    /// Antialiasing and shadow settings for one quality level, with separate values for zoom.
    /// </summary>
    [Serializable]
    public class PlaceQuality
    {
        public bool specificOnZoom;
        public SubpixelMorphologicalAntialiasing.Quality aaQuality;
        public SubpixelMorphologicalAntialiasing.Quality aaQualityZoom;
        public ShadowResolution shadowResolution;
        public ShadowResolution shadowResolutionZoom;
    }

    // Saved by index : the order must stay the same
    public UniqueSortList<AbstractStatefullInteractive> allInteractives = new UniqueSortList<AbstractStatefullInteractive>();
    public UniqueSortList<AbstractOperated> allOperateds = new UniqueSortList<AbstractOperated>();
    public UniqueSortList<AbstractPuzzle> puzzles = new UniqueSortList<AbstractPuzzle>();
    public UniqueSortList<Portal> portals = new UniqueSortList<Portal>();
    public UniqueSortList<ZoneCamera> zones = new UniqueSortList<ZoneCamera>();

    // Portal launched by each navmesh area (index = area)
    public Portal[] portalAreas = new Portal[0];
    public RadarFlag[] radarFlags;
    public Portal.PortalActionInteractiveState[] interactiveToForce = new Portal.PortalActionInteractiveState[0];

    public LevelColorType levelColorType;
    public PlaceQuality lowQuality;
    public PlaceQuality mediumQuality;
    public PlaceQuality gen8Quality;

    public bool canCover;
    public bool blockHideSpots;
    public bool skipGameOver;
    public bool displayPlayerHead = true;
    public HumanoidAnimatorType playerAnimation;
    public FloorSoundType floorSound;

    public float windForce;
    public AmbianceSoundType ambiance;
    public int reverbLevel;
    public MusicLoopType music;

    public Texture skybox;
    public Vector2 skyboxOffset;
    public Vector2 skyboxScale = Vector2.one;
    public Material edgeDetectMaterial;

    /// <summary>
    /// Gathered with GetComponentsInChildren(true), so interactives on inactive objects are
    /// included.
    /// </summary>
    private AbstractInteractive[] interactives;
    private AbstractLoopSound[] loopSounds;
    /// <summary>
    /// Pending destination per humanoid: the target point and an optional leader PNJ.
    /// </summary>
    private Dictionary<HumanoidMove, KeyValuePair<Vector3, PNJ>> spotsToUpdate;
    /// <summary>
    /// Guards TryInit so components are initialized only once per place instance.
    /// </summary>
    private bool init;
    private bool onCatch;
    /// <summary>
    /// False until Resume runs; after that, true when a game save was present at that Resume.
    /// </summary>
    private bool hasSaveStates;

    public void Awake()
    {
        AssetBundleController.TryInstantiate().TryRemove(gameObject.scene.name);

        // These lists give the indexes that PlaceData stores states under, so their order is the
        // save layout.
        allInteractives.Scan(this);
        allOperateds.Scan(this);
        puzzles.Scan(this);
        portals.Scan(this);
        zones.Scan(this);
        interactives = GetComponentsInChildren<AbstractInteractive>(true);
        loopSounds = GetComponentsInChildren<AbstractLoopSound>(true);
        spotsToUpdate = new Dictionary<HumanoidMove, KeyValuePair<Vector3, PNJ>>();
    }

    public void TryInit(bool hide)
    {
        if(!init)
        {
            foreach(AbstractInteractive interactive in interactives)
            {
                interactive.Init();
            }
            foreach(AbstractOperated operated in allOperateds)
            {
                operated.Init();
            }
            foreach(Portal portal in portals)
            {
                portal.Init();
            }
            foreach(AsbtractHideFlag hideFlag in GetComponentsInChildren<AsbtractHideFlag>(true))
            {
                hideFlag.Init();
            }
            foreach(AbstractLoopSound loopSound in loopSounds)
            {
                loopSound.Init();
            }
            init = true;
        }

        // Hiding happens on every call with hide set, even after initialization is already done.
        if(hide)
        {
            foreach(AbstractInteractive interactive in interactives)
            {
                interactive.Hide();
            }
            foreach(Portal portal in portals)
            {
                portal.Hide();
            }
        }
    }

    public void Resume()
    {
        GameController gameController = GameController.GetInstance();
        GameSave gameSave = gameController.GetPlaceController().GetGameSave();

        if(gameSave != null)
        {
            PlaceData placeData = gameSave.GetPlaceData(this);
            for(int i = 0; i < allInteractives.values.Length; i++)
            {
                AbstractStatefullInteractive interactive = allInteractives.values[i];
                // GetState returns -1 for an index never saved or beyond the stored array, so that
                // interactive keeps its scene state.
                if(interactive != null && interactive.ToSave() && placeData.GetState(i) >= 0)
                {
                    interactive.ForceState(placeData.GetState(i), false);
                }
            }
        }
        // Set from the save's presence, not from whether any state was applied; after this,
        // AbstractInteractiveLoader reads the live state.
        hasSaveStates = gameSave != null;

        onCatch = false;
        // Catch status and pending destinations from a previous visit are reset.
        spotsToUpdate.Clear();

        if(HasPlayer())
        {
            foreach(AbstractInteractive interactive in interactives)
            {
                interactive.Resume();
            }
            foreach(AbstractOperated operated in allOperateds)
            {
                operated.Resume();
            }
            foreach(Portal portal in portals)
            {
                portal.Resume();
            }
        }
        // Sounds play even without a player, so the title scene keeps its ambience.
        foreach(AbstractLoopSound loopSound in loopSounds)
        {
            loopSound.Play();
        }

        // Interactives receive the camera controller's current target zone right away, without
        // waiting for a camera change.
        OnChangeCamera(gameController.GetCameraController().GetTargetZone());
    }

    public void Loop()
    {
        if(HasPlayer())
        {
            foreach(AbstractInteractive interactive in interactives)
            {
                interactive.Loop();
            }
            foreach(AbstractOperated operated in allOperateds)
            {
                operated.Loop();
            }
            foreach(Portal portal in portals)
            {
                portal.Loop();
            }
        }
        foreach(AbstractLoopSound loopSound in loopSounds)
        {
            loopSound.Loop();
        }
    }

    public void StopSounds()
    {
        foreach(AbstractLoopSound loopSound in loopSounds)
        {
            loopSound.Stop();
        }
    }

    public void PhysicLoop()
    {
        if(!HasPlayer())
        {
            return;
        }
        foreach(AbstractInteractive interactive in interactives)
        {
            interactive.PhysicLoop();
        }
        foreach(AbstractOperated operated in allOperateds)
        {
            operated.PhysicLoop();
        }

        // Destinations asked during the step are computed once at its end
        foreach(KeyValuePair<HumanoidMove, KeyValuePair<Vector3, PNJ>> spot in spotsToUpdate)
        {
            if(spot.Value.Value != null)
            {
                // With a leader, the humanoid follows the leader's leader humanoid; otherwise it
                // moves straight to the point.
                spot.Key.Follow(spot.Value.Key, spot.Value.Value.GetLeaderHumanoid(), true);
            }
            else
            {
                spot.Key.MoveTo(spot.Value.Key, false, false);
            }
        }
        // Cleared after the pass so each request is applied only once.
        spotsToUpdate.Clear();
    }

    public void LateLoop()
    {
        if(!HasPlayer())
        {
            return;
        }
        foreach(AbstractOperated operated in allOperateds)
        {
            operated.LateLoop();
        }
    }

    // On the title no player exists for the interactives and operateds to read : only the sounds go on
    private bool HasPlayer()
    {
        return GameController.GetInstance().GetPlayerController() != null;
    }

    public void AddSpotToUpdate(HumanoidMove humanoid, Vector3 target, PNJ leader = null)
    {
        // Indexer assignment overwrites any earlier request from the same humanoid in this step,
        // so two MoveTo requests, first to A and then to B, end as a single move to B.
        spotsToUpdate[humanoid] = new KeyValuePair<Vector3, PNJ>(target, leader);
    }

    public void OnChangeCamera(AbstractZoneCamera zoneCamera)
    {
        foreach(AbstractInteractive interactive in interactives)
        {
            interactive.OnChangeCamera(zoneCamera);
        }
    }

    public bool IsCinematic(HumanoidMove player)
    {
        // Interactives are checked before operateds; the first cinematic interactive found may
        // turn the player toward it, and the search ends there.
        foreach(AbstractInteractive interactive in interactives)
        {
            if(interactive.IsCinematic())
            {
                if(interactive.NeedLookOnCinematic())
                {
                    interactive.LookAtInteractive(player);
                }
                return true;
            }
        }
        foreach(AbstractOperated operated in allOperateds)
        {
            if(operated.IsCinematic())
            {
                return true;
            }
        }
        return false;
    }

    // Only the operateds : an interactive on action asks its humanoid
    public bool IsOnAction()
    {
        foreach(AbstractOperated operated in allOperateds)
        {
            if(operated.IsOnAction())
            {
                return true;
            }
        }
        return false;
    }

    public void SearchPlaceToLoad(HashSet<PlaceId> linkedPlaces)
    {
        foreach(Portal portal in portals)
        {
            foreach(PortalLoader portalLoader in portal.GetAllLinkedPortalLoaders())
            {
                // The HashSet drops duplicates, since PlaceId compares its level and id fields by
                // value when several portals link the same place.
                linkedPlaces.Add(new PlaceId(portalLoader.level, portalLoader.placeId));
            }
        }
        foreach(AbstractInteractive interactive in interactives)
        {
            interactive.SearchPlaceToLoad(linkedPlaces);
        }
    }

    public ZoneCamera SearchZone(Vector3 position)
    {
        // Zones are tested in list order, and the first that contains the position wins; the
        // method returns null when none does.
        foreach(ZoneCamera zone in zones)
        {
            if(zone.Contains(position))
            {
                return zone;
            }
        }
        return null;
    }

    public Portal SearchPortalTarget(int navAreaMask)
    {
        for(int i = 0; i < portalAreas.Length; i++)
        {
            // Bit i of the mask stands for navmesh area i, and the lowest set area that has a
            // portal wins. For mask 6 (areas 1 and 2), portalAreas[1] is returned if set;
            // otherwise portalAreas[2] is.
            if(portalAreas[i] != null && (navAreaMask & (1 << i)) != 0)
            {
                return portalAreas[i];
            }
        }
        return null;
    }

    public Portal SearchPortalTarget(Vector3 position)
    {
        NavMeshHit navMeshHit;
        // Samples the nearest navmesh point at any distance across all areas, then uses that
        // point's area mask; the method returns null when sampling fails.
        if(NavMesh.SamplePosition(position, out navMeshHit, float.MaxValue, NavMesh.AllAreas))
        {
            return SearchPortalTarget(navMeshHit.mask);
        }
        return null;
    }

    public void LaunchPNJAttack()
    {
        foreach(Portal portal in portals)
        {
            portal.LaunchPNJAttack();
        }
    }

    public PNJ[] GetPnjs()
    {
        // Searched again on each call, with inactive PNJs included.
        return GetComponentsInChildren<PNJ>(true);
    }

    // Until resumed with the slot, the place holds its scene defaults : the slot's states are in the save
    public bool HasSaveStates()
    {
        return hasSaveStates;
    }

    public bool CanCover()
    {
        return canCover;
    }

    public bool CanCatchPlayer()
    {
        // After SetOnCatch no further catch is allowed until the next Resume clears the flag.
        return !onCatch;
    }

    public void SetOnCatch()
    {
        onCatch = true;
    }

    public HumanoidAnimatorType GetPlayerSpecificAnimation()
    {
        return playerAnimation;
    }

    public bool DisplayPlayerHead()
    {
        return displayPlayerHead;
    }

    public FloorSoundType GetPlaceFloorSound(HumanoidMove humanoid)
    {
        return floorSound;
    }

    public Texture GetSkybox()
    {
        return skybox;
    }
}
