/// Player, BaseTower
public class NsGenPointInfo : NsBasePointInfo
{
    /// <summary>
    /// Adds nothing; the base constructor still sets its defaults first.
    /// </summary>
    public NsGenPointInfo()
    {
    }
}
