/*
 * Update counts a grump's cooldown down to zero, and GrumpReady reports true only at zero.
 * BeGrumpy adds one to the cursor score, shows the grump message and restarts the ten-second
 * cooldown. Defeat turns off the collider, sends the grump spinning upward and plays a sound.
 */
using UnityEngine;
using DG.Tweening;

public class Grump : MonoBehaviour
{
    public SpriteRenderer sprite;
    protected float cooldownTime = 10.0f;
    protected float cooldown;

    public AudioClip sfxDefeated;

    // Use this for initialization
    void Start()
    {
        // Grumps further back (larger z) draw beneath nearer ones; z = 0.5 gives sorting order
        // -50.
        sprite.sortingOrder = (int)(transform.position.z * -100.0f);
    }

    // Update is called once per frame
    void Update()
    {
        cooldown = Mathf.Clamp(cooldown - Time.deltaTime, 0.0f, cooldownTime);
    }

    public bool GrumpReady()
    {
        return cooldown == 0.0f;
    }

    public void BeGrumpy()
    {
        Cursor.Instance.ChangeScore(1);
        Jumbotron.Instance.DisplayGrumpMessage();
        cooldown = cooldownTime;
    }

    public void Defeat()
    {
        GetComponent<Collider>().enabled = false;
        transform.DOLocalMove(transform.localPosition + Vector3.up * 10, 2.0f);
        transform.DORotate(new Vector3(0, 0, 1000), 2.0f, RotateMode.FastBeyond360);
        AudioSource.PlayClipAtPoint(sfxDefeated, Camera.main.transform.position);
    }
}
