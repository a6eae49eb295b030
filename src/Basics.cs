/*
 * Starts two endless one-second yoyo tweens that move each cube by (-2, 2, 0) and back, one
 * through DOMove and one through the generic DOTween.To getter and setter.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Basics : MonoBehaviour 
{

	public Transform cubeA;
	public Transform cubeB;

	private void Start()
	{
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

		DOTween.To(() => cubeB.position,
			x => cubeB.position = x,
			new Vector3(-2, 2, 0),
			1)
			.SetRelative()
			.SetLoops(-1, LoopType.Yoyo);
	}

	


}
