/*
 * Value type that bundles an AudioClip with its id, sound type, looping flag, channel and volume.
 */
using UnityEngine;

public struct AudioData
{
    public enum SoundType
    {
        /// <summary>
        /// NONE sits below BGM at 0, and MAX follows SFX.
        /// </summary>
        NONE = -1,
        BGM = 0,
        SFX,
        MAX
    }

    public string		id;
    public AudioClip	clip;
    public SoundType	type;
    public bool			loop;
    public int			channel;
    public float		volume;
};
