/// <summary>
/// Screen positions: rows, columns, init and destroy spots, and a three-by-three grid.
/// </summary>
public enum Locate { None, Init, Top, YCenter, Bottom, Destory,
    Left, XCenter, Right,
    InitLeft, InitCenter, InitRight,
    TopLeft, CenterLeft, BottomLeft,
    TopCenter, CenterCenter, BottomCenter,
    TopRight, CenterRight, BottomRight,
    DestoryLeft, DestoryCenter, DestoryRight}
