/*
 * Lets the stick move the selection over a grid of pad interactives stored as rows, which may
 * differ in length. When the current selection is not the grid cell it last chose, the selection
 * is reset to the initial element. Otherwise a stick direction walks along the row or column,
 * passing over null or unusable cells. The static helper picks the radar contents depending on
 * whether the close zoom is active.
 */
using System;
using UnityEngine;

public class ZoomInteractiveBrowser : AbstractPadInteractiveBrowser
{
    private AbstractPadInteractive initial;
    private AbstractPadInteractive[][] grid;
    /// <summary>
    /// The row and column of the last cell this browser selected.
    /// </summary>
    private int i;
    private int j;

    public ZoomInteractiveBrowser(AbstractPadInteractive newInitial, AbstractPadInteractive[][] newGrid, int newBrowserId) : base(newBrowserId.ToString())
    {
        initial = newInitial;
        grid = newGrid;
    }

    public ZoomInteractiveBrowser(MonoBehaviour newInitial, PadInteractiveBrowserLine[] lines, int newBrowserId)
        : this((AbstractPadInteractive)newInitial, Array.ConvertAll(lines, line => Array.ConvertAll(line.interactives, element => (AbstractPadInteractive)element)), newBrowserId)
    {
    }

    // In the zoom the radar shows the elements of the zoom, else the elements of the place
    public static AbstractPadInteractive[] GetDefaultRadarInteractives(AbstractPadInteractive[] interactives)
    {
        if (GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom())
        {
            return interactives;
        }
        return InGameInteractiveBrowser.GetDefaultRadarInteractives();
    }

    // The stick moves along the rows and the columns, over the elements that cannot be used
    public override void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff)
    {
        // Resynchronises when the selection changed elsewhere: the last row holding initial wins,
        // and 0, 0 is used when initial is absent.
        if (selected == null || grid[i][j] != selected)
        {
            i = 0;
            j = 0;
            for (int row = 0; row < grid.Length; row++)
            {
                int column = Array.IndexOf(grid[row], initial);
                if (column >= 0)
                {
                    i = row;
                    j = column;
                }
            }
            selected = grid[i][j];
            return;
        }
        if (isCursorOff)
        {
            return;
        }
        PadStick.PadDirection direction = padStick.GetPadDirection();
        int stepI = direction == PadStick.PadDirection.UP ? -1 : (direction == PadStick.PadDirection.DOWN ? 1 : 0);
        int stepJ = direction == PadStick.PadDirection.LEFT ? -1 : (direction == PadStick.PadDirection.RIGHT ? 1 : 0);
        // Vertical moves clamp the column to the shorter row's end, while horizontal moves stop at
        // the row's end; with no direction the loop does not run.
        for (int nextI = i + stepI, nextJ = j + stepJ; (stepI != 0 || stepJ != 0) && nextI >= 0 && nextI < grid.Length && nextJ >= 0 && (stepI != 0 || nextJ < grid[nextI].Length); nextI += stepI, nextJ += stepJ)
        {
            // Example: rows of length 3 and 1, at (0, 2), moving DOWN gives (1, 2), clamped to (1,
            // 0); if that cell is unusable, row 2 ends the loop and the selection stays.
            AbstractPadInteractive next = grid[nextI][Mathf.Min(nextJ, grid[nextI].Length - 1)];
            if (next != null && next.CanBeUsedByPlayer())
            {
                i = nextI;
                // The clamped column is stored, so the next move starts from it.
                j = Mathf.Min(nextJ, grid[nextI].Length - 1);
                selected = next;
                return;
            }
        }
    }
}
