/// <summary>
/// Pollable async load handle exposing a completion flag, error text and the loaded result of type
/// T.
/// </summary>
public interface IAsyncLoader<T>
{
	bool isDone { get; }

	string error { get; }

	T result { get; }
}
