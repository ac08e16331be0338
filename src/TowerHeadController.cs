/*
 * Animates a tower's head. It has an optional idle rotation that reverses at random intervals, an
 * optional recoil nudge on each shot, and a sprite chosen by level; TowerController creates it,
 * sets its level and calls Shot when firing.
 */
using UnityEngine;

public class TowerHeadController : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _sprites;
    [SerializeField]
    private bool _rotating;
    [SerializeField]
    private bool _recoil;

    private Animator _animator;
    private Transform _tr;
    private float _changeDirectionTime;
    private bool _rotateLeft;
    private Vector3 _startPosition;

    private int _level = 1;

    void Start()
    {
        // Reapplies the stored level, since SetLevel skips the sprite while the component is not
        // active and enabled.
        SetLevel(_level);
        _animator = GetComponent<Animator>();
        _tr = transform;
        if (_rotating)
        {
            _rotateLeft = Random.value < 0.5f;
            // The starting direction is a coin flip. The head turns at 45 degrees per second and
            // reverses after a random 3 to 8 seconds.
            _changeDirectionTime = Random.Range(3f, 8f);
        }

        if (_recoil)
        {
            _startPosition = _tr.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_rotating)
        {
            if (_rotateLeft)
            {
                _tr.Rotate(0, 0, -45 * Time.deltaTime);

            }
            else
            {
                _tr.Rotate(0, 0, 45 * Time.deltaTime);
            }

            _changeDirectionTime -= Time.deltaTime;
            if (_changeDirectionTime <= 0)
            {
                _rotateLeft = !_rotateLeft;
                _changeDirectionTime = Random.Range(3f, 8f);
            }

        }
    }

    public void Shot()
    {
        if (_animator != null)
        {
            _animator.SetTrigger("shot");
        }

        if (_recoil)
        {
            // Moves the head 0.03 units along its own down axis; BringBack returns it to the start
            // position 0.12 s later.
            _tr.Translate(new Vector2(0, -0.03f), Space.Self);
            Invoke("BringBack", 0.12f);
        }
    }

    void BringBack()
    {
        _tr.position = _startPosition;
    }

    public void SetLevel(int level)
    {
        _level = level;

        if (isActiveAndEnabled)
        {
            // Levels start at 1, so level 1 uses the first sprite.
            GetComponent<SpriteRenderer>().sprite = _sprites[level - 1];
        }
    }
}
