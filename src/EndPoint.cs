/*
 * Tells any object that enters this 2D trigger and carries an EnemyController that it has reached
 * the end.
 */
using UnityEngine;

public class EndPoint : MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D other) {
        EnemyController enemyController = other.gameObject.GetComponent<EnemyController>();
        if (enemyController) {
            enemyController.ReachEndPoint();
        }
    }
}
