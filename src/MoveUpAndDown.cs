/*
 * Bobs the object up and down around its starting height. Speed accelerates toward a maximum in
 * the current direction. The direction flips each time the object crosses the start height, so it
 * overshoots, slows and comes back. Start picks a random initial speed so that several objects do
 * not move in step.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoveUpAndDown : MonoBehaviour 
{
    [SerializeField] private float _acceleration = 0.2f;
    
    private float _maxSpeed = 0.2f;

    private Transform _tr;
    private float _startY;
    private bool _movingUp;
    private float _speed;

    private void Start() 
    {
        // The maximum speed is set equal to the serialized acceleration, replacing the 0.2
        // default.
        _maxSpeed = _acceleration;
        _tr = transform;
        _startY = _tr.position.y;
        _speed = Random.Range(-_maxSpeed, _maxSpeed);
        _movingUp = _speed > 0;
    }

    private void Update() 
    {
        if (_movingUp) 
        {
            if (_speed < _maxSpeed) 
            {
                _speed = _speed + _acceleration * Time.deltaTime;
                if (_speed > _maxSpeed) 
                {
                    _speed = _maxSpeed;
                }
            }
            
            if (_tr.position.y > _startY) 
            {
                _movingUp = !_movingUp;
            }
        } 
        else 
        {
            if (_speed > -_maxSpeed) 
            {
                _speed = _speed - _acceleration * Time.deltaTime;
                if (_speed < -_maxSpeed) 
                {
                    _speed = -_maxSpeed;
                }
            }
            
            if (_tr.position.y < _startY) 
            {
                _movingUp = !_movingUp;
            }
        }

        float deltaY = _speed * Time.deltaTime;
        _tr.Translate(0f,deltaY,0f);
    }
}
