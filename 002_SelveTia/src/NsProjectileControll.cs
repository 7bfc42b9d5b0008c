/*
 * Defines the movement rules for projectiles, one subclass per motion type: straight to a range,
 * fixed point, delayed arc, homing and boomerang. The factory keeps a single instance of each, so
 * a controller holds no per-projectile state. Every counter it needs lives on the
 * NsProjectileObject passed in: distance travelled, remaining life, the backward flag and the arc
 * calculator. Initialize runs when the projectile spawns and again on ResetMove. Update runs each
 * frame with the projectile's speed factor.
 */
using UnityEngine;


//-------------------------------------------
public abstract class NsProjectileControll
{
    public virtual void Initialize(NsProjectileObject target)
    {
    }

    public virtual void Update(NsProjectileObject target, float multiplySpeed)
    {
    }
}


//--------------------------------------------------------------
public class NsPjtCtrlToRange : NsProjectileControll
{
    //-------------------------
    public override void Initialize(NsProjectileObject target)
    {
        // The range check in Update compares against this running total, so it must restart at
        // zero whenever the projectile is (re)initialized.
        target.progressDistance = 0f;
    }

    //-------------------------
    public override void Update(NsProjectileObject target, float multiplySpeed)
    {
        // With deltaTime 0.02, speed 10 and factor 1, the step is 0.2. A range of 5 is therefore
        // reached after 25 frames.
        float moveValue = Time.deltaTime * target.property.speed * multiplySpeed;
        Vector3 pos = target.position + target.viewDir * moveValue;

        target.SetPosition(pos);
        target.progressDistance += moveValue;

        if( target.property.range <= target.progressDistance )
        {
            // Removal happens here only when not online. Online, the projectile keeps moving past
            // its range until removed some other way.
            if( NsMainScript.instance._isOnline == false )
            {
                target.Remove();
                return;
            }
        }
    }
}

//-------------------------------------------
public class NsPjtCtrlPoint : NsProjectileControll
{
    //-------------------------
    public override void Initialize(NsProjectileObject target)
    {
        // Jumps the projectile straight to the point range units ahead; Update then only counts
        // down its life there.
        Vector3 pos = target.position + target.viewDir * target.property.range;
        target.SetPosition(pos);
    }

    public override void Update(NsProjectileObject target, float multiplySpeed)
    {
        target.processLife -= Time.deltaTime;
        if( 0f >= target.processLife )
        {
            // Life is clamped so it never stays negative once expired.
            target.processLife = 0f;

            if( NsMainScript.instance._isOnline == false )
                target.Remove();
        }
    }
}

//-------------------------------------------
public class NsPjtCtrlPointAfterEffect : NsProjectileControll
{
    public override void Initialize(NsProjectileObject target)
    {
        Vector3 srcPos = target.position;

        // set range instead of end position
        // because projectile scale is changed in execution
        target.endPos = srcPos + target.viewDir * target.property.range;

        // The arc duration is half the time NsMath derives from the end distance and the speed.
        float time = NsMath.CalcTimeByKinematicFomula( (target.endPos - srcPos).magnitude, target.property.speed ) * 0.5f;
        target.curveCalucaltor.Initialize( srcPos, target.endPos, target.property.curveHeight, time, 0f, false );
    }

    public override void Update(NsProjectileObject target, float multiplySpeed)
    {
        // Nothing moves until elapsedTime, which the projectile advances each frame, reaches the
        // configured delay.
        if( target.property.delayTime <= target.elapsedTime )
        {
            target.curveCalucaltor.Update( Time.deltaTime * multiplySpeed );

            Vector3 pos = target.curveCalucaltor.currentPos;

            // Rotation and position are applied only after real movement, because LookRotation of
            // a zero-length direction is not a usable rotation.
            if( false == NsMath.Approximately( pos, target.position, Mathf.Epsilon ) )
            {
                Vector3 dir = ( pos - target.position ).normalized;
                target.SetRotation( Quaternion.LookRotation( dir ) );
                target.SetPosition( pos );
            }
        }
    }
}


//--------------------------------------------------------------
public class NsPjtCtrlFollowTarget : NsProjectileControll
{
    public const float ErrorDistance = 0.3f;

    //-------------------------
    public override void Initialize(NsProjectileObject projectile)
    {
        projectile.progressDistance = 0f;
    }

    //-------------------------
    public override void Update(NsProjectileObject projectile, float multiplySpeed)
    {
        // The step and the life countdown both use the frame delta, because Update runs per frame.
        float seed = ( Time.deltaTime * projectile.property.speed * multiplySpeed );
        projectile.progressDistance += seed;

        // The heading is recomputed from the target's current position each frame, so the
        // projectile turns toward a moving target.
        Vector3 dir = ( projectile.target.position - projectile.position ).normalized;

        projectile.SetRotation( Quaternion.LookRotation( dir ) );

        Vector3 pos = projectile.position + dir * seed;
        projectile.SetPosition( pos );

        // Both the distance limit and the life limit apply; whichever is reached first removes the
        // projectile when offline.
        if( projectile.property.range <= projectile.progressDistance )
        {
            if( NsMainScript.instance._isOnline == false )
            {
                projectile.Remove();
                return;
            }
        }

        projectile.processLife -= Time.deltaTime;
        if( 0f >= projectile.processLife )
        {
            projectile.processLife = 0f;

            if( NsMainScript.instance._isOnline == false )
                projectile.Remove();
        }
    }
}

//--------------------------------------------------------------
public class NsPjtCtrlBoomerang : NsProjectileControll
{
    public const float ErrorDistance = 0.3f;

    //-------------------------
    public override void Initialize(NsProjectileObject target)
    {
        target.progressDistance = 0f;
    }

    //-------------------------
    public override void Update(NsProjectileObject target, float multiplySpeed)
    {
        float seed = ( Time.deltaTime * target.property.speed * multiplySpeed );

        if(target.isBackward)
        {
            // While returning, the rotation is set toward the owner before viewDir is read for the
            // step.
            Vector3 dir = ( target.owner.position - target.position ).normalized;
            target.SetRotation( Quaternion.LookRotation( dir ) );

            Vector3 pos = target.position + target.viewDir * seed;
            target.SetPosition(pos);

            float dist = Vector3.Distance(target.owner.position, target.position);
            // Removal needs the projectile within 0.3 of the owner and offline play. At a step of
            // 0.2 per frame, it cannot skip over that radius.
            if( ErrorDistance >= dist && NsMainScript.instance._isOnline == false )
            {
                target.Remove();
            }
        }
        else
        {
            target.progressDistance += seed;

            Vector3 pos = target.position + target.viewDir * seed;
            target.SetPosition(pos);

            if( target.property.range <= target.progressDistance )
            {
                // Once set, the flag stays set until Reset or a reinitialization, so the outbound
                // branch does not run again.
                target.isBackward = true;
            }
        }
    }
}
