/*
 * Moves up and rotates together for one second, then squashes Y for one second. A relative X move
 * spans both seconds, and the whole sequence yoyos four times.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour 
{

	public Transform target;

	private void Start()
	{
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(target.DOMoveY(2, 1));
		mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
		mySequence.Append(target.DOScaleY(0.2f ,1));
		mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
		mySequence.SetLoops(4, LoopType.Yoyo);

	}

}
