using UnityEngine;

// A weapon's swing trail; the character shows it only while an attack plays.
public class NsXWeaponTrail : MonoBehaviour
{
    public void Initialize()
    {
        enabled = false;
    }

    public void Play()
    {
        enabled = true;
    }

    public void Stop()
    {
        enabled = false;
    }
}
