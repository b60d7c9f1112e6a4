/*
 * Wraps a Unity Animation component so callers can play clips described by AnimationSet entries,
 * each holding a clip, a playback speed, a cross-fade duration and the frame from which fading out
 * is allowed. Play chooses between a hard start, a queued cross-fade and a plain cross-fade, then
 * records the resulting AnimationState and its set. The finish and fade-out queries read that
 * recorded pair.
 */
using System;

using UnityEngine;

using ZenvaVio;

[Serializable]
public class AnimationSet {
	public AnimationClip	animation;
	public int				crossFadeFrame;

	public bool				repeatable;

	public float			speedAnimation		= 1;
	public float			crossFadeSpeed		= 0.05f;
}

public class AnimationManager : CustomBehaviour {
	[SerializeField]
	private Animation		m_animateObject;

	private AnimationState	m_playingAnim;
	private AnimationSet	m_currentSet;

	public AnimationState playingAnim {
		get { return m_playingAnim; }
	}

	public bool isFinishPlaying {
		// True when the component exists but is idle, when nothing has been played yet, or once
		// the tracked state's normalized time reaches 1.
		get { return (null != m_animateObject && !m_animateObject.isPlaying)
				|| null == m_playingAnim
				|| m_playingAnim.normalizedTime >= 1.0f; }
	}

	public bool canFadeOut {
		// GetFrame is only reached when isFinishPlaying is false, which means a state was
		// recorded, and so a set was recorded too.
		get { return isFinishPlaying
			|| (m_playingAnim.GetFrame() >= m_currentSet.crossFadeFrame); }
	}

	private void Awake() {
		if(null == m_animateObject) {
			enabled = false;
			return;
		}
	}

	public void Play(AnimationSet _anim) {
		Play(_anim, false);
	}

	public void Play(AnimationSet _anim, bool _sample) {
		if(null == m_animateObject) {
			Debug.LogWarning("m_aniamteObject is null.");
			return;
		}

		if(_anim == null) {
			Debug.LogWarning("Invalid parameter.");
			return;
		}

		if(null != _anim.animation) {
			string 			animName		= _anim.animation.name;
			AnimationState	clip			= m_animateObject[animName];

			if(null == clip) {
				Debug.LogWarning("Animation clip " + animName + " cannnot be found.");
				return;
			}

			// Play without blending
			if(!m_animateObject.isPlaying) {
				m_animateObject.Play(animName);
				m_playingAnim = clip;
			}
			// Cross fading the next animation in queue
			else if(_anim.repeatable) {
				// CrossFadeQueued returns a new state for the queued copy, so that returned state
				// is tracked and given the speed, not the looked-up clip.
				m_playingAnim = m_animateObject.CrossFadeQueued(animName
					, _anim.crossFadeSpeed
					, QueueMode.PlayNow);
			}
			// Cross fading without queue
			else {
				m_animateObject.CrossFade(animName, _anim.crossFadeSpeed);
				m_playingAnim = clip;
			}

			m_currentSet = _anim;
			m_playingAnim.speed = _anim.speedAnimation;

			if (_sample) {
				// Sample applies the new pose at once instead of waiting for the next animation
				// update.
				m_animateObject.Sample();
			}
		}
		else {
			Debug.LogWarning("Animation clip of set " + _anim + " is null.");
		}
	}

	public void Stop() {
		if(null != m_animateObject) {
			m_animateObject.Stop();
		}
	}

	public bool IsPlaying(AnimationSet _anim) {
		return null != m_playingAnim && m_playingAnim.clip == _anim.animation;
	}
}
