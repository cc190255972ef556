/// <summary>
/// Stateless action interactive that needs no interaction, and gets an empty InteractionSpot when
/// none is set.
/// </summary>
public class CinematicTarget : StatelessActionInteractive
{
    public override void Init()
    {
        if (interactionSpot == null)
        {
            interactionSpot = new InteractionSpot();
        }
        base.Init();
    }

    public override bool NeedInteraction()
    {
        return false;
    }
}
