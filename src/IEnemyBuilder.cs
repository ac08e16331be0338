/*
 * Builds an enemy of a kind, health and price, reporting to a delegate.
 */
using UnityEngine;

public interface IEnemyBuilder
{
    GameObject CreateEnemy(EnemyType type, int health, int price, bool boss, IEnemyDelegate enemyDelegate);
}
