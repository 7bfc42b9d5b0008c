// How a character retreats: walking back by distance, or teleporting by distance after the
// animation.
public class NsRetreatStateInfo
{
    public AnimationIndex animation;
    public bool isPlayAnimationBackward;
    public bool isTeleport;
    public float distance;
    public AnimationIndex animationTeleportEnd = AnimationIndex.None;
}
