/// <summary>
/// Parameterless void callback type; any matching method can be stored and invoked through it.
/// </summary>
public delegate void PlayMovieComplete();
