/// <summary>
/// Names the view elements: background, player renderer, axis views, scrolls and result markers.
/// </summary>
public enum EView {Background,PlayerRenderer,XAxis,YAxis,ZAxis,TopScroll,TopScrollSub1, Correct, Wrong, Success, Fail, LeftScroll, RightScroll }
