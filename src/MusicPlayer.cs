/*
 * Loops background clips from a single persistent object: the first instance survives scene loads
 * and later copies destroy themselves. Whenever playback stops, the next clip starts and wraps to
 * the first.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    static GameObject musicPlayer;
    [SerializeField]
    private AudioClip[] _backgroundMusic;
    private int _currentTrackNumber;
    private AudioSource _audioSource;
    
    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        StartRandom();
    }

    private void Awake()
    {
        if (musicPlayer == null)
        {
            musicPlayer = gameObject;
            DontDestroyOnLoad(musicPlayer);
        }
        else if (musicPlayer != gameObject)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (!_audioSource.isPlaying)
        {
            PlayNext();
        }
    }

    void StartRandom()
    {
        // PlayNext advances this index once more, so the first track is still random. The array
        // must not be empty because the index is taken modulo its length.
        _currentTrackNumber = Random.Range(0, _backgroundMusic.Length);
        PlayNext();
    }

    void PlayNext()
    {
        _currentTrackNumber = (_currentTrackNumber + 1)%_backgroundMusic.Length;
        _audioSource.clip = _backgroundMusic[_currentTrackNumber];
        _audioSource.Play();
    }

}
