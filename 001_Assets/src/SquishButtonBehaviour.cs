/*
 * A 3D button subclass whose click override only calls the base behaviour.
 */
using TelsaTia.NorlaRio.Game;

public class SquishButtonBehaviour : Simple3DButton
{
    protected override void InternalPointerClick()
    {
        base.InternalPointerClick();
    }
}
