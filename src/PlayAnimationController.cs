/*
 * Plays the named clips in motions on aniModel's Animation, crossfading between them. Each
 * AudioSource under a child named "anieffect" (in any case) plays when its GameObject name equals
 * the current motion, and is stopped otherwise. curMotion is shared by Start, the autoCross
 * advance in Update and outside callers of Effect().
 */
using System;
using UnityEngine;

public class PlayAnimationController : MonoBehaviour
{
    public GameObject aniModel;
    private AudioSource[] effectAudios;
    public bool autoPlay = true;
    public int curMotion = 0;
    public bool autoCross = false;
    public string[] motions;

    void Start()
    {
        GameObject aniEffectHost = null;
        Transform[] childTransforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform childTransform in childTransforms)
        {
            // If several children match, the last one found becomes the host.
            if (childTransform.name.ToLower() == "anieffect")
            {
                aniEffectHost = childTransform.gameObject;
            }
        }
        if (aniEffectHost != null)
        {
            effectAudios = aniEffectHost.GetComponentsInChildren<AudioSource>();
            Debug.Log(effectAudios.Length);
        }
        if (autoPlay && aniModel != null && motions.Length > 0)
        {
            Effect(curMotion);
        }
    }

    void Update()
    {
        // With autoCross, the next motion starts as soon as the Animation stops playing.
        if (autoCross && aniModel != null && !aniModel.GetComponent<Animation>().isPlaying)
        {
            Effect();
        }
    }

    public void Effect()
    {
        // Increments before the call. With three motions and curMotion 2, the call receives 3 and
        // wraps to 0.
        Effect(curMotion += 1);
    }

    public void Effect(int idx)
    {
        curMotion = idx >= motions.Length ? 0 : idx;
        // A blank entry skips both animation and sound, but curMotion still moves to it, so the
        // next Effect() continues from there.
        if (motions[curMotion].Trim() == string.Empty)
        {
            return;
        }
        aniModel.GetComponent<Animation>().CrossFade(motions[curMotion]);
        Debug.Log("motion name:" + motions[curMotion]);

        if (effectAudios == null || effectAudios.Length == 0) { return; }
        foreach (AudioSource audioSource in effectAudios)
        {
            if (audioSource.gameObject.name == motions[curMotion])
            {
                audioSource.Play();
            }
            else
            {
                audioSource.Stop();
            }

        }
    }
}
