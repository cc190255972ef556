/// <summary>
/// Declares no members; it only groups subclasses under a common type.
/// </summary>
public abstract class AbstractStatefullInteractive : AbstractInteractive
{
}
