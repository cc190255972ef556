using System;
using UnityEngine;
using UnityEngine.AI;

// Unity's part: the level's places, as its designers saved them in their scenes, built from the game's own
// classes. Two places of the abbey: the title place, where a new game starts, holds the items to pick up and a
// door to the cloister, where a monk speaks devots' words.
public static class Places
{
    public const string SECOND_SCENE_NAME = "A01_Cloitre";
    private const int DOOR_AREA = 3;

    public static LevelDefinition Level()
    {
        LevelDefinition level = new LevelDefinition();
        level.abbayePlaces = new[] { new PlaceDefinition(), new PlaceDefinition() };
        level.abbayePlaces[0].sceneName = LevelDefinition.TITLE_SCENE_NAME;
        level.abbayePlaces[0].interactivesNbStates = Array.ConvertAll(Enum.GetNames(typeof(ItemType)), item => 2);
        level.abbayePlaces[1].sceneName = SECOND_SCENE_NAME;
        level.abbayePlaces[1].interactivesNbStates = new[] { 2 };
        level.fortPlaces = level.jardinPlaces = level.fabriquePlaces = level.exilPlaces = level.simulationPlaces = new[] { new PlaceDefinition() };
        foreach (System.Reflection.FieldInfo field in typeof(LevelDefinition).GetFields())
        {
            if (field.FieldType == typeof(LevelColors))
            {
                field.SetValue(level, new LevelColors());
            }
        }
        return level;
    }

    // A place: a floor to walk on, one zone camera over it, the portal where the player comes in (0) and, in the
    // first place, a door (1) to the second one; a door is a NavMesh area of its own that the player walks onto.
    public static void Build(string name, int placeId, Action<Place> content)
    {
        Place place = Builder.Bare<Place>(name);
        place.transform.position = new Vector3(100f * placeId, 0f, 0f);
        place.edgeDetectMaterial = new Material();

        GameObject floor = Builder.Child("Floor", place.transform);
        floor.layer = LayerMask.NameToLayer("Decors");
        floor.AddComponent<BoxCollider>().size = new Vector3(40f, 0.2f, 40f);
        floor.transform.localPosition = new Vector3(0f, -0.1f, 0f);

        ZoneCamera zone = Builder.Bare<ZoneCamera>("Zone", place.transform);
        zone.fieldOfView = 60f;
        zone.transform.localPosition = new Vector3(0f, 12f, -12f);
        zone.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        BoxCollider area = Builder.Child("ZoneArea", place.transform).AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.size = new Vector3(40f, 40f, 40f);
        zone.area = area;

        Portal(place, "Portal", new Vector3(0f, 0f, -5f), placeId == 0 ? null : new PortalLoader { level = LevelType.ABBAYE, placeId = 0, portalId = 1 });
        if (placeId == 0)
        {
            Portal(place, "Door", new Vector3(0f, 0f, 10f), new PortalLoader { level = LevelType.ABBAYE, placeId = 1, portalId = 0 });
        }
        content(place);
    }

    private static Portal Portal(Place place, string name, Vector3 position, PortalLoader link)
    {
        Portal portal = Builder.Bare<Portal>(name, place.transform);
        portal.cameraZone = place.GetComponentInChildren<ZoneCamera>();
        portal.transform.localPosition = position;
        portal.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, position.z), Vector3.up);
        portal.enterOffset = new Vector3(0f, 0f, position.z > 0 ? -2f : 2f);
        if (link != null)
        {
            portal.linkedPortalLoader = link;
            StandInNavMeshArea door = portal.gameObject.AddComponent<StandInNavMeshArea>();
            door.size = new Vector3(4f, 2f, 1.5f);
            door.area = DOOR_AREA;
            place.portalAreas = new Portal[DOOR_AREA + 1];
            place.portalAreas[DOOR_AREA] = portal;
        }
        return portal;
    }

    // An item of each type on the left, each picked up (its state 1) by using it: the inventory's items.
    public static void FirstPlace(Place place)
    {
        foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
        {
            ActionInteractive item = Builder.Bare<ActionInteractive>(type.ToString(), place.transform);
            item.transform.localPosition = new Vector3(-9f + 1.5f * (int)type, 0f, 4f);
            item.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
            item.gameObject.AddComponent<BoxCollider>();
            item.interactionSpot = new InteractionSpot { targetDelta = new Vector3(0f, 0f, -1f) };
            item.nbState = 2;
            item.humanoidAction = HumanoidActionType.TAKE_DOWN;
        }
    }

    // A monk in front of the portal, who waits for the player to talk and says two devots' words.
    public static void SecondPlace(Place place)
    {
        PNJ monk = Builder.Child("Monk", place.transform).AddComponent<PNJ>();
        monk.transform.localPosition = new Vector3(2f, 0f, 2f);
        monk.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        monk.needAgent = true;
        monk.moveSpeedsRate = 1f;
        monk.defaultSpot = new InteractionSpot { distanceTargetMax = 1.5f, distanceToActionMax = -1f };
        monk.padInfos = new AbstractInteractive.InteractionPadInfo { dists = new[] { 3f } };
        Speech speech = new Speech();
        speech.speechLines = new[] { new SpeechLine { runes = new[] { 0, 1 }, language = LanguageType.DEVOTS } };
        speech.soundEvents = new[] { "Play_pnj_talk" };
        PNJ.PNJTransition talked = new PNJ.PNJTransition { targetState = 1 };
        monk.tasks = Builder.Serialized(new[] { new PNJ.PNJStep { waitType = PNJ.PNJWaitType.WAIT_TALK, speech = speech, transitions = new[] { talked } }, new PNJ.PNJStep { waitType = PNJ.PNJWaitType.NONE } });
        Prefabs.Body(monk.gameObject, "PNJ");
    }
}
