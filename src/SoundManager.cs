/*
 * Plays background music and sound effects through AudioSources assigned in the Inspector, and
 * keeps two static mute flags that most play and stop calls check. Awake stores the instance in
 * the static obj, which other scripts such as UIHandler_Dash use to reach it, and may start the
 * first music clip. EnableSounds/DisableSounds and EnableMusic/DisableMusic set both the flags and
 * the sources' enabled and mute states, so muting also holds for calls that skip the flags. Music
 * goes through MUSICSOURCE[0] with clips from bg_music_clip, while effects go through four
 * numbered sources, each with its own clip array.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public delegate void musicStatus();

    private void Awake()
    {
        // Stored first so that other components can reach this instance through SoundManager.obj
        // from their own Start methods.
        obj = this;
        int musicStats = PlayerPrefs.GetInt("Music", 1);
        Debug.Log(" ismutemusic" + ismutemusic + " musicStats" + musicStats);
        // PlayBgM still checks the static ismutemusic, so a music mute set earlier in the session
        // suppresses this start.
        if (PlayMusicDefault)
        {
           PlayBgM(PlayMusicLoop, bgMusicDelay);
        }
      

    }

    #region  AUDIOMANAGEMENT

    public bool PlayMusicDefault = true;
    public bool PlayMusicLoop = true;

    public AudioSource playerMotionSource;

    public AudioSource[] MUSICSOURCE;
    public AudioSource SORUCE1;
    public AudioSource SOURCE2;
    public AudioSource SOURCE3;
    public AudioSource SOURCE4;

    public AudioClip[] bg_music_clip;

    public AudioClip[] source1clips = new AudioClip[] { };
    public AudioClip[] source2clips = new AudioClip[] { };
    public AudioClip[] source3clips = new AudioClip[] { };
    public AudioClip[] source4clips = new AudioClip[] { };

    /// <summary>
    /// These static flags keep their values across scene loads; in this class they are set only by
    /// the Enable and Disable methods below, not from PlayerPrefs.
    /// </summary>
    public static bool ismutesound;
    public static bool ismutemusic = false;
    public static SoundManager obj;
    public float bgMusicDelay = 0f;


    public void EnableSounds()
    {
        ismutesound = false;
        // Unity's bool conversion makes each check skip a source that was never assigned or has
        // been destroyed, so a partly filled Inspector does not throw here.
        if (SORUCE1)
        {
            SORUCE1.enabled = true;
        }
        if (SOURCE2)
        {
            SOURCE2.enabled = true;
        }
        if (SOURCE3)
        {
            SOURCE3.enabled = true;
        }

        if (SOURCE4)
        {
            SOURCE4.enabled = true;
        }

        if (playerMotionSource)
        {
            playerMotionSource.enabled = true;
        }

        if (SORUCE1)
        {
            SORUCE1.mute = false;
        }
        if (SOURCE2)
        {
            SOURCE2.mute = false;
        }
        if (SOURCE3)
        {
            SOURCE3.mute = false;
        }

        if (SOURCE4)
        {
            SOURCE4.mute = false;
        }

        if (playerMotionSource)
        {
            playerMotionSource.mute = false;
        }

    }

    public void DisableSounds()
    {

        // The flag is set first and the Play methods read it, while disabling and muting the
        // sources also silences callers such as PlayPlayerMotionSound that do not read it.
        ismutesound = true;
        if (SORUCE1)
        {
            SORUCE1.enabled = false;
        }
        if (SOURCE2)
        {
            SOURCE2.enabled = false;
        }
        if (SOURCE3)
        {
            SOURCE3.enabled = false;
        }

        if (SOURCE4)
        {
            SOURCE4.enabled = false;
        }

        if (playerMotionSource)
        {
            playerMotionSource.enabled = false;
        }
        if (SORUCE1)
        {
            SORUCE1.mute = true;
        }
        if (SOURCE2)
        {
            SOURCE2.mute = true;
        }
        if (SOURCE3)
        {
            SOURCE3.mute = true;
        }

        if (SOURCE4)
        {
            SOURCE4.mute = true;
        }

        if (playerMotionSource)
        {
            playerMotionSource.mute = true;
        }

    }

    public void EnableMusic()
    {
        for (int i = 0; i < MUSICSOURCE.Length; i++)
        {
            MUSICSOURCE[i].enabled = true;
            MUSICSOURCE[i].mute = false;
        }
        // The flag must be cleared before PlayBgM, which returns without playing while ismutemusic
        // is true.
        ismutemusic = false;
        PlayBgM(true, 0);
        print("EnableMusic");
    }

    public void DisableMusic()
    {
        print("DisableMusic");
        ismutemusic = true;
        // Unlike the effect sources, these entries are not null-checked, so every slot of
        // MUSICSOURCE must be assigned.
        for (int i = 0; i < MUSICSOURCE.Length; i++)
        {
            MUSICSOURCE[i].enabled = false;
            MUSICSOURCE[i].mute = true;
        }

    }


    /// <summary>
    /// Restarts MUSICSOURCE[0] with the first background clip after _delay seconds, replacing
    /// whatever it was playing; nothing happens while music is muted.
    /// </summary>
    public void PlayBgM(bool sloop, float _delay = 0f)
    {
        if (!ismutemusic)
        {
            MUSICSOURCE[0].clip = bg_music_clip[0];
            MUSICSOURCE[0].loop = sloop;
            MUSICSOURCE[0].GetComponent<AudioSource>().PlayDelayed(_delay);
        }
    }

    /// <summary>
    /// ShowPageFun passes indices 0 to 4, so bg_music_clip needs at least five entries, because the
    /// index is not range-checked.
    /// </summary>
    public void PlayBgOf(int clipIndex, bool needLoop, float _delay = 0f)
    {
        Debug.Log("PlayBgOf" + clipIndex);
        if (!ismutemusic)
        {
            MUSICSOURCE[0].clip = bg_music_clip[clipIndex];
            MUSICSOURCE[0].loop = needLoop;
            MUSICSOURCE[0].GetComponent<AudioSource>().PlayDelayed(_delay);
        }
    }

    public void StopBgM()
    {
        Debug.Log("StopBgM");
        // While music is muted, DisableMusic has already disabled the source, so the stop is
        // skipped.
        if (!ismutemusic)
        {
            MUSICSOURCE[0].Stop();
        }
    }

    public void PlaySource1Clip(int clipindex, float delayy = 0f)
    {
        // An index at or past the end of source1clips returns silently; a valid clip replaces
        // whatever SORUCE1 was playing.
        if (clipindex >= source1clips.Length)
        {
            return;
        }
        if (!ismutesound)
        {
            SORUCE1.clip = source1clips[clipindex];
            SORUCE1.PlayDelayed(delayy);
        }
    }

    public void PlaySource2Clip(int clipindex, float delayy)
    {
        // With three clips, index 3 passes this test but fails the inner check below, so it also
        // plays nothing.
        if (clipindex > source2clips.Length)
        {
            return;
        }
        if (!ismutesound)
        {
            if (clipindex < source2clips.Length)
            {
                SOURCE2.clip = source2clips[clipindex];
                SOURCE2.PlayDelayed(delayy);
            }
        }
    }

    public void PlaySource3Clip(int clipindex, float delayy, string Empty = " no char sound")
    {
        if (clipindex >= source3clips.Length)
        {
            return;
        }
        if (!ismutesound)
        {
            SOURCE3.clip = source3clips[clipindex];
            SOURCE3.PlayDelayed(delayy);
        }
    }

    public void PlaySource4Clip(int clipindex, float delayy, bool needLoop = false)
    {
        if (clipindex >= source4clips.Length)
        {
            return;
        }
        if (!ismutesound)
        {
            // A clip already playing on SOURCE4 is not interrupted, so a looping clip keeps
            // running until stopBikeSound, and new requests are ignored in the meantime.
            if (!SOURCE4.isPlaying)
            {
                SOURCE4.clip = source4clips[clipindex];
                SOURCE4.PlayDelayed(delayy);
                SOURCE4.loop = needLoop;

            }

        }
    }

    /// <summary>
    /// Does the same as PlaySource1Clip with no delay.
    /// </summary>
    public void playButtonSound(int clipindex)
    {
        if (clipindex >= source1clips.Length)
        {
            return;
        }
        if (!ismutesound)
        {
            SORUCE1.clip = source1clips[clipindex];
            SORUCE1.PlayDelayed(0);
        }
    }



    /// <summary>
    /// Plays whatever clip is assigned in the Inspector and does not read ismutesound; while muted,
    /// this source stays silent because DisableSounds has disabled and muted it.
    /// </summary>
    public void PlayPlayerMotionSound()
    {
        if (!playerMotionSource.isPlaying)
        {
            playerMotionSource.Play();
        }
    }

    public void StopPlayerMotionSound()
    {
        if (playerMotionSource.isPlaying)
        {
            playerMotionSource.Stop();
        }
    }
    /// <summary>
    /// Applies even while effects are muted, so the pitch is already in place when sound is enabled
    /// again.
    /// </summary>
    public void setPitch(float _pitch)
    {
        SOURCE4.pitch = _pitch;
    }

    public void stopBikeSound()
    {
        if (!ismutesound)
        {
            SOURCE4.Stop();
        }
    }

    public void StopSource2()
    {
        if (!ismutesound)
        {
            SOURCE2.Stop();
        }

    }
    public void StopSource(AudioSource _as)
    {
        if (!ismutesound)
        {
            _as.Stop();
        }
    }

    public bool IsSource2Playing()
    {
        return SOURCE2.isPlaying;
    }

    public bool IsSourcePlaying(AudioSource _As)
    {
        return _As.isPlaying;
    }
    #endregion

}
