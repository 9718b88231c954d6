using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class TweenChainGUI : BaseDemoGUI
{
    public Transform[] cubes;
	
	private void Start()
    {
        // Create a one-time config that we'll use for every tween
        TweenConfig sharedConfig = new TweenConfig()
            .setEaseType(EaseType.EaseInOutQuart)
            .materialColor(Color.magenta, MaterialColorType._Color)
            .eulerAngles(new Vector3(0.0f, 360.0f, 0.0f))
            .position(new Vector3(2.0f, 8.0f, 0.0f), true)
            .setIterations(2, LoopType.Yoyo);
			
        // Add an overall chain to start, config 'em
        TweenChain chain = new TweenChain().setIterations(2);
        // The chain itself runs twice, and each 0.5 s tween yoyos twice, so four cubes take 4 × 1
        // s per pass, 8 s in all.
        chain.setOnCompleteHandler(delegate(AbstractTween tw) { Debug.Log("chain complete"); });

        // Add a separate tween for each of the cubes.
        foreach (Transform cube in cubes)
        {
            Tween tween = new Tween(cube, 0.5f, sharedConfig);
            // Appended tweens play one after another, in array order.
            chain.append(tween);
        }

        _tween = chain;
	}
}
