/// <summary>
/// Callback that takes any number of untyped arguments through a params object array.
/// </summary>
public delegate void GenericCallback(params object[] list);
