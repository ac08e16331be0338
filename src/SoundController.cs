/*
 * Plays game sound effects through one AudioSource that it adds to itself at volume 0.66. The
 * newest instance to start becomes the static Instance, so static Play calls from anywhere reach
 * it, and they do nothing until an instance has started.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [SerializeField]
    private AudioClip _buildTowerSound;
    [SerializeField]
    private AudioClip _enemyEnd;
    [SerializeField]
    private AudioClip _crystallCollected;
    [SerializeField]
    private AudioClip _bigLighting;

    private AudioSource _source;

    private static SoundController Instance;

    void Start()
    {
        // The previous instance's component is destroyed so only the latest one receives static
        // calls.
        if (Instance != null)
        {
            Destroy(Instance);
        }
        Instance = this;

        _source = gameObject.AddComponent<AudioSource>();
        _source.volume = 0.66f;
        _source.playOnAwake = false;
    }

    public void PlayTowerBuild()
    {
        _source.PlayOneShot(_buildTowerSound);
    }

    public void PlayCrystallCollectedMember()
    {
        _source.PlayOneShot(_crystallCollected);
    }

    public void PlayEnemyEnd()
    {
        // The 0.5 is a volume scale applied on top of the source's 0.66.
        _source.PlayOneShot(_enemyEnd, 0.5f);
    }

    public static void PlayCrystallCollected()
    {
        if (Instance != null)
        {
            Instance.PlayCrystallCollectedMember();
        }
    }

    public void PlayMember(SoundTypes sound)
    {
        switch (sound)
        {
            case SoundTypes.CrystallCollected:
                _source.PlayOneShot(_crystallCollected);
                break;
            case SoundTypes.BigLightning:
                _source.PlayOneShot(_bigLighting, 0.5f);
                break;
            // Other sound types play nothing here.
            default:
                break;
        }
    }

    public static void Play(SoundTypes sound)
    {
        if (Instance != null)
        {
            Instance.PlayMember(sound);
        }
    }
}
