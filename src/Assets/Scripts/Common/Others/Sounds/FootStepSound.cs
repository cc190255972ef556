/*
 * Drives footstep audio for one character through sound engine switches and events. Init binds the
 * sound object and sets the walk state and the stone material. UpdateSwitches then maps IsRunning,
 * IsDown and the current place's floor type onto the two switches, and sends each one only when
 * its value changed. PlaySound posts one of the step events, skips repeats within a hundredth of a
 * second and, unless forced, stays quiet while the close zoom UI is open.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class FootStepSound
{
    /// <summary>
    /// Step event names chosen by footstep id; PlaySound clamps the id into this array's range, so
    /// the array must hold at least one entry.
    /// </summary>
    public string[] footStepSoundEvents;

    const string STATE_SWITCH = "FS_State";
    const string STATE_SWITCH_WALK = "Walk";
    const string STATE_SWITCH_RUN = "Run";
    const string STATE_SWITCH_WALK_COVER = "Crouch";
    const string STATE_SWITCH_RUN_COVER = "Crouch_Fast";

    const string STATE_MATERIAL = "Material";
    const string STATE_MATERIAL_STONE = "Stone";
    const string STATE_MATERIAL_STONE_STAIRS = "Stone_stairs";
    const string STATE_MATERIAL_STONE_MOIST = "Stone_moist";
    const string STATE_MATERIAL_STONE_ROCKY = "Stone_rocky";
    const string STATE_MATERIAL_GRASS = "Grass";
    const string STATE_MATERIAL_CARPET = "Carpet";
    const string STATE_MATERIAL_WOOD = "Wood";
    const string STATE_MATERIAL_METAL = "Metal_stairs";

    /// <summary>
    /// These fields hold the last values sent for each switch, so UpdateSwitches calls the engine
    /// only on a change. gameObject stays null until Init, and SoundUtils skips calls on a null
    /// object.
    /// </summary>
    GameObject gameObject;
    float lastFootStepTime;
    string state;
    string material;

    public void Init(GameObject newGameObject)
    {
        gameObject = newGameObject;
        lastFootStepTime = Time.time;
        state = STATE_SWITCH_WALK;
        material = STATE_MATERIAL_STONE;
        SoundUtils.SetSwitch(STATE_SWITCH, state, gameObject);
        SoundUtils.SetSwitch(STATE_MATERIAL, material, gameObject);
    }

    public void UpdateSwitches(HumanoidMove humanoid)
    {
        string newState;
        if (humanoid.IsRunning())
        {
            if (humanoid.IsDown())
            {
                newState = STATE_SWITCH_RUN_COVER;
            }
            else
            {
                newState = STATE_SWITCH_RUN;
            }
        }
        else if (humanoid.IsDown())
        {
            newState = STATE_SWITCH_WALK_COVER;
        }
        else
        {
            newState = STATE_SWITCH_WALK;
        }
        if (!newState.Equals(state))
        {
            state = newState;
            SoundUtils.SetSwitch(STATE_SWITCH, state, gameObject);
        }

        string newMaterial;
        switch (GameController.GetInstance().GetPlaceController().GetCurrentPlace().GetPlaceFloorSound(humanoid))
        {
            case FloorSoundType.STONE_MOIST:
                newMaterial = STATE_MATERIAL_STONE_MOIST;
                break;
            case FloorSoundType.STONE_ROCKY:
                newMaterial = STATE_MATERIAL_STONE_ROCKY;
                break;
            case FloorSoundType.GRASS:
                newMaterial = STATE_MATERIAL_GRASS;
                break;
            case FloorSoundType.CARPET:
                newMaterial = STATE_MATERIAL_CARPET;
                break;
            case FloorSoundType.WOOD:
                newMaterial = STATE_MATERIAL_WOOD;
                break;
            case FloorSoundType.METAL:
                newMaterial = STATE_MATERIAL_METAL;
                break;
            case FloorSoundType.STONE:
            default:
                // Stone and any unlisted floor type become stairs while GetCurrentUpDownWay is
                // nonzero, and plain stone otherwise.
                if (humanoid.GetCurrentUpDownWay() != 0)
                {
                    newMaterial = STATE_MATERIAL_STONE_STAIRS;
                }
                else
                {
                    newMaterial = STATE_MATERIAL_STONE;
                }
                break;
        }
        if (!newMaterial.Equals(material))
        {
            material = newMaterial;
            SoundUtils.SetSwitch(STATE_MATERIAL, material, gameObject);
        }
    }

    public void PlaySound(int footStepId, bool forceOnZoom)
    {
        float curTime = Time.time;

        // Example: the last step was at 5.000 s and this call comes at 5.005 s, a gap of 0.005,
        // which is not above 0.01. Nothing plays and lastFootStepTime stays 5.000.
        if (Mathf.Abs(lastFootStepTime - curTime) > 0.01f)
        {
            if (forceOnZoom || !GameController.GetInstance().uiController.closeZoomUI.IsOnZoom())
            {
                // Out-of-range ids are clamped: with three events, id 7 plays index 2 and id -1
                // plays index 0.
                SoundUtils.PostEvent(footStepSoundEvents[Mathf.Clamp(footStepId, 0, footStepSoundEvents.Length - 1)], gameObject);
            }
            // This is updated even when zoom suppressed the event, so the interval runs from the
            // last accepted step, heard or not.
            lastFootStepTime = curTime;
        }
    }
}
