/*
 * Controller for effects made of particle systems, legacy emitters, legacy Animation components
 * and Animators. It scrubs them to a time, advances them by unscaled time for effects that ignore
 * time scale, stops emission, and reports the longest particle lifetime for smooth removal. Legacy
 * emitters are timed by hand: each gets a countdown seeded from its maxEnergy and is disabled when
 * the countdown runs out.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// NsParticleEffect
/// </summary>
public class NsParticleEffect : NsBaseEffect
{
    private ParticleSystem[] _particles;
    private ParticleEmitter[] _legacyParticles;
    /// <summary>
    /// Remaining seconds for each legacy emitter, kept parallel to _legacyParticles.
    /// </summary>
    private float[] _legacyParticlesTime;

    private Animation[] _animations;
    private AnimationState[] _animationStates;

    private Animator[] _animators;
        
    public NsParticleEffect( GameObject effectObject, ParticleSystem[] particles, ParticleEmitter[] legacyParticles, bool isUnscaledPlay )
        : base( effectObject )
    {
        _particles = particles;
        _legacyParticles = legacyParticles;

        // legacyParticles must not be null here.
        _legacyParticlesTime = new float[legacyParticles.Length];
        for (int i = 0; i < _legacyParticles.Length; i++)
        {
            ParticleAnimator particleAnimator = _legacyParticles[i].GetComponent<ParticleAnimator>();
            if (null != particleAnimator)
                particleAnimator.autodestruct = false;
        }

        _animations = _effectObject.GetComponentsInChildren<Animation>();
        _animationStates = new AnimationState[_animations.Length];
        for (int i = 0; i < _animations.Length; i++)
        {
            // Only the first state of each Animation is tracked, and its time starts at 0.
            System.Collections.IEnumerator Enumerator = _animations[i].GetEnumerator();
            Enumerator.MoveNext();
            _animationStates[i] = ( AnimationState )Enumerator.Current;
            _animationStates[i].time = 0.0f;
        }

        _animators = _effectObject.GetComponentsInChildren<Animator>();
        // For effects that ignore time scale, Animators run on unscaled time by themselves, which
        // is why Simulate does not advance them.
        if(isUnscaledPlay)
            for (int i = 0; i < _animators.Length; i++)
                _animators[i].updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    public override void Initialize( bool isLoop )
    {
        if (null != _legacyParticles)
        {
            for (int i = 0; i < _legacyParticles.Length; i++)
            {
                _legacyParticles[i].enabled = true;
                // The countdown is reset to maxEnergy; for example, 2 lets the emitter run for 2
                // seconds of simulated time.
                _legacyParticlesTime[i] = _legacyParticles[i].maxEnergy;
            }
        }
    }

    public override void PlayBackTime( float playBackTime, float currTime, bool play = false, bool reStart = true )
    {
        // particle
        if (null != _particles)
        {
            for (int i = 0; i < _particles.Length; i++)
            {
                // Children are included; reStart decides whether each system restarts before
                // advancing to playBackTime.
                _particles[i].Simulate( playBackTime, true, reStart );

                if (play)
                    _particles[i].Play( true );
            }
        }
        
        // animation
        for (int i = 0; i < _animations.Length; i++)
        {
            _animations[i].Sample();
            _animationStates[i].time = playBackTime;
        }

        for (int i = 0; i < _animators.Length; i++)
        {
            // Restarts the current state of layer 0 at normalized time 0, then steps playBackTime
            // seconds.
            _animators[i].Play( _animators[i].GetCurrentAnimatorStateInfo( 0 ).fullPathHash, 0, 0f );
            _animators[i].Update( playBackTime );
        }
    }

    public override void Simulate( float unscaledDeltaTime )
    {
        // particle
        if (null != _particles)
        {
            for (int i = 0; i < _particles.Length; i++)
                _particles[i].Simulate( unscaledDeltaTime, true, false );
        }

        if (null != _legacyParticles)
        {
            for (int i = 0; i < _legacyParticles.Length; i++)
            {
                if (false == _legacyParticles[i].enabled)
                    continue;

                // For example, maxEnergy 1 with 0.4 second steps counts 0.6, 0.2, then -0.2, which
                // disables the emitter and resets the countdown to 1.
                _legacyParticlesTime[i] -= unscaledDeltaTime;
                if (_legacyParticlesTime[i] <= 0)
                {
                    _legacyParticles[i].enabled = false;
                    _legacyParticlesTime[i] = _legacyParticles[i].maxEnergy;
                }
                else
                {
                    _legacyParticles[i].Simulate( unscaledDeltaTime );
                }
            }

        }

        // animation
        for (int i = 0; i < _animations.Length; i++)
        {
            _animations[i].Sample();
            // The state's time grows by the unscaled delta on each call.
            _animationStates[i].time += unscaledDeltaTime;
        }
    }

    public override void DeActive()
    {
        // Only the legacy emitters are disabled here.
        if (null != _legacyParticles)
        {
            for (int i = 0; i < _legacyParticles.Length; i++)
                _legacyParticles[i].enabled = false;
        }
    }

    public override void Stop()
    {
        if (null != _particles)
        {
            for (int i = 0; i < _particles.Length; i++)
            {
                _particles[i].Stop();
            }
        }

        if (null != _legacyParticles)
        {
            for (int i = 0; i < _legacyParticles.Length; i++)
            {
                _legacyParticles[i].enabled = false;
            }
        }
    }

    public override float GetMaxLifeTime()
    {
        float maxLifeTime = 0f;

        if (null != _particles)
        {
            for (int i = 0; i < _particles.Length; i++)
            {
                // Takes the largest startLifetime and maxEnergy across all systems and emitters,
                // or 0 if there are none. For example, lifetimes 1.5 and 2 with maxEnergy 1 give
                // 2.
                maxLifeTime = maxLifeTime < _particles[i].startLifetime ? _particles[i].startLifetime : maxLifeTime;
            }
        }

        if (null != _legacyParticles)
        {
            for (int i = 0; i < _legacyParticles.Length; i++)
            {
                maxLifeTime = maxLifeTime < _legacyParticles[i].maxEnergy ? _legacyParticles[i].maxEnergy : maxLifeTime;
            }
        }
        
        return maxLifeTime;
    }
}
