/*
 * Plays a float-away effect whenever the attached Animation starts playing: the balloon rises by
 * FloatDistance over FloatDuration and shrinks to nothing in the last half second. Update watches
 * for the animation to start while no run is active and begins a tween sequence. When the sequence
 * finishes, it stops the Animation and marks the run complete, so the next time the animation
 * plays, the effect runs again.
 */
using DG.Tweening;
using Altetia.Core;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class BalloonFloatAwayBehaviour : KMonoBehaviour
{
    public float FloatDistance;
    public float FloatDuration;
    float m_FloatSpeed;

    Animation m_Animation;
    Vector3 m_StartPos;
    Vector3 m_StartScale;
    bool m_IsComplete;

    Sequence m_FlyAwaySequence;

    #region Life Cycle

    public override void Start()
    {
        base.Start();

        m_Animation = GetComponent<Animation>();
        // The starting local position and scale are captured once here, and every run resets the
        // transform to them first. Until Start sets m_IsComplete, Update never starts a run.
        m_StartPos = transform.localPosition;
        m_StartScale = transform.localScale;
        m_FloatSpeed = FloatDistance / FloatDuration;
        m_IsComplete = true;
    }

    protected override void DisposeSelf()
    {
        stopFlyAway();
        base.DisposeSelf();
    }

    #endregion

    #region Private Methods

    void Update()
    {
        // m_IsComplete blocks a restart while a run is active. Stopping the Animation in
        // complete() keeps isPlaying from restarting the effect straight away.
        if (m_IsComplete && m_Animation.isPlaying)
        {
            startFlyAway();
        }
    }

    void startFlyAway()
    {
        stopFlyAway();
        m_IsComplete = false;
        transform.localPosition = m_StartPos;
        transform.localScale = m_StartScale;

        m_FlyAwaySequence = DOTween.Sequence();
        m_FlyAwaySequence.Append(transform.DOLocalMoveY(m_StartPos.y + FloatDistance, FloatDuration).SetEase(Ease.InQuad));
        // The shrink is placed to end with the rise. With FloatDuration 3 it runs from 2.5 s to
        // 3.0 s.
        m_FlyAwaySequence.Insert((FloatDuration - 0.5f), transform.DOScale(Vector3.zero, 0.5f));
        m_FlyAwaySequence.OnComplete(complete);
        m_FlyAwaySequence.Play();
    }

    void stopFlyAway()
    {
        if (m_FlyAwaySequence != null)
        {
            m_FlyAwaySequence.Kill();
            m_FlyAwaySequence = null;
        }
    }

    void complete()
    {
        stopFlyAway();
        m_Animation.Stop();
        m_IsComplete = true;
    }

    #endregion
}
