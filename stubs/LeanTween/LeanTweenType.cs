/*
 * Stand-in for LeanTween's ease types: the curves the game uses.
 */
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeOutQuint,
    easeInOutQuint,
    easeInBack,
    easeOutBack,
    easeOutElastic,
    easeOutBounce,
}
