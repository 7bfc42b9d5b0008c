/*
 * Aggro settings: an update interval and the aggro conditions, kept in list order.
 */
using System.Collections.Generic;

public class NsAggroScript
{
    public float updateTime;
    public List<NsAggroConditionalScript> aggroConditionalList = new List<NsAggroConditionalScript>();
}
