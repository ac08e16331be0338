/*
 * Enemy reports: death with its position and price, or leaving with damage.
 */
using UnityEngine;

public interface IEnemyDelegate
{
    void EnemyDead(Vector3 position, int price);
    void EnemyGone(int damage);
}
