/*
 * Tracks the projectiles fired by one character. The character is held only through a weak
 * reference. CreateProjectile expands a projectile group script into projectile objects, takes
 * each from the client object manager and initializes it. Either the given start position and
 * angle or the owner's current pose is used. Removal goes through the projectile's CheckEffect, so
 * a projectile with a running effect can stay listed for a while after removal was requested.
 * ChangeOwner moves a projectile into another character's manager.
 */
using UnityEngine;
using System.Collections.Generic;


//-------------------------------------------
public class NsProjectileManager
{
    List<NsProjectileObject> _projectileList;

    System.WeakReference _ownerRef;


    // func: ok! check ok! [2014 12 15] --------------------------
    public NsProjectileManager(NsCharacterObject ownerData)
    {
        _projectileList = new List<NsProjectileObject>();

        // Weak, so the manager does not keep its character alive. The owner property returns null
        // after collection.
        _ownerRef = new System.WeakReference(ownerData);
    }

    public List<NsProjectileObject> projectileList { get { return _projectileList; } }

    public NsCharacterObject owner
    {
        get { return _ownerRef.Target as NsCharacterObject; }
    }

    //-------------------------------------------
    public void Destroy()
    {

    }

    // func: ok! check ok! [2014 12 15] --------------------------
    public void Deactive()
    {
        // projectile glow active fasle
        for( int i = 0; i < _projectileList.Count; ++ i )
        {
            // Deactive returns every projectile without the CheckEffect step, so pending effects
            // are not waited for.
            NsClientObjectManager.instance.DeallocBaseObject( _projectileList[i].property.prefabName, _projectileList[i] );
        }

        _projectileList.Clear();
    }

    // func: ok! check ok! [2014 12 15] --------------------------
    public void CreateProjectile( uint attackId, short pjtGroupIndex, Vector3 startPos, float startAngle, NsSkillScript skillscript, bool isCollision )
    {
        var scriptManager = NsScriptManager.instance;

        NsProjectileGroupScript group = scriptManager.GetProjectileGroupScript(pjtGroupIndex);

        // One projectile object is made per entry in the group, each with its own offset info.
        for(int i = 0; i < group.projectileList.Count; ++ i)
        {
            NsProjectileInfo offsetInfo = group.projectileList[i];

            NsProjectileScript pjt = scriptManager.GetProjectileScript(offsetInfo.id);

            GameObject go = NsClientObjectManager.instance.AllocGameObject(pjt.prefabName);
            NsProjectileObject pjtObject = go.GetComponent<NsProjectileObject>();
            if( null == pjtObject )
            {
                NsLog.Error("[Projectile] Cannot Get NsProjectileObject script. name: {0}", pjt.prefabName);
                // A prefab without NsProjectileObject is logged and skipped; the remaining entries
                // are still created.
                continue;
            }

            pjtObject.gameObject.name = string.Format("projectile({0})", pjt.name);

            // The angle is turned into a rotation here; the projectile then adds its own offset
            // rotation on top.
            Quaternion startRot = NsMath.AngleToQuat(startAngle);
            pjtObject.Initialize( NsClientObjectManager.instance.newObjectId, attackId, startPos, startRot, pjt, owner, offsetInfo, skillscript, isCollision );

            _projectileList.Add(pjtObject);
        }
    }

    // func: ok! check ok! [2014 12 15] --------------------------
    public void CreateProjectile(uint attackId, int pjtGroupIndex, NsSkillScript skillscript, bool isCollision )
    {
        var scriptManager = NsScriptManager.instance;

        NsProjectileGroupScript group = scriptManager.GetProjectileGroupScript(pjtGroupIndex);

        for(int i = 0; i < group.projectileList.Count; ++ i)
        {
            NsProjectileInfo offsetInfo = group.projectileList[i];

            NsProjectileScript pjt = scriptManager.GetProjectileScript(offsetInfo.id);

            GameObject go = NsClientObjectManager.instance.AllocGameObject(pjt.prefabName);
            NsProjectileObject pjtObject = go.GetComponent<NsProjectileObject>();
            if( null == pjtObject )
            {
                NsLog.Error("[Projectile] Cannot Get NsProjectileObject script. name: {0}", pjt.prefabName);
                continue;
            }

            pjtObject.gameObject.name = string.Format("projectile({0})", pjt.name);

            // This overload spawns from the owner's current position and rotation instead of a
            // given start pose.
            pjtObject.Initialize( NsClientObjectManager.instance.newObjectId, attackId, owner.position, owner.rotation, pjt, owner, offsetInfo, skillscript, isCollision );

            _projectileList.Add(pjtObject);
        }
    }

    // func: ok! check ok! [2014 12 15] --------------------------
    public NsProjectileObject Find( int gameID )
    {
        NsProjectileObject found = null;

        found = _projectileList.Find( delegate(NsProjectileObject pjt) {
            // The projectile's gameID is cast to int for the comparison. The first match is
            // returned, or null when none matches.
            return (gameID == (int)pjt.gameID);
        });

        return found;
    }

    // func: ok! check ok! [2014 12 15] --------------------------
    public void Remove(int gameID)
    {
        NsProjectileObject pjt = Find(gameID);
        if( null == pjt )
            return;

        // The first call on a projectile with a live effect returns false and leaves it listed.
        // Only a later call that returns true takes it out and returns it to the object manager.
        if( pjt.CheckEffect() == true )
        {
            _projectileList.Remove(pjt);

            NsClientObjectManager.instance.DeallocBaseObject( pjt.property.prefabName, pjt );
        }
    }

    // func: ok! check ok! [2014 12 15] --------------------------
    public void Remove(NsProjectileObject target)
    {
        // Projectiles not in this manager's list are ignored, so a projectile already moved by
        // ChangeOwner must be removed through its new owner.
        if( true == _projectileList.Contains(target) )
        {
            if( target.CheckEffect() == true )
            {
                _projectileList.Remove(target);

                NsClientObjectManager.instance.DeallocBaseObject( target.property.prefabName, target );
            }
        }
    }

    // ChangeOwner
    //-------------------------------------------
    public void ChangeOwner(NsProjectileObject from, NsCharacterObject targetChar)
    {
        if( null == from || null == targetChar )
            return;

        // The projectile is moved from this list to the new owner's list, so it is counted by
        // exactly one manager afterwards.
        _projectileList.Remove(from);

        from.owner = targetChar;

        targetChar.projectileManager._projectileList.Add(from);

        // Reinitializing the controller restarts distance counters or the arc from the current
        // position and rotation.
        from.ResetMove();
    }
}
