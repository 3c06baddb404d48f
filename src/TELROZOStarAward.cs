/*
 * Plays star awards one at a time through a static queue shared by all instances. Receive adds a
 * star and starts it if none is playing. OnStarSettled removes the head of the queue, shrinks that
 * star's sun beam and starts the next star. When the queue is empty, it marks the victory screen's
 * stars as complete instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TELROZOStarAward : MonoBehaviour
{
    public static bool busy = false;
    public static List<TELROZOStarAward> queue = null;
    public Animator animator;
    public GameObject star_full;
    public GameObject sun_beam;
    public TELROZOLevelVictory victory_screen;
    AudioSource audiosource;
    public float sunburst_fade_speed = 0.5f;
    public string star_sound = "STARSTOMPER";
    // Use this for initialization
    void Start()
    {
        victory_screen.stars_completed = false;
        if (queue == null)
        {
            // The queue is created only here, so Receive needs Start to have run on some instance
            // first.
            queue = new List<TELROZOStarAward>();
        }
        audiosource = GetComponent<AudioSource>();
        audiosource.clip = TELROZOAudioLoader.Instance.GetSelectedTrack(star_sound);
        audiosource.volume = DB.AUDIO[star_sound].volume * Inventory.SFXVolume;
        sun_beam.transform.localScale = Vector3.one * 1.2f;
    }

    private void OnStamped()
    {

    }

    public void Receive()
    {
        queue.Add(this);
        if (busy == false)
        {
            SpawnStar();
        }
    }

    public void SpawnStar()
    {
        busy = true;
        animator.enabled = true;
        star_full.SetActive(true);
        sun_beam.SetActive(true);
        audiosource.Play();
    }

    public void OnStarSettled()
    {
        StartCoroutine(ScaleDownSunBeam());
        busy = false;
        // RemoveAt(0) drops whatever is first, so the settled star is expected to be at the head
        // of the queue.
        queue.RemoveAt(0);
        if (queue.Count > 0)
        {
            queue[0].SpawnStar();
        }
        else
        {
            victory_screen.stars_completed = true;
        }
    }

    IEnumerator ScaleDownSunBeam()
    {
        Vector3 current = sun_beam.transform.localScale;
        do
        {
            // The beam shrinks by sunburst_fade_speed per second; from the starting 1.2 at 0.5,
            // that takes 2.4 s before it is clamped to zero.
            float amt = sunburst_fade_speed * Time.deltaTime;
            current.x -= amt;
            current.y -= amt;
            if (current.x < 0)
            {
                current = new Vector3(0, 0, 1);
            }
            sun_beam.transform.localScale = current;
            yield return 1;
        } while (current.x > 0);
    }
}
