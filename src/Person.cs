/*
 * Start gives each crowd member random body, skin, leg and hair colours and a random mouth and
 * hairstyle, layers its sprites by depth and freezes its wave animation. After that, SetEnthusiasm
 * drives both the pose and the collider. It raises the capsule's height from 2 to 3 and moves the
 * paused wave animation to the matching frame. Mathf.Lerp clamps, so values outside 0 to 1 give a
 * height of 2 or 3.
 */
using UnityEngine;

public class Person : MonoBehaviour 
{
    protected float enthusiasm;
    protected float enthusiasmDecay;
    protected float neutralHeight = 2.0f;
    protected float maxHeight = 3.0f;
    public CapsuleCollider capsule;

    public SpriteRenderer sprite;
    public SpriteRenderer legs;
    public SpriteRenderer face;
    public SpriteRenderer mouth;
    public SpriteRenderer eyes;
    public SpriteRenderer hair;
    public SpriteRenderer body;
    public SpriteRenderer downhands;
    public SpriteRenderer uphands;
    public SpriteRenderer arms;

    public Color[] bodyColors;
    public Color[] skinColors;
    public Color[] legColors;

    public Sprite[] hairOptions;
    protected int hairColorRange = 5;
    public Color[] hairColors;

    public Sprite[] mouthOptions;

    public Animator animator;

    private void Start()
	{
        enthusiasm = 0.0f;

        Color bodyColor = bodyColors[Random.Range(0, bodyColors.Length)];        
        body.color = bodyColor;
        arms.color = bodyColor;

        Color skinColor = skinColors[Random.Range(0, skinColors.Length)];
        face.color = skinColor;
        uphands.color = skinColor;
        downhands.color = skinColor;

        legs.color = legColors[Random.Range(0, legColors.Length)];

        mouth.sprite = mouthOptions[Random.Range(0, mouthOptions.Length)];

        var pickHair = Random.Range(0, hairOptions.Length);
        hair.sprite = hairOptions[pickHair];
        // Only hair sprites at indices 0 to hairColorRange (0 to 5) get a random tint; the rest
        // keep their own colour.
        if (pickHair <= hairColorRange)
        {
            hair.color = hairColors[Random.Range(0, hairColors.Length)];
        }

        SetupSpriteOrdering();

        // Speed 0 stops playback, so only UpdateEnthusiasm chooses the frame that shows.
        animator.speed = 0.0f;
    }

    protected void SetupSpriteOrdering()
    {
        // Each person uses nine sorting orders in a row starting at its depth; z = 0.3 gives legs
        // -30 up to raised hands -22.
        var baseLayer = (int)(transform.position.z * -100.0f);

        legs.sortingOrder = baseLayer;
        body.sortingOrder = baseLayer + 1;
        face.sortingOrder = baseLayer + 2;
        mouth.sortingOrder = baseLayer + 3;
        eyes.sortingOrder = baseLayer + 4;
        hair.sortingOrder = baseLayer + 5;
        arms.sortingOrder = baseLayer + 6;
        downhands.sortingOrder = baseLayer + 7;
        uphands.sortingOrder = baseLayer + 8;
    }

    public float GetEnthusiasm()
    {
        return enthusiasm;
    }

    public void SetEnthusiasm(float e)
    {
        enthusiasm = e;
        UpdateEnthusiasm();
    }

	private void Update()
	{
	}

    private void UpdateEnthusiasm()
    {
        float height = Mathf.Lerp(neutralHeight, maxHeight, enthusiasm);
        capsule.height = height;
        // Putting the centre at half the height keeps the capsule's bottom in place as it grows.
        capsule.center = new Vector3(0.0f, height / 2, 0.0f);

        

        // Dividing by 1.01 means full enthusiasm puts the paused frame at about 0.99 of the clip,
        // not at its end point.
        animator.Play("wave", -1, enthusiasm/1.01f);
    }
}
