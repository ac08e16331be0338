/*
 * Chain-lightning effect: it damages its first target, then every 0.1 seconds jumps to an unhit
 * enemy within JumpDistance of the current one, damaging it and drawing the segment on two
 * jittered line renderers. It deactivates itself when its jumps are used up or no enemy is in
 * range. SetTarget arms a run that Setup starts on the next Update, reusing the same renderers, so
 * the object can be recycled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lightning : MonoBehaviour
{
    [SerializeField] private GameObject _lightningPrefab;
    /// <summary>
    /// Damage and Jumps are set from code before each run and are not saved with the object.
    /// </summary>
    [System.NonSerialized] public float Damage;
    [System.NonSerialized] public int Jumps;
    [SerializeField] private float JumpDistance = 1.5f;
    [SerializeField] private bool FromSky;

    private Transform _targetTransform;
    private Vector3 _targetPosition;
    private Vector3 _previousPosition;
    private EnemyController _targetController;
    private float _currentTime = 0f;
    private LineRenderer _lineRenderer1;
    private LineRenderer _lineRenderer2;
    private const float _jumpMaxTime = 0.1f;
    /// <summary>
    /// Enemies already struck in the current chain, so a jump never returns to one.
    /// </summary>
    private List<Transform> _hitTargets;
    private bool _needSetup = true;

    private void Setup()
    {
        _currentTime = 0f;

        // The first run creates two renderers as separate scene objects; later runs reactivate
        // them and clear the hit list.
        if (_lineRenderer1 == null)
        {
            _lineRenderer1 = Instantiate(_lightningPrefab).GetComponent<LineRenderer>();
            _lineRenderer2 = Instantiate(_lightningPrefab).GetComponent<LineRenderer>();
            _hitTargets = new List<Transform>();
        }
        else
        {
            _lineRenderer1.gameObject.SetActive(true);
            _lineRenderer2.gameObject.SetActive(true);
            _hitTargets.Clear();
        }

        // With no target transform, the strike stays at the start point given to SetTarget.
        if (_targetTransform != null)
        {
            _targetPosition = _targetTransform.position;
        }

        StartLightning(_previousPosition, _targetPosition);
        SetDamageToTarget();

        _hitTargets.Add(_targetTransform);
    }

    void Update()
    {
        if (_needSetup)
        {
            Setup();

            _needSetup = false;
        }

        _currentTime += Time.deltaTime;

        if (_targetTransform != null)
        {
            _targetPosition = _targetTransform.position;
        }

        // Catches up on long frames: a 0.25 s delta runs two jumps and carries 0.05 s over. Each
        // successful jump spends one of Jumps, so Jumps 3 hits at most three enemies after the
        // first; a failed search ends the chain at once.
        while (_currentTime >= _jumpMaxTime)
        {
            _currentTime -= _jumpMaxTime;

            bool isFlyHappen = JumpNext();

            if (isFlyHappen)
            {
                Jumps--;
                if (Jumps <= 0)
                {
                    RemoveSelfAndAllLightnings();
                    break;
                }
            }
            else
            {
                RemoveSelfAndAllLightnings();
                break;
            }
        }

    }

    /// <summary>
    /// Only deactivates, so a later SetTarget plus reactivation can reuse this object and its
    /// renderers.
    /// </summary>
    private void RemoveSelfAndAllLightnings()
    {
        _lineRenderer1.gameObject.SetActive(false);
        _lineRenderer2.gameObject.SetActive(false);

        this.gameObject.SetActive(false);
    }

    private void SetDamageToTarget()
    {
        if (_targetController != null)
        {
            _targetController.SetDamage(Damage, 0.25f);
        }
    }

    private bool JumpNext()
    {
        bool findTarget = FindNextTarget();

        if (findTarget)
        {
            SetDamageToTarget();
            ContinueLightning(_previousPosition, _targetPosition);
        }

        return findTarget;
    }

    private bool FindNextTarget()
    {
        // Takes the first in-range enemy in the order FindGameObjectsWithTag returns, not the
        // nearest; distance is measured in x and y only.
        var allTargets = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (var obj in allTargets)
        {
            Transform objTransform = obj.transform;

            if (objTransform == _targetTransform)
            {
                continue;
            }

            bool alreadyHit = false;

            foreach (var hitTransform in _hitTargets)
            {
                if (hitTransform == objTransform)
                {
                    alreadyHit = true;
                    break;
                }
            }

            if (alreadyHit)
            {
                continue;
            }

            if (Vector2.Distance(objTransform.position, _targetPosition) <= JumpDistance)
            {
                _previousPosition = _targetPosition;
                _targetTransform = objTransform;
                _targetPosition = objTransform.position;
                _targetController = obj.gameObject.GetComponent<EnemyController>();

                _hitTargets.Add(_targetTransform);

                return true;
            }
        }

        return false;
    }

    private void StartLightning(Vector3 startPoint, Vector3 endPoint)
    {
        if (_lineRenderer1 != null)
        {
            // From-sky strikes first draw a segment from the world y at the top edge of the screen
            // straight down to the start point.
            if (FromSky)
            {
                _lineRenderer1.positionCount = 1;
                _lineRenderer2.positionCount = 1;

                _lineRenderer1.SetPosition(0, new Vector3(startPoint.x, Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.scaledPixelHeight)).y, startPoint.z));
                _lineRenderer2.SetPosition(0, new Vector3(startPoint.x, Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.scaledPixelHeight)).y, startPoint.z));

                ContinueLightning(new Vector3(startPoint.x, Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.scaledPixelHeight)).y, startPoint.z), startPoint);
            }
            else
            {
                _lineRenderer1.positionCount = 0;
                _lineRenderer2.positionCount = 0;
            }

            ContinueLightning(startPoint, endPoint);
        }
    }

    /// <summary>
    /// Appends five points at 1/5 through 5/5 of the way along the segment, each nudged randomly by
    /// up to 0.15 units. The count grows while below 11, otherwise the oldest five points are
    /// dropped: from 0 it goes 5, 10, 15 and stays 15; a from-sky strike goes 1, 6, 11 and stays
    /// 11.
    /// </summary>
    private void ContinueLightning(Vector3 previousPoint, Vector3 nextPoint)
    {
        if (_lineRenderer1 != null)
        {
            if (_lineRenderer1.positionCount < 11)
            {
                _lineRenderer1.positionCount += 5;
                _lineRenderer2.positionCount += 5;
            }
            else
            {
                for (int i = 5; i < _lineRenderer1.positionCount; i++)
                {
                    _lineRenderer1.SetPosition(i - 5, _lineRenderer1.GetPosition(i));
                    _lineRenderer2.SetPosition(i - 5, _lineRenderer2.GetPosition(i));
                }
            }

            for (int i = 1; i <= 5; i++)
            {
                // The Vector2 result puts every point at z 0, and separate random offsets make the
                // two bolts differ.
                _lineRenderer1.SetPosition(_lineRenderer1.positionCount - 5 + i - 1, Random.insideUnitCircle * 0.15f + Vector2.Lerp(previousPoint, nextPoint, i / 5f));
                _lineRenderer2.SetPosition(_lineRenderer1.positionCount - 5 + i - 1, Random.insideUnitCircle * 0.15f + Vector2.Lerp(previousPoint, nextPoint, i / 5f));
            }
        }
    }

    /// <summary>
    /// Target may be null for a strike at startPoint alone; the run begins on the next Update.
    /// </summary>
    public void SetTarget(Transform target, Vector3 startPoint)
    {
        Debug.Log("set target");
        _targetPosition = startPoint;
        _targetTransform = target;
        _previousPosition = startPoint;
        _targetController = null;

        if (_targetTransform != null)
        {
            _targetController = target.gameObject.GetComponent<EnemyController>();
        }

        _needSetup = true;
    }
}
