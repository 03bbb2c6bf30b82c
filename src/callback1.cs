namespace common
{
    /// <summary>
    /// Delegate type for callbacks that take one argument of type T.
    /// </summary>
    public delegate void callback1<T>(T arg);
}
