/*
 * Reads the move stick once per Loop, zeroes it inside a dead zone and caps its length at 1. It
 * then turns holding the stick into discrete actions: one on the frame the stick leaves the dead
 * zone, and one every 0.4 seconds while it is held. GetPadDirection and GetPadAngleDirection
 * report a four-way or six-way direction only on those action frames, so a caller steps once per
 * action rather than every frame. GetAxis gives the cleaned value on every frame.
 */
using Rewired;
using UnityEngine;

public class PadStick
{
    public enum PadDirection
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    public enum PadAngleDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        LEFT_UP,
        LEFT_DOWN,
        RIGHT,
        RIGHT_UP,
        RIGHT_DOWN
    }

    private const string MOVE_HORIZONTAL = "MoveHorizontal";
    private const string MOVE_VERTICAL = "MoveVertical";
    /// <summary>
    /// Shorter stick positions read as zero, and positions longer than 1 are cut back to length 1.
    /// </summary>
    private const float DEAD_ZONE = 0.2f;
    /// <summary>
    /// Seconds between repeated actions while the stick is held.
    /// </summary>
    private const float REPEAT_DELAY = 0.4f;

    // Neighbours of a hexagon, every 60 degrees from the right, when the rows or the columns are offset
    private static readonly PadAngleDirection[] ROW_DIRECTIONS = { PadAngleDirection.RIGHT, PadAngleDirection.RIGHT_UP, PadAngleDirection.LEFT_UP, PadAngleDirection.LEFT, PadAngleDirection.LEFT_DOWN, PadAngleDirection.RIGHT_DOWN };
    private static readonly PadAngleDirection[] COLUMN_DIRECTIONS = { PadAngleDirection.RIGHT_UP, PadAngleDirection.UP, PadAngleDirection.LEFT_UP, PadAngleDirection.LEFT_DOWN, PadAngleDirection.DOWN, PadAngleDirection.RIGHT_DOWN };

    private Vector2 axis;
    private bool onAction;
    private float repeatTimeLeft;

    public void Loop(Player player)
    {
        Vector2 newAxis = player.GetAxis2D(MOVE_HORIZONTAL, MOVE_VERTICAL);
        if (newAxis.magnitude < DEAD_ZONE)
        {
            newAxis = new Vector2(0, 0);
        }
        else if (newAxis.magnitude > 1)
        {
            newAxis = newAxis.normalized;
        }
        repeatTimeLeft -= Time.deltaTime;
        // An action fires on the first frame out of the dead zone, then each time the repeat delay
        // runs out. Held for one second at 60 fps, it fires at about 0, 0.4 and 0.8 seconds.
        onAction = newAxis.magnitude > 0 && (axis.magnitude == 0 || repeatTimeLeft <= 0);
        if (onAction)
        {
            repeatTimeLeft = REPEAT_DELAY;
        }
        axis = newAxis;
    }

    public Vector2 GetAxis()
    {
        return axis;
    }

    public bool IsOnAction()
    {
        return onAction;
    }

    public PadDirection GetPadDirection()
    {
        if (!onAction)
        {
            return PadDirection.NONE;
        }
        // A tie between the axes goes to up or down.
        if (Mathf.Abs(axis.x) > Mathf.Abs(axis.y))
        {
            return axis.x < 0 ? PadDirection.LEFT : PadDirection.RIGHT;
        }
        return axis.y > 0 ? PadDirection.UP : PadDirection.DOWN;
    }

    public PadAngleDirection GetPadAngleDirection(bool offsetRaw)
    {
        if (!onAction)
        {
            return PadAngleDirection.NONE;
        }
        // Adding 360 keeps the angle positive, so the cast and modulo give a sector from 0 to 5.
        // The extra 30 with offsetRaw moves the sector edges so that row sectors centre on 0, 60,
        // 120 degrees and so on, while column sectors centre on 30, 90, 150. Straight up without
        // offsetRaw gives 450 / 60 = 7, sector 1, UP; straight right with offsetRaw gives 390 / 60
        // = 6, sector 0, RIGHT.
        float angle = Vector2.SignedAngle(Vector2.right, axis) + (offsetRaw ? 390 : 360);
        return (offsetRaw ? ROW_DIRECTIONS : COLUMN_DIRECTIONS)[(int)(angle / 60) % 6];
    }
}
