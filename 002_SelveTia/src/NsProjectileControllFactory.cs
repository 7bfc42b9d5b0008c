using UnityEngine;

public class NsProjectileControllFactory
{
    /// <summary>
    /// Indexed by ProjectileControllType, so this order must match the enum.
    /// </summary>
    static NsProjectileControll[] ctrlArray = new NsProjectileControll[]
    {
        new NsPjtCtrlToRange(),
        new NsPjtCtrlPoint(),
        new NsPjtCtrlBoomerang(),
        new NsPjtCtrlPointAfterEffect(),
        new NsPjtCtrlFollowTarget(),
    };

    public static NsProjectileControll GetControll( ProjectileControllType ctrl )
    {
        // Only the upper bound is checked, so a negative value would index out of range.
        if( (int)ProjectileControllType.MAX <= (int)ctrl )
        {
            NsLog.Error("Invalid Controll Type: type: {0}", ctrl);
            return null;
        }

        return ctrlArray[(int)ctrl];
    }
}
