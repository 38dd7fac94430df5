public enum UIShowType
{
    NoEffect = 0,   //直接显示/隐藏
    Effect = 1,     //缩放效果
    FakeEffect = 2, //移出屏幕外
}
