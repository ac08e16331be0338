/*
 * Plays a scale-in animation on the leading elements of the list, each one only once.
 */
using UnityEngine;

public class ScaleInElementsAnimator : MonoBehaviour
{
    [SerializeField] private GameObject[] _elements;

    private int _elementsAnimated;

    public void Show(int number)
    {
        // Only newly reached elements animate: after Show(2), Show(5) plays elements 2 to 4, and a
        // smaller number does nothing.
        if (number > _elementsAnimated)
        {
            for (int i = _elementsAnimated; i < number; i++)
            {
                Animator animator = _elements[i].GetComponentInChildren<Animator>();
                animator.Play("ScaleIn");
            }

            _elementsAnimated = number;
        }
    }
}
