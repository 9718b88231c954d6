/*
 * Demo that tweens cube to (9, 4, 0) and its material colour to green over four seconds, looping
 * back and forth forever.
 */
using Holoville.HOTween;
using UnityEngine;

public class SimpleTween : BaseDemoGUI
{
    public Transform cube;
	
	private void Start()
    {
        _tween = Go.to(cube, 4.0f, new TweenConfig()
            .position(new Vector3(9.0f, 4.0f, 0.0f))
            .materialColor(Color.green, MaterialColorType._Color)
            .setIterations(-1, LoopType.Yoyo)
        );
	}
}
