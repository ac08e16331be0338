using UnityEngine;

/*
 * Use for objects without animator.
 * Random sprite will be placed in sprite renderer.
 */
public class RandomSprite : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _sprites;
    [SerializeField]
    private bool _dontUpdatePos;

    [SerializeField]
    private bool _canFlipX;
    [SerializeField]
    private bool _canFlipY;
    [SerializeField]
    private bool _randomSize;


    void Start()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // With no SpriteRenderer or no sprites, nothing changes, but the component still removes
        // itself below.
        if (spriteRenderer && _sprites.Length > 0)
        {
            spriteRenderer.sprite = _sprites[Random.Range(0, _sprites.Length)];

            if (!_dontUpdatePos)
            {
                //just move sprite a little bit
                Vector2 spriteSize = spriteRenderer.sprite.bounds.size; //in unity units
                //offset from bottom-left corner. In unit scale (0-1)
                float pivotY = spriteRenderer.sprite.pivot.y / spriteRenderer.sprite.rect.size.y;
                // Shifts up by (1 - height) * pivotY. For example, a 0.5-unit sprite with a bottom
                // pivot moves 0, and with a centre pivot moves 0.25.
                transform.localPosition += new Vector3(0f, (1 - spriteSize.y) * pivotY, 0f);
            }



            if (_canFlipX && Random.value < 0.5f)
            {
                spriteRenderer.flipX = true;
            }
            if (_canFlipY && Random.value < 0.5f)
            {
                spriteRenderer.flipY = true;
            }
            if (_randomSize)
            {
                //75% - 100%
                float scaleN = Random.Range(0.75f, 1f);
                // Multiplies the existing scale, so the authored scale is kept in proportion.
                transform.localScale *= scaleN;
            }

        }

        // Runs once. Removing only this component keeps the chosen sprite, offset, flips and
        // scale.
        Destroy(this);
    }
}
