using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class TweenFlowGUI : BaseDemoGUI
{
    public Transform[] cubes;
	
	private void Start()
    {
        // Create a one-time config that we'll use for every tween
        TweenConfig sharedConfig = new TweenConfig().setEaseType(EaseType.EaseInOutQuart)
            .materialColor(Color.magenta, MaterialColorType._Color)
            .eulerAngles(new Vector3(0.0f, 360.0f, 0.0f))
            .position(new Vector3(2.0f, 8.0f, 0.0f), true)
            .setIterations(2, LoopType.Yoyo);

        // Add an overall flow.
        TweenFlow flow = new TweenFlow().setIterations(2);
        flow.setOnCompleteHandler(delegate(AbstractTween tw) { Debug.Log("flow complete"); });

        // Add a separate tween for each of the cubes.
        // A different delay is set on the tween,
        // so each cube starts after the previous one.
        float delay = 0.0f;
        foreach (Transform cube in cubes)
        {
            Tween tween = new Tween(cube, 0.5f, sharedConfig);
            // insert places each tween at an absolute start time in the flow.
            flow.insert(delay, tween);
            // Start times step by 0.25 s while each tween lasts 0.5 s, so neighbours overlap: 0,
            // 0.25, 0.5, 0.75 for four cubes.
            delay += 0.25f;
        }

        _tween = flow;
	}
}
