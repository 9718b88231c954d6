/*
 * Demo that moves cube along the spline named demoRoute over four seconds, passing
 * optionalLookTarget to the path setup. It repeats back and forth endlessly (-1 iterations, Yoyo).
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class PathTweenGUI : BaseDemoGUI
{
    public Transform cube;
    public Transform optionalLookTarget;

    private void Start()
    {
        GoSpline path = new GoSpline("demoRoute");
        _tween = Go.to(cube, 4.0f, new TweenConfig()
            .positionPath(path, true, LookAtType.CurrentDirection, optionalLookTarget)
            .setIterations(-1, LoopType.Yoyo)
        );
    }
}
